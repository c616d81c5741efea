// Scene table: what the scenario scenes (GameToADV, GameToVoiceDrama, CharaSelect) need beyond blank
// placeholders.
using UnityEngine;

public partial class GameHost
{
	// The ADV scene. The managers the controller, the menu and the UI share are one object each (the
	// menu's windows, deeper than placeholders go, get their content); the two background slots; the
	// screen taps reach the controller (ScreenClick); the typewriters sit on their labels (normal
	// speed 40 characters a second); the name, text and ruby labels are in the text box and the name
	// label in its name box (so they show and hide with them), the title labels in the title view;
	// the settings send ChangeSpeed to the text; the menu's capture is the save window's; the voice
	// marks (one per chara_info icon), the end popup's balloon labels and its album button sprites
	// per character.
	static void WireGameToADV(GameObject root)
	{
		GameToADVScene scene = root.GetComponent<GameToADVScene>();
		AdvController ctrl = Get<AdvController>(scene, "m_SptCtrl");
		AdvUiManager ui = Get<AdvUiManager>(ctrl, "m_uiManager");
		Link(ui, "m_objCtrl", ctrl.gameObject);
		Sized(ui, "m_uiSpriteVoice", 4);

		AdvTextManager text = Get<AdvTextManager>(ctrl, "m_textManager");
		Transform box = Get<GameObject[]>(ui, "m_UiObject")[(int)AdvUiManager.eObjectType.TEXT_BOX].transform;
		GameObject nameBox = Get<GameObject>(text, "m_NameBox");
		nameBox.transform.parent = box;
		Get<UILabel>(text, "m_NameLabel").transform.parent = nameBox.transform;
		foreach (string[] pair in new[] { new[] { "m_TextLabal", "m_textEff" }, new[] { "m_TextRubyLabal", "m_textRubyEff" } }) {
			UILabel label = Get<UILabel>(text, pair[0]);
			label.transform.parent = box;
			TypewriterEffect typewriter = label.gameObject.AddComponent<TypewriterEffect>();
			typewriter.charsPerSecond = 40;
			Link(text, pair[1], typewriter);
		}

		AdvTitleStartManager title = Get<AdvTitleStartManager>(ctrl, "m_TitleStartManager");
		Get<UILabel>(title, "m_uiNumber").transform.parent = Get<GameObject>(title, "m_View").transform;
		Get<UILabel>(title, "m_uiTitle").transform.parent = Get<GameObject>(title, "m_View").transform;

		AdvMenuWinManager menu = Get<AdvMenuWinManager>(ui, "m_MenuWinManager");
		Link(menu, "m_UiManager", ui);
		Link(menu, "m_BranchManager", Get<AdvBranchManager>(ctrl, "m_BranchManager"));
		Link(menu, "m_BackLogWinManager", Get<AdvBackLogWinManager>(ctrl, "m_BackLogWinManager"));
		Set(Get<AdvSaveWinManager>(menu, "m_SaveWinManager"), "m_UiManager", ui);
		foreach (string window in new[] { "m_SettingWinManager", "m_FriendlyWinManager", "m_SaveWinManager" }) {
			Engine.Fill(Get<Component>(menu, window));
		}
		Link(Get<SettingWinManager>(menu, "m_SettingWinManager"), "m_SendObj", text.gameObject);
		Link(ui, "m_CaptureManager", Get<AdvSaveWinManager>(menu, "m_SaveWinManager").GetComponent<AdvSaveCaptureManager>());

		Sized(Get<AdvBackLogWinManager>(ctrl, "m_BackLogWinManager"), "m_BaseObject", 4);
		Sized(Get<AdvBgManager>(ctrl, "m_BgManager"), "m_TextObj", 2);

		AdvScenarioEndWinManager end = Get<AdvScenarioEndWinManager>(scene, "m_EndWinManager");
		Sized(end, "m_uiLabelSerif", 2);
		string[] sprites = new string[Characters];
		for (int i = 0; i < Characters; i++) {
			sprites[i] = "end_album_c" + i;
		}
		Set(end, "m_strSprite", sprites);
	}

	// The voice drama scene: the timeline bar's presses go to the scene (ObjectPress); the two title
	// items scroll in a row under the scroll view.
	static void WireGameToVoiceDrama(GameObject root)
	{
		GameToVoiceDramaScene scene = root.GetComponent<GameToVoiceDramaScene>();
		Link(Get<UISlider>(scene, "m_uiSliderTimeLine").gameObject.AddComponent<TimeLineBarPress>(), "m_EndObj", root);
		Transform wrap = Get<UIScrollView>(scene, "m_uiScrollView").transform.FindChild("WrapContent");
		foreach (Transform item in (Transform[])Sized(scene, "m_ItemTrans", 2)) {
			item.parent = wrap;
		}
	}

	// The character select scene: the carousel's items (one per character, an item wide enough that
	// one is centred at a time) and its messages to the scene (InputOnOff).
	static void WireCharaSelect(GameObject root)
	{
		CharaSelectScene scene = root.GetComponent<CharaSelectScene>();
		CharaScrollCtrl scroll = Get<CharaScrollCtrl>(scene, "m_CharaScrollCtrl");
		Transform wrap = scroll.transform.FindChild("WrapContent");
		wrap.GetComponent<UIWrapContent>().itemSize = 400;
		foreach (GameObject item in (GameObject[])Sized(scroll, "m_ItemObject", Characters)) {
			item.transform.parent = wrap;
		}
		Link(scroll, "m_SendObj", root);
	}
}
