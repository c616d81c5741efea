/*
 * Shows the speaker name and the body text of adventure dialogue, plus a separate ruby label, with
 * the text and the ruby each typed out by a typewriter effect. Start derives four character speeds
 * from the main effect's inspector speed, and the user's text speed setting picks one of them for
 * both effects. Update scales that speed while Time.timeScale is above 1 and restores it
 * afterwards. IsEnd reports whether the main text has finished typing.
 */
using UnityEngine;


public class AdvTextManager : SingletonMonoBehaviour<AdvTextManager>
{
	//------------------------------------------------------------------------
	//	変数
	//------------------------------------------------------------------------
	[SerializeField]
	private GameObject			m_NameBox = null;
	[SerializeField]
	private UILabel				m_NameLabel = null;
	[SerializeField]
	private UILabel				m_TextLabal = null;
	[SerializeField]
	private TypewriterEffect	m_textEff = null;

	// ルビ
	[SerializeField]
	private UILabel				m_TextRubyLabal = null;
	[SerializeField]
	private TypewriterEffect	m_textRubyEff = null;


	// オートモード1文字表示速度(オプションデータから計算)
	private int		m_iDefultSpeed = 0;
	// スキップ状態
	private bool 	m_bSkip = false;
	// 表示文字速度
	private int[]	m_iSpeeds = new int[4];
/*	m_iSpeeds[0]	文字送りオート時
	m_iSpeeds[1]	はやい
	m_iSpeeds[2]	おそい
	m_iSpeeds[3]	スキップ中
*/

	//------------------------------------------------------------------------
	//	関数
	//------------------------------------------------------------------------
	public void SetName(string strName, string strColor)
	{
		// strColor is prepended as-is, so it must be a colour tag the label understands; an empty
		// name clears the label and hides the name box.
		if (string.IsNullOrEmpty(strName))
		{
			m_NameLabel.text = string.Empty;
		}
		else
		{
			if(string.IsNullOrEmpty(strColor))
			{
				m_NameLabel.text = strName;
			}
			else
			{
				m_NameLabel.text = strColor + strName;
			}
		}
		
		if (m_NameBox != null)
		{
			if (string.IsNullOrEmpty(strName))
			{
				m_NameBox.SetActive(false);
			}
			else
			{
				m_NameBox.SetActive(true);
			}
		}
	}

	//------------------------------------------------------------------------
	/// <summary>
	/// テキスト設定関数
	/// </summary>
	/// <param name="strText">テキスト</param>
	public void SetText(string strText)
	{
		// テキスト
		m_TextLabal.text = strText;
		m_textEff.ResetToBeginning();
		// At text speed setting 3 the typewriter is finished at once, so the whole text appears
		// immediately.
		if(SingletonMonoBehaviour<Applications>.Instance.AppUserData.iTextSpeed == 3){
			TextFinish();
		}
	}
	// テキストアニメ強制終了処理
	public void TextFinish(){
	
		m_textEff.Finish();
	}
	
	//------------------------------------------------------------------------
	/// <summary>
	/// ルビ設定関数
	/// </summary>
	/// <param name="strText">ルビ テキスト</param>
	public void SetTextRuby(string strText = "")
	{
		// テキスト
		if( string.IsNullOrEmpty(strText) ){
		
			// 空です
			m_TextRubyLabal.text = " ";
			// An empty ruby hides its label instead of typing anything.
			m_TextRubyLabal.gameObject.SetActive(false);
		}else{

			m_TextRubyLabal.gameObject.SetActive(true);
			m_TextRubyLabal.text = strText;
			m_textRubyEff.ResetToBeginning();
			if(SingletonMonoBehaviour<Applications>.Instance.AppUserData.iTextSpeed == 3){
				TextRubyFinish();
			}
		}
	}
	// テキストアニメ強制終了処理
	public void TextRubyFinish(){

		Debug.Log( "-----ルビの瞬時表示:"+m_TextRubyLabal.gameObject.activeInHierarchy );
		m_textRubyEff.Finish();
	}
	
	/// <summary>
	/// テキスト表示が終わったかどうか
	/// </summary>
	public bool IsEnd()
	{
		// True once the main typewriter is no longer active; the ruby effect is not checked.
		return m_textEff.isActive ? false : true;
	}	

	//------------------------------------------------------------------------
	//	初期化処理
	//------------------------------------------------------------------------
	void Start()
	{
		// 名前枠
		if (m_NameBox != null)
		{
			m_NameBox.SetActive(false);
		}
		// テキストアニメコンポーネント設定
		m_iDefultSpeed = m_textEff.charsPerSecond;
		// Example with an inspector speed of 20 characters per second: indices 0 to 3 get 10, 20,
		// 40 and 20. The saved text speed setting must be 0 to 3 to index this array.
		m_iSpeeds[0] = (int)(m_iDefultSpeed/2f);
		m_iSpeeds[1] = (int)(m_iDefultSpeed/1f);
		m_iSpeeds[2] = (int)(m_iDefultSpeed*2f);
		m_iSpeeds[3] = (int)(m_iDefultSpeed/1f);
		m_textRubyEff.charsPerSecond = m_textEff.charsPerSecond = m_iSpeeds[SingletonMonoBehaviour<Applications>.Instance.AppUserData.iTextSpeed];
	}

	//------------------------------------------------------------------------
	//	更新処理
	//------------------------------------------------------------------------
	void Update(){
	
		// m_bSkip makes each change happen only once, when timeScale crosses 1: at speed 20 and
		// timeScale 4 both effects type 80 characters per second. A later change of timeScale
		// while it stays above 1 is not applied until it drops back to 1 or below.
		if( m_bSkip == false && Time.timeScale > 1f ){
			m_bSkip = true;
			m_textRubyEff.charsPerSecond = m_textEff.charsPerSecond = (int)(m_iSpeeds[SingletonMonoBehaviour<Applications>.Instance.AppUserData.iTextSpeed] * Time.timeScale);
		}else if( m_bSkip == true && Time.timeScale <= 1f ){
			m_bSkip = false;
			m_textRubyEff.charsPerSecond = m_textEff.charsPerSecond = m_iSpeeds[SingletonMonoBehaviour<Applications>.Instance.AppUserData.iTextSpeed];
		}
	}
	//------------------------------------------------------------------------
	//	オプション処理からの呼び出し専用
	//------------------------------------------------------------------------
	void ChangeSpeed(){
	
		// Re-applies the unscaled speed for the current setting to both effects.
		m_textRubyEff.charsPerSecond = m_textEff.charsPerSecond = m_iSpeeds[SingletonMonoBehaviour<Applications>.Instance.AppUserData.iTextSpeed];
	}
}
