// Scene table: the footer's menu and its windows in every footer scene, and the name entry scene.
using System.Reflection;
using UnityEngine;

public partial class GameHost
{
	static void WireTopToHome_Menus(GameObject root) { WireMenus(root); }
	static void WireAlbum_Menus(GameObject root) { WireMenus(root); }
	static void WireNotice_Menus(GameObject root) { WireMenus(root); }
	static void WireHelp_Menus(GameObject root) { WireMenus(root); }
	static void WireSelectStart_Menus(GameObject root) { WireMenus(root); }
	static void WireTicketsBuy_Menus(GameObject root) { WireMenus(root); }
	static void WireEntryName_Menus(GameObject root) { WireMenus(root); }

	// Every menu window hides itself when its Start ends, so each sits beside the others under the
	// footer (a window under another would lose its Start to the other's hiding), with its own
	// content. The serial popup opens the scenario window the scene holds (the scene sets its
	// callback; only the album's has a special page to update). The footer buttons (in eButtonType
	// order), the sliders and the link button are wired to their handlers; a rename on the entry
	// screen tells the scene (NameChange).
	static void WireMenus(GameObject root)
	{
		Component scene = root.GetComponent<BaseScene>();
		FooterButtons footer = FieldOfType<FooterButtons>(scene);
		MenuWinManager menu = Get<MenuWinManager>(footer, "m_MenuWinManager");
		SerialCodePopupWinManager popup = Get<SerialCodePopupWinManager>(Get<SerialCodeWinManger>(menu, "m_SerialCodeWinManager"), "m_SerialCodePopUpWinMgr");
		SerialCodeScenarioWinManager scenario = FieldOfType<SerialCodeScenarioWinManager>(scene);
		if (scenario != null) {
			Set(popup, "m_ScenarioWinManager", scenario);
			if (!(scene is AlbumScene)) {
				Set(scenario, "m_SendObjAlbumSp", null);
			}
		}
		Flatten(menu, footer.transform);
		EventDelegate.Callback[] clicks = { footer.OnClickTop, footer.OnClickMenu, footer.OnClickTickets, footer.OnClickAlbum, footer.OnClickChara };
		for (int i = 0; i < clicks.Length; i++) {
			EventDelegate.Set(footer.uiButton[i].onClick, clicks[i]);
		}

		SettingWinManager setting = Get<SettingWinManager>(menu, "m_SettingWinManager");
		Set(setting, "m_SendObj", null);
		EventDelegate.Set(Get<UISlider>(setting, "m_BgmSeSlider").onChange, setting.OnValueBgm);
		EventDelegate.Set(Get<UISlider>(setting, "m_VoiceSlider").onChange, setting.OnValueVoice);
		EntryNameManager names = Get<EntryNameWinManager>(setting, "m_EntryNameWinMgr").gameObject.AddComponent<EntryNameManager>();
		Set(names, "m_SendObj", scene is EntryNameScene ? root : null);

		EventDelegate.Set(menu.transform.FindChild("MenuInOut/LinkButton").gameObject.AddComponent<UIButton>().onClick, menu.OnClickLinkButton);
	}

	// Moves the windows a window refers to beside it and gives them their content.
	static void Flatten(MenuBaseManager window, Transform under)
	{
		Engine.Fill(window);
		for (System.Type t = window.GetType(); t != typeof(MenuBaseManager); t = t.BaseType) {
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
				MenuBaseManager child = f.GetValue(window) as MenuBaseManager;
				if (typeof(MenuBaseManager).IsAssignableFrom(f.FieldType) && child != null && child.transform.parent != under) {
					child.transform.parent = under;
					Flatten(child, under);
				}
			}
		}
	}

	// The object's first field of that type.
	static T FieldOfType<T>(object target) where T : class
	{
		for (System.Type t = target.GetType(); t != null; t = t.BaseType) {
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
				if (f.FieldType == typeof(T)) {
					return (T)f.GetValue(target);
				}
			}
		}
		return null;
	}
}
