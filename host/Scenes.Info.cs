// Scene table: what the event and help scenes need beyond blank placeholders (the notice scene needs nothing more).
using UnityEngine;

public partial class GameHost
{
	// Event list: the rows send EventStart/DataLoad to the scene.
	static void WireEvent(GameObject root)
	{
		EventScene scene = root.GetComponent<EventScene>();
		Set(Get<EventScrollWinManager>(scene, "m_ScrollWinManager"), "m_SendObj", root);
	}

	// Help: the support button reopens the server topic "Contact"; the fixed pages are windows of the
	// scene (each hides itself in its Start until OpenWindow), the support page with its address.
	static void WireHelp(GameObject root)
	{
		Set(root.GetComponent<HelpScene>(), "m_strSpport", "Contact");
		foreach (System.Type page in new[] { typeof(HelpTermsManager), typeof(HelpLawManager), typeof(HelpLicenseManager),
			typeof(HelpSpportManaer), typeof(HelpCompanyProfileManager), typeof(HelpHowToPlayManager) }) {
			GameObject window = Placeholder(page.Name, page);
			window.transform.parent = root.transform;
			if (page == typeof(HelpSpportManaer)) {
				Set(window.GetComponent<HelpSpportManaer>(), "m_strSpportAddress", "support@example.com");
				Set(window.GetComponent<HelpSpportManaer>(), "m_strSpportTitle", "Support");
			}
		}
	}
}
