/*
 * Passes button clicks on, either by calling a delegate with a stored argument or by sending a
 * named message with a typed argument to a target object. It also swaps the UIButton's normal
 * sprite between a recorded name and a click name, and can recolour the button. The sprite and
 * colour methods need an earlier Set overload that looks up the UIButton, or SetCol, because only
 * those record the button and its normal sprite.
 */
using UnityEngine;

/*========================================================
	ボタンのアクション系
========================================================*/
public class ButtonActionColl : MonoBehaviour
{
	public delegate void Callback( object obj );

	public enum eArgumentType
	{
		INT,
		FLOAT,
		STRIGN,
	}

	[SerializeField] private string m_strClickSprite;		//クリック時のスプライト
	[SerializeField] private UISprite m_uiSpriteBG;			//スプライトの背景
	private string m_strNormalSprite;						//普段のテクスチャ名
	private UIButton m_Button;								//ボタンクラス

	[System.NonSerialized] private Callback m_Callback;

	[System.NonSerialized] private object m_objArgument;

	private string m_strSendName;							//クリック時のメッセージを送る相手
	private eArgumentType m_eArgumentType;					//ボタンイベントに引き渡すオブジェクトのタイプ
	private GameObject m_CallObj;							//ボタンクリック時に使用するオブジェクト

	public enum eSelectType
	{
		NO,
		YES,
	}

	public string strClickSprite
	{
		get{return m_strClickSprite;}
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	/// <summary>
	/// A delegate set through Set(call, objArg) takes priority over the message target; with
	/// neither a delegate nor an argument, a click does nothing.
	/// </summary>
	void OnClick()
	{
		if( m_Callback != null )
		{
			m_Callback( m_objArgument );
		}
		else if( m_objArgument != null )
		{
			// Each cast unboxes the stored argument, so it must hold exactly the chosen type: an
			// int stored with FLOAT throws InvalidCastException.
			switch( m_eArgumentType )
			{
			case eArgumentType.INT:
				m_CallObj.SendMessage( m_strSendName, (int)m_objArgument );
				break;
			case eArgumentType.FLOAT:
				m_CallObj.SendMessage( m_strSendName, (float)m_objArgument );
				break;
			case eArgumentType.STRIGN:
				m_CallObj.SendMessage( m_strSendName, (string)m_objArgument );
				break;
			}
		}
	}

	/// <summary>
	/// テクスチャを変更する
	/// <summary>
	/// <param name="eSelect">変更したいテクスチャのタイプ(YES,NO)/<param>
	public void ChangeTexture( eSelectType eSelect )
	{
		if( m_Button != null )
		{
			// Any value other than YES restores the sprite recorded at Set time; a null stored
			// name, or no button, leaves the sprite unchanged.
			if( eSelect == eSelectType.YES )
			{
				if( m_strClickSprite != null )
				{
					m_Button.normalSprite = m_strClickSprite;
				}
			}
			else
			{
				if( m_strNormalSprite != null )
				{
					m_Button.normalSprite = m_strNormalSprite;
				}
			}
		}
	}

	/// <summary>
	/// テクスチャを変更する
	/// <summary>
	/// <param name="strName">変更したいテクスチャ名/<param>
	public void ChangeTexture( string strName )
	{
		m_Button.normalSprite = strName;
	}

	/// <summary>
	/// 今のテクスチャが押された時のテクスチャか
	/// <summary>
	public bool TextureTypeYesCheck()
	{
		// True when the current normal sprite is the click sprite name.
		return m_Button.normalSprite == m_strClickSprite;
	}

	/// <summary>
	/// ボタンポインタを押された時に呼び出すクラス設定
	/// <summary>
	/// <param name="call">呼び出したいクラス/<param>
	public void Set( Callback call, object objArg )
	{
		// Sets only the delegate and its argument; the UIButton is not looked up here.
		m_Callback = call;
		m_objArgument = objArg;
	}

	/// <summary>
	/// ボタンポインタを押された時に呼び出すクラス設定
	/// <summary>
	/// <param name="strName">メッセージを送りたいオブジェクトの返される関数の名前/<param>
	/// <param name="objArg">引数を渡すクラス/<param>
	/// <param name="eArgType">渡される引数の型/<param>
	/// <param name="obj">メッセージを送りたいオブジェクト/<param>
	public void Set( string strName, object objArg, eArgumentType eArgType, GameObject obj, UIButton button=null )
	{
		if( button != null )
		{
			m_Button = button;
		}
		else
		{
			m_Button = GetComponent<UIButton>();
		}
		if( m_Button != null )
		{
			// The normal sprite is captured at this moment, so a sprite changed before this call
			// becomes the one ChangeTexture restores.
			m_strNormalSprite = m_Button.normalSprite;
		}
		m_strSendName = strName;
		m_objArgument = objArg;
		m_eArgumentType = eArgType;
		m_CallObj = obj;
	}

	/// <summary>
	/// ノーマルテクスチャを記録する
	/// <summary>
	public void Set(UIButton button=null)
	{
		if( button != null )
		{
			m_Button = button;
			m_strNormalSprite = button.normalSprite;
		}
		else
		{
			m_Button = GetComponent<UIButton>();
			m_strNormalSprite = m_Button.normalSprite;
		}
	}

	/// <summary>
	/// ノーマルテクスチャを記録する
	/// <summary>
	public void SetCol(Color col, UIButton button=null)
	{
		if( button != null )
		{
			m_Button = button;
			m_strNormalSprite = button.normalSprite;
		}
		else
		{
			m_Button = GetComponent<UIButton>();
			m_strNormalSprite = m_Button.normalSprite;
		}
		// Default, hover and pressed all get the same colour, so the button shows no colour change
		// on hover or press.
		m_Button.defaultColor =
			m_Button.hover = 
			m_Button.pressed = col;
		if( m_uiSpriteBG != null )
		{
			m_uiSpriteBG.color = col;
		}
	}

}
