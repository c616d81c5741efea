// AdvScriptXmlファイル用文字列定数.
public static class AdvScriptConstant {
	// タグ(対応ActionId)
	public const int WINDOW_SHOW				= 1;
	/// <summary>
	/// Action IDs are grouped by tens (1–5 window and text, 11–17 background, characters and
	/// stills, 21–22 effects, 31–35 sound and movie, 41–45 flow, 51–53, 61–64), leaving numbers
	/// such as 6–10 and 18–20 unassigned.
	/// </summary>
	public const int WINDOW_HIDE				= 2;
	public const int TEXT_SHOW					= 3;
	public const int NAME_SHOW					= 4;
	public const int MAIN_CHARA_NAME_SHOW		= 5;
	public const int BG_SHOW					= 11;
	public const int BG_HIDE					= 12;
	public const int CHARA_FADE_IN				= 13;
	public const int CHARA_FADE_OUT				= 14;
	public const int STILL_SHOW					= 15;
	public const int STILL_HIDE					= 16;
	public const int STILL_MOVE					= 17;
	public const int EFFECT_PLAY				= 21;
	public const int EFFECT_STOP				= 22;
	public const int BGM_PLAY					= 31;
	public const int BGM_STOP					= 32;
	public const int SE_PLAY					= 33;
	public const int VOICE_PLAY					= 34;
	public const int MOVIE_PLAY					= 35;
	public const int LINE_BREAK					= 41;
	public const int CHOICES_1					= 42;
	public const int CHOICES_2					= 43;
	public const int LABEL_JUMP					= 44;
	public const int SCRIPT_JUMP				= 45;
	public const int SEPARATED_TAP_WAIT			= 51;
	public const int SEPARATED_AUTO				= 52;
	public const int FLAG_CHANGE				= 53;
	public const int SCREEN_SHAKING				= 61;
	public const int CHARA_SHAKING				= 62;
	public const int WAIT						= 63;
	public const int AUTO_SAVE					= 64;
}

// AdvCanvasCommandXmlファイル用文字列定数.
public static class AdvCommandTypeConstant {
	/// <summary>
	/// Command types run consecutively from 1 to 6, with no gaps.
	/// </summary>
	public const int MESSAGE					= 1;
	public const int BG							= 2;
	public const int CHARACTER					= 3;
	public const int MESSAGE_BOARD				= 4;
	public const int STILL						= 5;
	public const int COMMENT_OUT				= 6;
}

public enum SceneID {
	/// <summary>
	/// NONE is -1, so INIT_LOGO takes 0 implicitly and each later member counts up by one:
	/// CHARA_SELECT is 15 and VOICE_PART_START_SELECT is 16.
	/// </summary>
	NONE = -1,

	//FlowTest
	INIT_LOGO,				//InitAndLogo 起動&ロゴ
	ALBUM,					//アルバム
	CHARA_INTRODUCTION,		//キャラ紹介
	DATA_TAKE_OVER,			//データ引継ぎ
	ENTRY_NAME,				//ユーザ名登録
	EVENT,					//イベント
	GAME_TO_ADV,			//ゲーム～ADV
	GAME_TO_VOICE_DRAMA,	//ゲーム～ボイスドラマ
	LOADING_TO_DL,			//ロード～DL画面
	SELECT_START,			//タイトルから始める選択画面
	TICKETS_BUY,			//チケット購入
	TITLE,					//タイトル
	TOP_TO_HOME,			//トップ～ホーム画面
	NOTICE,					//公知
	HELP,					//ヘルプ
	CHARA_SELECT,			//キャラ選択
	//パート・サマリー
	VOICE_PART_START_SELECT,	//ボイスパート開始選択
	// Named by callers but with no scene of their own; appended so no scene is renumbered.
	DEFAULT,
	/// <summary>
	/// DEFAULT is 17, so these follow as 18 and 19, and VOICE_PART_RANKING is 20; putting a member
	/// anywhere above shifts every value below it.
	/// </summary>
	MY_CAST,
	MY_PROFILE,
	VOICE_PART_RANKING,
}
