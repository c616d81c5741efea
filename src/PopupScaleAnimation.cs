/*
 * Plays one of the TweenScale components on the same object as an in or out scale animation;
 * callers start FadeStart and poll IsEnd until it finishes.
 */
using UnityEngine;
using System.Collections;

public class PopupScaleAnimation : MonoBehaviour {
    private TweenScale[] m_TweenScale;               // Animation

    private bool m_bIsEnd;
    public bool IsEnd { get { return m_bIsEnd; } }

    public enum FadeInOut {
        NONE = -1,

        IN,
        OUT,
    }

    //---------------------------
    // Awake
    //---------------------------
    void Awake () {
        m_TweenScale = gameObject.GetComponents<TweenScale>();
    }

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {
    }

    //---------------------------
    // FadeStart
    public IEnumerator FadeStart(FadeInOut FadeType, float fTime = 0.3f ) {
        // IsEnd stays false from here until the chosen tween's enabled flag turns false.
        m_bIsEnd = false;

        gameObject.SetActive( true );                             // Active
        // FadeType is used as an index: IN plays the first TweenScale that GetComponents returned
        // and OUT the second, so the object needs at least two, and NONE (-1) is not a valid
        // argument.
        m_TweenScale[(int)FadeType].ResetToBeginning();                // Reset
        m_TweenScale[(int)FadeType].duration = fTime;
        m_TweenScale[(int)FadeType].Play(true);                        // Play

        while( m_TweenScale[(int)FadeType].enabled ){                   // Finish wait
            yield return null;
        }

        m_bIsEnd = true;

    }
}
