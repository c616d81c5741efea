// Scene table: what the start scenes need beyond blank placeholders.
using UnityEngine;

public partial class GameHost
{
	// The characters of the data (StaticDataInfo.CHARA_MAX_NUM).
	const int Characters = 6;

	// Download screen: one voice button per character, the items of the character carousel.
	static void WireLoadingToDL(GameObject root)
	{
		LoadingToDLScene scene = root.GetComponent<LoadingToDLScene>();
		DLCharaScrollCtrl scroll = Get<DLCharaScrollCtrl>(scene, "m_CharaScrollCtrl");
		Transform wrap = scroll.transform.FindChild("WrapContent");
		System.Array buttons = Sized(scene, "m_CharaVoiceButton", Characters);
		GameObject[] items = new GameObject[Characters];
		for (int i = 0; i < Characters; i++) {
			items[i] = ((Component)buttons.GetValue(i)).gameObject;
			items[i].transform.parent = wrap;
		}
		Set(scroll, "m_ItemObject", items);
		Set(scroll, "m_SendObj", root);
	}
}
