using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ServerManager : SingletonMonoBehaviour<ServerManager>
{

  private bool m_bBusy = false;
  private bool m_bErrorFlag = false;
  public bool bBusy { get { return m_bBusy; } }
  public bool bErrorFlag { get { return m_bErrorFlag; } set { m_bErrorFlag = value; } }

  private bool m_Delete = false;
  private bool m_DialogCloseFlag = false;
  private Applications m_App = null;
  private OkDialogSetWindow m_Dialog = null;

  void Awake()
  {
 
  }
	// Use this for initialization
	void Start ()
  {
    m_App = Applications.Instance;
  }
	
	// Update is called once per frame
	void Update ()
  {
	}

  public IEnumerator SendAndReceive(BaseReceiver receiver)
  {
    m_bBusy = true;
    yield return StartCoroutine(receiver.Send());

    if (receiver.ErrorCheck()) //返信のエラーチェック
    {
      receiver.Reception(); //返信あり正常
    }
    else
    {
      m_bErrorFlag = true; //返信あり異常
    }

    if (receiver.iError != 200)
    {
      Debug.Log("error id = " + receiver.iError);
      receiver.GetMaintenanceMesaage();
    }

    if (receiver.iError == 1000)
    {
      if (receiver.iRandKeyCount == 5)
      {
        m_Delete = true;
        TableData.DialogTableData dData = TableData.DialogTableDataManager.Instance.GetData("UserCreateError");
        if (m_App.DialogMgr.LoadDialogWindow(dData.strDialogFileName))
        {
          m_Dialog = (OkDialogSetWindow)m_App.DialogMgr.m_BaseDialogWindow;
          m_Dialog.SetInfo(dData, gameObject, "OnClickDialogOkButton", null);
        }
        m_Dialog.enabled = true;
        StartCoroutine(m_Dialog.FadeStart(BaseDialogWindow.FadeInOut.IN, 0.2f));
        while (!m_DialogCloseFlag)
          yield return null;
      }
    }
    else if (receiver.iError == 200 ||
            receiver.iError == 8002 ||
            receiver.iError == 8003 ||
            receiver.iError == 8001 ||
            receiver.iError == 8000 ||
            receiver.iError == 8004 ||
            receiver.iError == 8006 ||
            receiver.iError == 7001 ||
            receiver.iError == 7002 ||
            receiver.iError == 7003 ||
            receiver.iError == 3008 ||
            receiver.iError == 3009 ||
            receiver.iError == 8005 ||
            receiver.iError == 10002)
    {
      if(receiver.iError != 200)
      { 
        //ｴﾗｰ判定 正常時は処理なし
      }
    }
    else
    {
      m_Delete = false;
      m_DialogCloseFlag = false;
      if (receiver.iError == 100000)
      {
        string tMessage = receiver.strMaintananceErrorMessage;
        if ( string.IsNullOrEmpty( tMessage ) )
        {
          tMessage = "[000000]ただいまメンテナンス中です。";
        }
        else
        {
          tMessage = tMessage.Replace("\\\\n","\n");
          tMessage = tMessage.Replace("\\r\\n","\n");
        }
        Applications.Instance.ResidentDialogWindow.SetMsgAndSend( tMessage,gameObject,"OnClickResidentDialogOkButton" );
        Applications.Instance.ResidentDialogWindow.FadeStart(BaseDialogWindow.FadeInOut.IN, 0.2f);
      }
      else if(receiver.iError == -2)
      {
        Applications.Instance.ResidentDialogWindow.SetMsgAndSend( "[000000]通信が行えませんでした。\n電波の良い所で再度お試し下さい。\nエラーコードは、" + receiver.iError +"です。",gameObject,"OnClickResidentDialogOkButton" );
        Applications.Instance.ResidentDialogWindow.FadeStart(BaseDialogWindow.FadeInOut.IN, 0.2f);
      }
      else if (receiver.iError == 50000)
      {
        TableData.DialogTableData dData = TableData.DialogTableDataManager.Instance.GetData("TakeOverOriginalPlay");
        if (dData == null)
        {
         
          Applications.Instance.ResidentDialogWindow.SetMsgAndSend( "[000000]通信が行えませんでした。\n電波の良い所で再度お試し下さい。\nエラーコードは、" + receiver.iError +"です。",gameObject,"OnClickResidentDialogOkButton" );
          Applications.Instance.ResidentDialogWindow.FadeStart(BaseDialogWindow.FadeInOut.IN, 0.2f);
        }
        else
        {
           if (m_App.DialogMgr.LoadDialogWindow(dData.strDialogFileName))
           {
             m_Dialog = (OkDialogSetWindow)m_App.DialogMgr.m_BaseDialogWindow;
             m_Dialog.SetInfo(dData, gameObject, "OnClickEndDialogOkButton", null);
           }
           m_Dialog.enabled = true;
           StartCoroutine(m_Dialog.FadeStart(BaseDialogWindow.FadeInOut.IN, 0.2f));
        }
      }
      else
      {
        TableData.DialogTableData dData = TableData.DialogTableDataManager.Instance.GetData("SignalError");
        if (dData == null)
        {
          Applications.Instance.ResidentDialogWindow.SetMsgAndSend( "[000000]通信が行えませんでした。\n電波の良い所で再度お試し下さい。\nエラーコードは、" + receiver.iError +"です。",gameObject,"OnClickResidentDialogOkButton");
          Applications.Instance.ResidentDialogWindow.FadeStart(BaseDialogWindow.FadeInOut.IN, 0.2f);
        }
        else
        {
          if (m_App.DialogMgr.LoadDialogWindow(dData.strDialogFileName))
          {
            m_Dialog = (OkDialogSetWindow)m_App.DialogMgr.m_BaseDialogWindow;

            TableData.SystemMsgTableDataManager MsgMgr = TableData.SystemMsgTableDataManager.Instance;

            string strMsg = MsgMgr.GetData(dData.strInfoId).strMsg + "\nエラーコードは、" + receiver.iError + "です。";
            if (receiver.iError == -1)
            {
              strMsg = "[000000]通信が行えませんでした。\n電波の良い所で再度お試し下さい。\nエラーコードは、" + receiver.iError + "です。";
            }

            m_Dialog.SetInfo(dData, gameObject, "OnClickDialogOkButton",strMsg);
          }
          m_Dialog.enabled = true;
          StartCoroutine(m_Dialog.FadeStart(BaseDialogWindow.FadeInOut.IN, 0.2f));
        }
      }
      while (!m_DialogCloseFlag)
        yield return null;
    }
    m_bBusy = false;
  }

  IEnumerator OnClickEndDialogOkButton(BaseDialogWindow.SelectType type)
  {
    yield return StartCoroutine(m_Dialog.FadeStart(BaseDialogWindow.FadeInOut.OUT, 0.2f));
    m_Dialog.SetActive(false);
    m_DialogCloseFlag = true;
    m_App.NextSceneId = SceneID.TITLE;
    m_App.SendMessage("SceneJump", SceneID.DATA_TAKE_OVER);
    m_App.PlayerPrefsInit();
  }

  IEnumerator OnClickResidentDialogOkButton(BaseDialogWindow.SelectType type)
  {
    yield return null;
    m_App.ResidentDialogWindow.gameObject.SetActive(false);
    m_DialogCloseFlag = true;
  }

 IEnumerator OnClickDialogOkButton(BaseDialogWindow.SelectType type)
  {
    yield return StartCoroutine(m_Dialog.FadeStart(BaseDialogWindow.FadeInOut.OUT, 0.2f));
    m_Dialog.SetActive(false);
    if (m_Delete)
    {
     End();
    }
    m_DialogCloseFlag = true;
  }

  void End()
  {
#if UNITY_EDITOR
    UnityEditor.EditorApplication.isPlaying = false;
#else
		 UnityEngine.Application.Quit();
#endif
  }
}
