// Scene table: what the start select scene (continue from a save, special route) needs beyond blank
// placeholders.
using UnityEngine;

public partial class GameHost
{
	static void WireSelectStart(GameObject root)
	{
		SelectStartScene scene = root.GetComponent<SelectStartScene>();
		// A save row's tap goes to the scene (OnClickSaveButton), as does its back button (SaveSelectClose).
		Set(Get<SaveListWinManager>(scene, "m_SaveListWinManager"), "m_CallbackObj", root);
		// A special route's tap goes to the scene (HaremStart); the locked heroines' sprite names.
		HaremWinManager harem = Get<HaremWinManager>(scene, "m_HaremWinManager");
		Set(harem, "m_SendObj", root);
		string[] off = new string[Characters];
		for (int i = 0; i < Characters; i++) {
			off[i] = "harlem_sd_off_c" + i;
		}
		Set(harem, "m_strOffSdName", off);
	}
}
