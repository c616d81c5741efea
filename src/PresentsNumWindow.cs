/*
 * Shows a present count badge: SetNum stores the count, hides the object at zero and otherwise
 * writes the number into the Label child, which is looked up in Start.
 */
using UnityEngine;

/// <summary>
/// プレゼント個数ウインドウ管理クラス
/// </summary>
public class PresentsNumWindow : MonoBehaviour 
{
	private UILabel		m_uiLabelNum;
	private int			m_iNum;

	public int iNum 
	{
		get { return m_iNum; }
	}

	// Use this for initialization
	void Start () 
	{
		m_uiLabelNum = transform.FindChild ("Label").GetComponent<UILabel>();
	}

	public void SetNum(int iNum)
	{
		m_iNum = iNum;

		if (iNum == 0)
		{
			gameObject.SetActive (false);
		}
		else
		{
			gameObject.SetActive (true);
			m_uiLabelNum.text = iNum.ToString ();
		}
	}
}
