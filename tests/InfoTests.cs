// Notices, events and help: from scene 0 through the host, against the server stand-in.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test starts from Play.Home() and ends with host.Shutdown(); the ones that change the game
/// data build their host inside the Play.WithData callback, so the changed data is the one in use.
/// </summary>
public class InfoTests
{
	/// <summary>
	/// Scans Engine.Objects from the end, so when several active objects share the name the last
	/// one listed wins; returns null when none matches, and the FindChild calls chained on it would
	/// then throw.
	/// </summary>
	static GameObject Active(string name)
	{
		return Engine.Objects.LastOrDefault(o => o.activeInHierarchy && o.name == name);
	}

	/// <summary>
	/// Opening the notice screen should record notices 1 and 2 as seen on the account, which is
	/// what clears the badge; the event button of notice 1 then selects event 1 and moves to the
	/// Event scene.
	/// </summary>
	[Fact]
	public void NoticesFromTheMenuClearTheBadgeAndOpenTheirEvent()
	{
		GameHost host = Play.Home();
		Play.Do(host, "tap FooterButtons.OnClickMenu");
		host.Wait(2f);
		Play.Do(host, "tap MenuWinManager.OnClickNoticeButton");
		Play.To(host, "Notice");
		Assert.Contains("InfoLabel: [000000]Thank you for playing.\nYour user ID: 1", host.Show());
		Assert.Contains("URLLabel: [url=https://www.example/][u]Official site[/u][/url].", host.Show());
		// The account's SeenNotices node is read as a JSON array and each node cast to int;
		// Assert.Equal compares in order, so 2 before 1 would fail.
		Assert.Equal(new[] { 1, 2 }, Play.Account()["SeenNotices"].AsArray().Select(n => (int)n));
		Play.Do(host, "tap NoticeScene.OnClickEventButton 1");
		Play.To(host, "Event");
		Assert.Equal(1, Applications.Instance.AppUserData.iSelectEventId);
		Assert.Contains("InfoLabel: [000000]A special day with everyone.", host.Show());
		Assert.DoesNotContain("Thank you for playing", host.Show());
		host.Shutdown();
	}

	// A notice's event button shows only for an event that has opened (also below a banner that is
	// no picture, which stays empty).
	[Theory]
	[InlineData("2020-01-01 00:00:00", true, "notice001")]
	[InlineData("3000-01-01 00:00:00", false, "bgm001")]
	public void ANoticeOffersItsEventOnceItOpens(string openDate, bool offered, string banner)
	{
		// The first Replace swaps the banner file name and the second only the open_date of the
		// Event now on entry; the second matches only when the data holds that text exactly,
		// newline and indentation included.
		Play.WithData(c => c.Replace("\"notice001\"", "\"" + banner + "\"").Replace("\"title\": \"Event now on\",\n      \"start_date\": \"2020-01-01 00:00:00\",\n      \"open_date\": \"2020-01-01 00:00:00\"",
			"\"title\": \"Event now on\",\n      \"start_date\": \"2020-01-01 00:00:00\",\n      \"open_date\": \"" + openDate + "\""), _ => {
			GameHost host = Play.Home();
			Play.Do(host, "tap Applications.SceneJump NOTICE");
			Play.To(host, "Notice");
			// The first notice never shows an event button, so only the second notice's button
			// depends on whether its open date has passed.
			Assert.False(Active("NoticeObj0").transform.FindChild("EventButton").gameObject.activeSelf);
			Assert.Equal(offered, Active("NoticeObj1").transform.FindChild("EventButton").gameObject.activeSelf);
			host.Shutdown();
		});
	}

	// Without a save its load button is greyed. A banner that is no picture stays empty.
	[Theory]
	[InlineData("event001")]
	[InlineData("bgm001")]
	public void AnEventStartsAtItsFirstChapterAndScene(string banner)
	{
		Play.WithData(c => c.Replace("\"event001\"", "\"" + banner + "\""), _ => {
			GameHost host = Play.Home();
			Play.Do(host, "tap FooterButtons.OnClickEvent");
			Play.To(host, "Event");
			Assert.Contains("InfoLabel: [000000]A special day with everyone.", host.Show());
			// No event save exists yet, so the load button's collider is off and taps on it do
			// nothing.
			Assert.False(Active("EventObj0").transform.FindChild("LoadButton").GetComponent<BoxCollider>().enabled);
			Play.Do(host, "tap EventScrollWinManager.OnClickStartButton 0");
			Assert.True(host.RunUntil(() => host.SceneName == "GameToADV"));
			AppUserData user = Applications.Instance.AppUserData;
			// A fresh start sets chapter 1, scene 1 and keeps event 1 selected; the tuples compare
			// all three values at once.
			Assert.Equal((1, 1, 1), (user.iChapterId, user.iSceneId, user.iSelectEventId));
			// NextSceneId EVENT is what sends the ADV scene back to the Event scene when the story
			// ends.
			Assert.Equal(SceneID.EVENT, Applications.Instance.NextSceneId);
			host.Shutdown();
		});
	}

	// An event save (event/set_save/) is offered: the dialog's No stays, Yes continues from it.
	[Fact]
	public void AnEventContinuesFromItsSaveAfterTheDialog()
	{
		GameHost host = Play.Home();
		AppUserData user = Applications.Instance.AppUserData;
		(user.iSelectEventId, user.iCharId, user.iChapterId, user.iSceneId, user.iCommandId, user.bVoiceScenarioFlag) = (1, 2, 1, 1, 7, true);
		EventSaveReceiver save = new EventSaveReceiver();
		Applications.Instance.StartCoroutine(ServerManager.Instance.SendAndReceive(save));
		Assert.True(host.RunUntil(() => save.iError == 200));
		// Clearing the command id after saving means the 7 checked at the end can only have come
		// back from the save.
		user.iCommandId = 0;
		Play.Do(host, "tap FooterButtons.OnClickEvent");
		Play.To(host, "Event");
		Assert.True(Active("EventObj0").transform.FindChild("LoadButton").GetComponent<BoxCollider>().enabled);
		Play.Do(host, "tap EventScrollWinManager.OnClickLoadButton 0");
		host.Wait(1f);
		Assert.Contains("Continue the event from your save?", host.Show());
		// No closes the dialog and leaves the Event scene in place; the load button is tapped a
		// second time to reach Yes.
		Play.Do(host, "tap YesNoDialogSetWindow.OnClickNo");
		host.Wait(2f);
		Assert.Equal("Event", host.SceneName);
		Play.Do(host, "tap EventScrollWinManager.OnClickLoadButton 0");
		host.Wait(1f);
		Play.Do(host, "tap YesNoDialogSetWindow.OnClickYes");
		Assert.True(host.RunUntil(() => host.SceneName == "GameToADV"));
		// Yes loads save id 1 and restores every field set before the save, command 7 included.
		Assert.Equal((1, 1, 1, 7, 2, true), (user.iSaveId, user.iChapterId, user.iSceneId, user.iCommandId, user.iCharId, user.bVoiceScenarioFlag));
		host.Shutdown();
	}

	[Fact]
	public void HelpTopicsTreesAndSupportMail()
	{
		GameHost host = Play.Home();
		Play.Do(host, "tap FooterButtons.OnClickMenu");
		host.Wait(2f);
		Play.Do(host, "tap MenuWinManager.OnClickHelpButton");
		Play.To(host, "Help");
		Assert.Contains("Label: Tickets\nLabel: Contact", host.Show());
		Play.Do(host, "tap HelpScene.OnClickItemButton How to play");
		host.Wait(2f);
		Assert.Contains("InfoLabel: [000000]You can save from the menu at any time.\nLabel: Saving", host.Show());
		// The first tree's support button stays hidden; the second tree is opened by sending
		// OnClick to its bgSprite, which reaches every component on that object.
		Assert.False(Active("TreeButtonObj0").transform.FindChild("Tween/SpportButton").gameObject.activeSelf);
		Active("TreeButtonObj1").transform.FindChild("bgSprite").SendMessage("OnClick");
		host.Wait(2f);
		Assert.True(Active("TreeButtonObj1").GetComponent<HelpSubWinBaseManager>().bOpen);
		Assert.True(Active("TreeButtonObj1").transform.FindChild("Tween/SpportButton").gameObject.activeSelf);
		Play.Do(host, "tap HelpScene.OnClickSpportButton");
		Assert.True(host.RunUntil(() => host.Show().Contains("LabelInfoObj0: [000000]Use the button below to write to us."), 5f));
		Play.Do(host, "tap HelpSubWinManager.OnClickEmailButton");
		// The mail body is percent-encoded, so the URL is unescaped before its lines are searched.
		Assert.StartsWith("mailto:support@example.com?subject=Inquiry&body=", Application.lastOpenedURL);
		string body = Uri.UnescapeDataString(Application.lastOpenedURL);
		// The CRLF after user ID 1 shows that each body line ends in \r\n.
		Assert.Contains("ユーザーID:1\r\n", body);
		Assert.Contains("アプリバージョン:" + BundleVersion.GetName(), body);
		Play.Do(host, "tap HelpScene.OnClickSubWinCloseButton");
		host.Wait(2f);
		Assert.DoesNotContain("Use the button below", host.Show());
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	[Fact]
	public void HelpFixedPagesOpenAndClose()
	{
		GameHost host = Play.Home();
		Play.Do(host, "tap Applications.SceneJump HELP");
		Play.To(host, "Help");
		// Each fixed page must be absent before OpenWindow, report bOpen once opened, and be gone
		// again after its close button.
		foreach (string page in new[] { "HelpTermsManager", "HelpLawManager", "HelpLicenseManager", "HelpSpportManaer",
			"HelpCompanyProfileManager", "HelpHowToPlayManager" }) {
			Assert.Null(GameHost.ActiveComponent(page));
			Play.Do(host, "tap " + page + ".OpenWindow");
			host.Wait(2f);
			Assert.True(((MenuBaseManager)GameHost.ActiveComponent(page)).bOpen);
			Play.Do(host, "tap " + page + ".OnClickCloseButton");
			host.Wait(2f);
			Assert.Null(GameHost.ActiveComponent(page));
		}
		// The support page is opened again after the loop so that its mail URL can be compared in
		// full, with line breaks encoded as %0D%0A.
		Play.Do(host, "tap HelpSpportManaer.OpenWindow");
		host.Wait(2f);
		Play.Do(host, "tap HelpSpportManaer.OnClickSpportButton");
		Assert.Equal("mailto:support@example.com?subject=Support&body=機種:Stand-in Android device%0D%0AOSバージョン:Android OS (stand-in)"
			+ "%0D%0AユーザーID:1%0D%0APlease write your question below this line.%0D%0A", Application.lastOpenedURL);
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	// A topic may hold plain entries before its trees: each tree button opens its own tree (also
	// when their banners are no pictures: those are left out).
	[Theory]
	[InlineData("")]
	[InlineData("bgm001")]
	public void ATreeAfterAPlainEntryOpens(string banner)
	{
		// Fills the empty banner names, then ends the first Tickets entry with its own text and
		// starts a second Tickets entry with the sub title Free tickets, so the topic holds a
		// plain entry before its tree; with an empty banner the first Replace leaves the names
		// unchanged.
		Play.WithData(c => c.Replace("\"banner_file_name\": \"\"", "\"banner_file_name\": \"" + banner + "\"")
			.Replace("\"title\": \"Tickets\",\n      \"sub_title\": \"\"", "\"title\": \"Tickets\",\n      \"sub_title\": \"\""
			+ ", \"text\": \"[000000]Tickets open voice parts.\", \"banner_file_name\": \"" + banner + "\", \"link_title\": \"\", \"link_url\": \"\", \"button_flg\": 0 },\n"
			+ "    { \"title\": \"Tickets\", \"sub_title\": \"Free tickets\""), _ => {
			GameHost host = Play.Home();
			Play.Do(host, "tap Applications.SceneJump HELP");
			Play.To(host, "Help");
			Play.Do(host, "tap HelpScene.OnClickItemButton Tickets");
			host.Wait(2f);
			// The plain entry's text is shown directly in LabelInfoObj0 and needs no tree button.
			Assert.Contains("LabelInfoObj0: [000000]Tickets open voice parts.", host.Show());
			Active("TreeButtonObj1").transform.FindChild("bgSprite").SendMessage("OnClick");
			host.Wait(2f);
			// Errors are checked before bOpen, so a failed banner load fails the test even when
			// the tree still opens.
			Assert.Empty(Engine.Errors);
			Assert.True(Active("TreeButtonObj1").GetComponent<HelpSubWinBaseManager>().bOpen);
			host.Shutdown();
		});
	}
}
