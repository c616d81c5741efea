/*
 * Base behaviour with protected end and fully-open flags, exposed read-only.
 */
using UnityEngine;

public class CharaInfoWindow : MonoBehaviour {
	protected bool m_bIsEnd;
	public bool	bIsEnd { get { return m_bIsEnd; } }

	protected bool m_bOpen;	//全て表示の有無
	public bool bOpen { get { return m_bOpen; } }
}
