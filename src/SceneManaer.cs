/*
 * Loads scenes and keeps one step of history in a lazily created singleton. SceneJump loads the
 * build index equal to the SceneID value, and SceneJumpName loads the scene name at that position
 * in SceneIdNameList. Both record the active and previous ids and the build index being left,
 * which SceneBack reloads.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneManaer
{
    /// <summary>
    /// This field is overwritten with Application.loadedLevel on every jump, so its initial value
    /// is loaded only if SceneBack runs before any jump.
    /// </summary>
    int m_iSceneOldId = 11;

    SceneID m_ActiveSceneId = SceneID.NONE;

    SceneID m_PrevSceneId   = SceneID.NONE;

    #region SINGLETON_PATTERN
    static SceneManaer mInstance;

    private SceneManaer ( )
    {
        // Order matters: SceneJumpName indexes this list by the int value of SceneID, so value 0
        // loads InitializationLogo and value 11 loads Title.
        List<string> tIdList = new List<string>();
        tIdList.Add ( "InitializationLogo" );
        tIdList.Add ( "Album" );
        tIdList.Add ( "CharaIntroduction" );
        tIdList.Add ( "DataTakeOver" );
        tIdList.Add ( "EntryName" );
        tIdList.Add ( "Event" );
        tIdList.Add ( "GameToADV" );
        tIdList.Add ( "GameToVoiceDrama" );
        tIdList.Add ( "LoadingToDL" );
        tIdList.Add ( "SelectStart" );
        tIdList.Add ( "TicketsBuy" );
        tIdList.Add ( "Title" );
        tIdList.Add ( "TopToHome" );
        tIdList.Add ( "Notice" );
        tIdList.Add ( "Help" );
        tIdList.Add ( "CharaSelect" );
        tIdList.Add ( "VoicePartStartSelect" );
        SceneIdNameList = tIdList;
    }

    /// <summary>
    /// 前シーン番号
    /// </summary>
    public int SceneOldId
    {
        get { return m_iSceneOldId; }
    }

    public SceneID prevSceneId
    {
        get { return m_PrevSceneId; }
    }

    public static SceneManaer Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new SceneManaer ( );
            }
            return mInstance;
        }
    }

    #endregion SINGLETON_PATTERN

    public void SceneJump(SceneID NextId)
    {
        m_PrevSceneId = m_ActiveSceneId;
        m_ActiveSceneId = NextId;
        
        int idx = (int)NextId;
        m_iSceneOldId = Application.loadedLevel;

        Debug.LogWarning("-----シーンを切り替えるザマス:" + NextId);
        Application.LoadLevel(idx);
    }
    
    List<string> SceneIdNameList;
    public void SceneJumpName(SceneID NextId)
    {
        m_PrevSceneId = m_ActiveSceneId;
        m_ActiveSceneId = NextId;

        m_iSceneOldId = Application.loadedLevel;
        Application.LoadLevel(SceneIdNameList[(int)NextId]);
    }
    
    public void SceneBack()
    {
        // m_iSceneOldId is left unchanged here, so a second SceneBack reloads the same build
        // index.
        m_ActiveSceneId = m_PrevSceneId;
        m_PrevSceneId = SceneID.NONE;
        Application.LoadLevel(m_iSceneOldId);
    }
}
