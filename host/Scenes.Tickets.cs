// Scene table: what the ticket shop and the voice part start select scenes need beyond blank placeholders.
using UnityEngine;

public partial class GameHost
{
	// The rows of item_buy_manager_csv (one buy button each).
	const int TicketItems = 3;

	// Ticket shop: one button per item row.
	static void WireTicketsBuy(GameObject root)
	{
		TicketBuyScene scene = root.GetComponent<TicketBuyScene>();
		Sized(scene, "m_ItemObject", TicketItems);
	}

	// Voice part start select: the two-character slots, one buy button per item row; the use-ticket
	// window's Yes goes to the scene.
	static void WireVoicePartStartSelect(GameObject root)
	{
		VoicePartStartSelectScene scene = root.GetComponent<VoicePartStartSelectScene>();
		Set(Get<VoicePartStartSelectUseTicketWinManager>(scene, "m_UseTicketWinManager"), "m_SendObj", root);
		Sized(Get<VoicePartWinManager>(scene, "m_VoicePartWinManager"), "m_CharaInOutTwoMan", 2);
		Sized(Get<VoicePartStartSelectTicketsBuyWinManager>(scene, "m_TicketBuyWinManager"), "m_ItemObject", TicketItems);
	}
}
