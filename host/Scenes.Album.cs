// Scene table: what the album and character profile scenes need beyond blank placeholders.
using UnityEngine;

public partial class GameHost
{
	// Album: the windows send to the scene or to each other; the character buttons and carousel
	// items, the tab buttons, the clear marks and their sprite names.
	static void WireAlbum(GameObject root)
	{
		// Get reads a private field by walking the base types and throws MissingFieldException
		// when no type declares it, so a renamed field stops the scene build here.
		AlbumScene scene = root.GetComponent<AlbumScene>();
		FooterButtons footer = Get<FooterButtons>(scene, "m_FooterButton");
		AlbumTopWinManager top = Get<AlbumTopWinManager>(scene, "m_TopWinManager");
		// Sized makes a six-element array (Characters), stores it, then Engine.Fill gives each
		// slot a placeholder.
		Sized(top, "m_CharaButton", Characters);
		// Link deactivates and destroys the placeholder made for the field when it is a child of
		// the window, then points the field at the scene root.
		Link(top, "m_SendObj", root);

		AlbumCharaSelectWinManager chara = Get<AlbumCharaSelectWinManager>(scene, "m_CharaWinManager");
		Sized(chara, "m_ActiveButton", 3);
		Sized(chara, "m_BackButton", 3);
		Link(chara, "m_SendObj", root);
		AlbumCharaScrollCtrl scroll = Get<AlbumCharaScrollCtrl>(chara, "m_ScrollCtrl");
		Link(scroll, "m_CharaSelectWinMgr", chara);
		Link(scroll, "m_InputSendObj", root);
		Set(scroll, "m_fMagnitude", 1f);
		Transform wrap = scroll.transform.FindChild("WrapContent");
		// Items go under the scroll view's WrapContent child, one per character.
		foreach (GameObject item in (GameObject[])Sized(scroll, "m_ItemObject", Characters)) {
			item.transform.parent = wrap;
		}

		AlbumStillWinManager still = Get<AlbumStillWinManager>(chara, "m_StillWinManager");
		Link(still, "m_CharaSelectWinManager", chara);
		Link(still, "m_FooterButton", footer);
		AlbumStillShowWinManager show = Get<AlbumStillShowWinManager>(still, "m_StillShowWinManager");
		// This window sends to the character window's object, not to the scene root.
		Link(show, "m_SendObj", chara.gameObject);
		Link(show, "m_FooterButton", footer);
		Sized(show, "m_ShowHideObj", 1);

		AlbumDramaWinManager drama = Get<AlbumDramaWinManager>(chara, "m_DramaWinManager");
		Link(drama, "m_SendObj", root);
		Set(drama, "m_strVoicedramaNotPurchase", "icon_not_purchase");
		Sized(Get<AlbumPrivilegeWinManager>(chara, "m_PrivilegeWinManager"), "m_uiLabelBalloon", 2);

		AlbumClearStatusWinManager clear = Get<AlbumClearStatusWinManager>(scene, "m_ClearWinManager");
		Link(clear, "m_SendObj", root);
		Sized(clear, "m_ClearStatusObj", Characters);
		// The on and off names keep the same three-entry order: happy, normal, bad.
		Set(clear, "m_strOn", new[] { "happy_on", "normal_on", "bad_on" });
		Set(clear, "m_strOff", new[] { "happy_off", "normal_off", "bad_off" });

		AlbumSpWinManager sp = Get<AlbumSpWinManager>(scene, "m_SpWinManager");
		Link(sp, "m_SendObj", root);
		Sized(sp, "m_MovieObj", 2);
		// WireAlbum runs before WireAlbum_Menus, and WireMenus clears this field only outside the
		// album, so this link survives.
		Link(Get<SerialCodeScenarioWinManager>(scene, "m_ScenarioWinManager"), "m_SendObjAlbumSp", sp.gameObject);
	}

	// Character profiles: one button per character, three sample-voice buttons.
	static void WireCharaIntroduction(GameObject root)
	{
		CharaIntroductionScene scene = root.GetComponent<CharaIntroductionScene>();
		// There is one footer button per character (six) and three sample-voice buttons.
		Sized(Get<CharaFooterButtonWinManager>(scene, "m_CharaButtonWinManager"), "m_ButtonAction", Characters);
		Sized(Get<CharaInfoWinManager>(scene, "m_InfoWinManager"), "m_voiceButton", 3);
	}
}
