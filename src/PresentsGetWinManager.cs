/*
 * Shows a popup listing up to ten received item names. Awake caches the ten preset rows and hides
 * the window. OpenWindow fills the rows from a name list and fades the window in. CloseWindow,
 * also started by the OK button, fades the window out and deactivates it. IsPlay is true from the
 * start of opening until closing begins.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PresentsGetWinManager : MonoBehaviour 
{
	private class ItemInfo
	{
		public GameObject	obj;
		public UILabel		NameLabel;
	}

    [SerializeField]
    private GameObject m_ParentObj;
    [SerializeField]
    private PopupAlphaAnimation m_GetListInOut;
	private bool m_bIsPlay;

	private static int m_iItemMax = 10;

	private ItemInfo[] m_ItemInfoList = new ItemInfo[m_iItemMax];

	public bool IsPlay
	{
		get
		{
			return m_bIsPlay;
		}
	}

	// Use this for initialization
	void Awake()
    {
		m_bIsPlay = false;

		for (int i = 0; i < m_iItemMax; i++)
		{
			m_ItemInfoList [i] = new ItemInfo ();
			// The rows must exist as children named Item0 to Item9 under m_ParentObj, and each
			// must hold a NameLabel child.
			m_ItemInfoList [i].obj = m_ParentObj.transform.FindChild ("Item" + i.ToString ()).gameObject;
			m_ItemInfoList [i].NameLabel = m_ItemInfoList [i].obj.transform.FindChild("NameLabel").GetComponent<UILabel> ();
		}

        // The window starts hidden, and OpenWindow activates it.
        gameObject.SetActive(false);
    }

    void Start () 
    {
    }

    void Update()
    {
    }

	private void GetItemListUp(int iNum, List<string> strItemList)
	{
		for (int i = 0; i < m_iItemMax; i++)
		{
			// Rows at index iNum and beyond are hidden, so with 3 names rows 0 to 2 are shown and
			// rows 3 to 9 are hidden. Names past the tenth are never displayed.
			if (i >= iNum)
			{
				m_ItemInfoList [i].obj.SetActive (false);
			}
			else
			{
				m_ItemInfoList [i].obj.SetActive (true);
				m_ItemInfoList [i].NameLabel.text = strItemList [i];
			}
		}
	}

    public IEnumerator OpenWindow(List<string> strItemList)
    {
		m_bIsPlay = true;

		GetItemListUp (strItemList.Count, strItemList);

		gameObject.SetActive(true);
		yield return StartCoroutine (m_GetListInOut.FadeStart (PopupAlphaAnimation.FadeInOut.IN, 0.0f));
    }

    public IEnumerator CloseWindow()
    {
		// IsPlay drops at once, before the fade-out has finished.
		m_bIsPlay = false;
        yield return StartCoroutine(m_GetListInOut.FadeStart(PopupAlphaAnimation.FadeInOut.OUT, 0.0f));

        gameObject.SetActive(false);
    }

	public void OnClickOkButton()
	{
		StartCoroutine (CloseWindow ());
	}
}
