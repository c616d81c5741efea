/*
 * Caches how many paid voice dramas the user could still buy and compares that count with the
 * tickets held. UpdatePurchaseData fetches data through PurchaseGetReceiver only while
 * isNeedUpdate is set. It then rebuilds the opened-event and purchased-id lists, recounts unbought
 * dramas and clears the flag. PurchasedDrama and ForceUpdatePurchaseData set the flag again, and
 * IsOver and GetOverPassesCount read the cached count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PurchaseOverChecker : MonoBehaviour {

    private readonly List<int> OpenedEventID = new List<int>();

    private readonly List<int> PurchasedVoiceStartSelectSerifMasterID = new List<int>();

    private int NotBuyPayDramaCount;

    public static PurchaseOverChecker Instance {
        get {
            // AddComponent runs Awake at once, and Awake stores the new component in instance, so
            // later reads reuse it.
            return instance ?? new GameObject("PurchaseOverChecker").AddComponent<PurchaseOverChecker>();
        }
    }

    private static PurchaseOverChecker instance;

    private bool isNeedUpdate = true;

    #region UNITY_CALLBACKS

    private void Awake() {
        if (!instance) {
            instance = this;
        } else if (instance != this) {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    #endregion

    public static void PurchasedDrama() {
        Instance.isNeedUpdate = true;
    }

    public static IEnumerator ForceUpdatePurchaseData() {
        Instance.isNeedUpdate = true;
        yield return Instance.StartCoroutine(UpdatePurchaseData());
    }

    public static IEnumerator UpdatePurchaseData() {
        if (!Instance.isNeedUpdate) { yield break; }
        var enumrator = Instance.GetPurchaseData();
        yield return Instance.StartCoroutine(enumrator);
        // enumrator.Current still holds the receiver, the last value GetPurchaseData yielded. If
        // it is not a PurchaseGetReceiver, the cast gives null and SetOpenedDrama only clears the
        // lists.
        Instance.SetOpenedDrama(enumrator.Current as PurchaseGetReceiver);
        Instance.isNeedUpdate = false;
    }

    private IEnumerator GetPurchaseData() {
        var receiver = new PurchaseGetReceiver();
        yield return StartCoroutine(receiver.Send());
        yield return receiver;
    }

    private void SetOpenedDrama(PurchaseGetReceiver receiver) {
        OpenedEventID.Clear();
        PurchasedVoiceStartSelectSerifMasterID.Clear();
        if (receiver == null) { return; }
        OpenedEventID.AddRange(receiver.eventID.Distinct());
        PurchasedVoiceStartSelectSerifMasterID.AddRange(receiver.voiceSaveData.Select(x => TableData.AlbumTitleTableDataManager.Instance.GetData(x.VoiceID).iScenarioId[x.CharaID]).Distinct());
        NotBuyPayDramaCount = TableData.VoiceStartSelectSerifTableDataManager.Instance.Data.Count(x => IsNotBuyDrama(x.Value));
    }

    /// <summary>
    /// A row counts as an unbought drama when it is paid, its event is -1 or already opened, and
    /// its id is not among the purchased ids.
    /// </summary>
    private bool IsNotBuyDrama(TableData.VoiceStartSelectSerifTableData data) {
        return !data.iFree
        && (data.iEventId == -1 || OpenedEventID.Contains(data.iEventId))
        && !PurchasedVoiceStartSelectSerifMasterID.Contains(data.iId);
    }

    public static bool IsOver(int buyPassCount) {
        // Example: 3 tickets plus 2 to buy against 4 unbought dramas gives 5 > 4, which is true.
        // GetOverPassesCount then returns 1, and it returns 0 whenever the sum does not exceed the
        // count.
        return Applications.Instance.AppUserData.iTicketNum + buyPassCount > Instance.NotBuyPayDramaCount;
    }

    public static int GetOverPassesCount(int buyPassCount) {
        return Mathf.Max(0, Applications.Instance.AppUserData.iTicketNum + buyPassCount - Instance.NotBuyPayDramaCount);
    }
}
