using UnityEngine;

public class DLAnimation : MonoBehaviour
{
	private UISprite	m_uiSpriteDlMove;

	// Use this for initialization
	void Awake()
	{
		m_uiSpriteDlMove = GetComponent<UISprite>();
	}
	
	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}

	public void DLMoveAnimation( string strName )
	{
		// Requires a UISprite on this GameObject, which is cached in Awake.
		m_uiSpriteDlMove.spriteName = strName;
	}
}
