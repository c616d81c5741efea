// Name entry, footer and menu jobs: from scene 0 through the host, against the server stand-in.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Each command goes through Play.Do, which asserts that Exec returned an empty string. Each is
	/// followed by a two-second wait on the host, so the window or request it starts can settle
	/// before the next command runs. An empty list does nothing.
	/// </summary>
	static void Run(GameHost host, params string[] commands)
	{
		foreach (string command in commands) {
			Play.Do(host, command);
			host.Wait(2f);
		}
	}

	/// <summary>
	/// Reads the Applications singleton on each access instead of caching it, so after a shutdown
	/// and a new boot it returns the running instance's data.
	/// </summary>
	static AppUserData User
	{
		get { return Applications.Instance.AppUserData; }
	}

	[Fact]
	public void NameEntrySendsTheNamesAndStartsThePrologue()
	{
		GameHost host = Play.Home();
		Play.Do(host, "tap TopToHomeScene.OnClickGameStartButton");
		// Play.To waits until the scene is loaded, waits three more seconds and asserts that the
		// engine logged no errors.
		Play.To(host, "EntryName");
		Run(host, "type m_uiInputSurName Kato", "type m_uiInputName Ken", "type m_uiInputPetName Kenny",
			"tap EntryNameScene.OnClickDecisionButton");
		// The pet name label is only visible once the confirmation has opened after the decision
		// tap.
		Assert.Contains("m_uiLabelPetName: Kenny", host.Show());
		Play.Do(host, "tap EntryNameScene.OnClickYesButton");
		Play.To(host, "GameToADV");
		Assert.True(host.RunUntil(() => host.Show().Contains("m_TextLabal: ")));
		// The prologue runs in GameToADV, and its message label appearing means the first line is
		// on screen. The three account fields are then read back from the server file in the order
		// SurName, FirstName, PetName, and Select keeps that order for the comparison.
		Assert.Equal(new[] { "Kato", "Ken", "Kenny" }, new[] { "SurName", "FirstName", "PetName" }.Select(k => (string)Play.Account()[k]));
		Assert.True(User.bPrologueFlag && User.bNameFlag);
		host.Shutdown();
	}

	// An empty field keeps the confirmation closed; No on the confirmation sends nothing.
	[Fact]
	public void NameEntryRefusesAnEmptyFieldAndNoSendsNothing()
	{
		GameHost host = Play.Home();
		Play.Do(host, "tap TopToHomeScene.OnClickGameStartButton");
		Play.To(host, "EntryName");
		// A type command with no text leaves the pet name empty. The missing surname label then
		// shows that the decision tap did not open the confirmation.
		Run(host, "type m_uiInputSurName Kato", "type m_uiInputPetName", "tap EntryNameScene.OnClickDecisionButton");
		Assert.DoesNotContain("m_uiLabelSurName", host.Show());
		Run(host, "type m_uiInputPetName Kenny", "tap EntryNameScene.OnClickDecisionButton", "tap EntryNameScene.OnClickNoButton");
		Assert.Contains("m_uiLabelSurName: Kato", host.Show());
		Assert.Equal("EntryName", host.SceneName);
		// The account on the server keeps an empty SurName until a confirmed entry sends the
		// names, so this proves that No sent nothing.
		Assert.Equal("", (string)Play.Account()["SurName"]);
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	[Fact]
	public void FooterButtonsChangeScenesAndClearTheTicketBadge()
	{
		GameHost host = Play.Home();
		// A fresh account starts with PresentNew set; opening the tickets scene clears it on the
		// server.
		Assert.True((bool)Play.Account()["PresentNew"]);
		Run(host, "tap FooterButtons.OnClickTop");
		// Home was already loaded once by Play.Home. A count of exactly one shows that tapping Top
		// while at home did not load the scene again.
		Assert.Equal(1, GameHost.Visited.Count(s => s == "TopToHome"));
		Play.Do(host, "tap FooterButtons.OnClickTickets");
		Play.To(host, "TicketsBuy");
		Assert.False((bool)Play.Account()["PresentNew"]);
		Play.Do(host, "tap FooterButtons.OnClickAlbum");
		Play.To(host, "Album");
		Play.Do(host, "tap FooterButtons.OnClickTop");
		Play.To(host, "TopToHome");
		Play.Do(host, "tap FooterButtons.OnClickEvent");
		Play.To(host, "Event");
		host.Shutdown();

		// A second boot on a new device folder reaches the character scene from home.
		host = Play.Home();
		Play.Do(host, "tap FooterButtons.OnClickChara");
		Play.To(host, "CharaIntroduction");
		host.Shutdown();
	}

	[Fact]
	public void MenuClosesOpensItsLinkAndGoesToHelp()
	{
		// Cleared first, so the later equality can only come from this test's link tap.
		Application.lastOpenedURL = null;
		GameHost host = Play.Home();
		Run(host, "tap FooterButtons.OnClickMenu");
		// The same component instance is kept, and its bOpen follows the window through close and
		// reopen.
		MenuWinManager menu = (MenuWinManager)GameHost.ActiveComponent("MenuWinManager");
		Assert.True(menu.bOpen);
		Run(host, "tap MenuWinManager.OnClickCloseButton");
		Assert.False(menu.bOpen);
		Run(host, "tap FooterButtons.OnClickMenu", "tap MenuWinManager.OnClickLinkButton");
		Assert.Equal("https://www.example/", Application.lastOpenedURL);
		Assert.Empty(Engine.Errors);
		Play.Do(host, "tap MenuWinManager.OnClickHelpButton");
		Play.To(host, "Help");
		host.Shutdown();
	}

	[Fact]
	public void SettingsAreAppliedAndSavedAndCloseRestoresThem()
	{
		GameHost host = Play.Home();
		// Moving the slider applies the volume at once. Closing without OK then puts back the
		// earlier value, 0.8.
		Run(host, "tap FooterButtons.OnClickMenu", "tap MenuWinManager.OnClickSettingButton", "type m_BgmSeSlider 0.2");
		Assert.Equal(0.2f, BgmVolume());
		Run(host, "tap SettingWinManager.OnClickCloseButton");
		Assert.Equal(0.8f, BgmVolume());
		Run(host, "tap FooterButtons.OnClickMenu", "tap MenuWinManager.OnClickSettingButton", "type m_BgmSeSlider 0.4",
			"type m_VoiceSlider 0.6", "tap SettingWinManager.OnClickSpeedButton 3", "tap SettingWinManager.OnClickOkButton");
		// OK stores the slider values scaled by 100 as integers (0.4 becomes 40, 0.6 becomes 60)
		// and the speed button's index as is. The default of -1 marks a key that was never
		// written.
		Assert.Equal(new[] { 40, 60, 3 }, new[] { "BgmVol", "VoiceVol", "TextSpeed" }.Select(k => PlayerPrefs.GetInt(k, -1)));
		Assert.Equal(3, User.iTextSpeed);
		Run(host, "tap FooterButtons.OnClickMenu", "tap MenuWinManager.OnClickSettingButton", "tap SettingWinManager.OnClickInitButton",
			"tap SettingWinManager.OnClickCloseButton");
		// Init followed by Close does not save the reset, so BgmVol keeps the 40 saved before.
		Assert.Equal(40, PlayerPrefs.GetInt("BgmVol", -1));
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	static float BgmVolume()
	{
		// m_BgmVolume is a private instance field, so it is read by reflection. If it is renamed,
		// GetField returns null and the call throws. The unboxing cast needs the field to be a
		// float.
		return (float)typeof(SoundManager).GetField("m_BgmVolume", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
			.GetValue(SoundManager.Instance);
	}

	/// <summary>
	/// Opens name entry from the settings window and fills all three fields without confirming; the
	/// rename test continues from here.
	/// </summary>
	static readonly string[] Rename = {
		"tap FooterButtons.OnClickMenu", "tap MenuWinManager.OnClickSettingButton", "tap SettingWinManager.OnClickNameEntryButton",
		"type m_uiInputSurName Kato", "type m_uiInputName Ken", "type m_uiInputPetName Kenny",
	};

	[Fact]
	public void RenameIsSavedSentAndKeptAfterARestart()
	{
		// The path is kept so that the restart below boots on the same folder and the same server
		// file.
		string device = Play.NewDevice();
		GameHost host = Play.Home(device);
		Run(host, Rename);
		// With the pet name emptied the decision sends nothing, and SurName on the server stays
		// empty.
		Run(host, "type m_uiInputPetName", "tap EntryNameWinManager.OnClickDecisionButton");
		Assert.Equal("", (string)Play.Account()["SurName"]);
		Run(host, "type m_uiInputPetName Kenny", "tap EntryNameWinManager.OnClickDecisionButton");
		Assert.Equal(new[] { "Kato", "Ken", "Kenny" }, new[] { "SurName", "FirstName", "PetName" }.Select(k => (string)Play.Account()[k]));
		Assert.Null(GameHost.ActiveComponent("EntryNameWinManager"));
		host.Shutdown();

		// Booting straight to home on the same folder shows that the names come from stored data
		// and not from the previous session.
		host = Play.Boot("TopToHome", device);
		Assert.Equal(new[] { "Kato", "Ken", "Kenny" }, new[] { User.strSurName, User.strFirstName, User.strPetName });
		host.Shutdown();
	}

	[Fact]
	public void UserInfoShowsTheUserIdAndVersion()
	{
		GameHost host = Play.Home();
		Run(host, "tap FooterButtons.OnClickMenu", "tap MenuWinManager.OnClickUserInfoButton");
		// The first account created on a fresh server has id 1, the same key Play.Account reads.
		Assert.Contains("m_uiLabelUserId: 1", host.Show());
		Assert.Contains("m_VersionText: [000000]Ver 1.0.0", host.Show());
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	// Issues a takeover code with that password; gives the code shown.
	static string IssueCode(GameHost host, string password)
	{
		Run(host, "tap FooterButtons.OnClickMenu", "tap MenuWinManager.OnClickTakeoverButton", "tap DataTakeoverWinManager.OnClickIssuanceButton",
			"type m_PasswordInput " + password, "tap DataTakeoverPasswordWinManager.OnClickDecisionButton", "tap YesNoDialogSetWindow.OnClickYes");
		return Shown(host, "m_uiLabelCode");
	}

	// The text of the active label of that name.
	static string Shown(GameHost host, string label)
	{
		// Splits the screen dump into lines and returns the rest of the first line that starts
		// with the label and ": ". For example, "m_uiLabelPass: abcd" gives "abcd". First throws
		// if no such line exists.
		return host.Show().Split('\n').First(l => l.StartsWith(label + ": ")).Substring(label.Length + 2);
	}

	[Fact]
	public void TakeoverIssuesACodeAndRefusesAShortPassword()
	{
		GameHost host = Play.Home();
		Run(host, "tap FooterButtons.OnClickMenu", "tap MenuWinManager.OnClickTakeoverButton", "tap DataTakeoverWinManager.OnClickIssuanceButton",
			"type m_PasswordInput abc", "tap DataTakeoverPasswordWinManager.OnClickDecisionButton");
		// Three characters are refused and four pass, so four is the minimum length.
		Assert.Contains("The password needs at least 4 characters.", host.Show());
		Run(host, "tap OkDialogSetWindow.OnClickOk", "type m_PasswordInput abcd", "tap DataTakeoverPasswordWinManager.OnClickDecisionButton",
			"tap YesNoDialogSetWindow.OnClickYes");
		Assert.Equal((string)Play.Account()["TransferCode"], Shown(host, "m_uiLabelCode"));
		Assert.Equal("abcd", Shown(host, "m_uiLabelPass"));
		// The date label starts with "20", then eight digits or hyphens, then a space.
		Assert.Matches("^20[0-9-]{8} ", Shown(host, "m_uiLabelDate"));
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	static void Restore(GameHost host, string code, string password)
	{
		Run(host, "tap FooterButtons.OnClickMenu", "tap MenuWinManager.OnClickTakeoverButton", "tap DataTakeoverWinManager.OnClickInputButton",
			"type m_uiInputTakeoverCode " + code, "type m_uiInputPassword " + password, "tap DataTakeoverCodeInputWinManager.OnClickDecisionButton",
			"tap DataTakeoverCheckWinManager.OnClickYesButton");
	}

	[Fact]
	public void TakeoverRestoresTheAccountOnAnotherDevice()
	{
		string old = Play.NewDevice();
		GameHost host = Play.Home(old);
		// The text speed is saved on the old device before the code is issued, so restoring the
		// account can be seen from it.
		Run(host, "tap FooterButtons.OnClickMenu", "tap MenuWinManager.OnClickSettingButton", "tap SettingWinManager.OnClickSpeedButton 3",
			"tap SettingWinManager.OnClickOkButton");
		string code = IssueCode(host, "pass1");
		host.Shutdown();

		// The new device: same server, empty data folder.
		string device = Play.NewDevice();
		// File.Copy needs the parent folder to exist. Copying the server file beside the new
		// folder gives the new device the same accounts with empty local data.
		Directory.CreateDirectory(Path.GetDirectoryName(device));
		File.Copy(old + ".server.json", device + ".server.json");
		host = Play.Home(device);
		// Before the restore the new device has the default speed of 1.
		Assert.Equal(1, User.iTextSpeed);
		Restore(host, code, "pass1");
		// A successful restore passes through the DataTakeOver scene before returning home.
		Play.To(host, "DataTakeOver");
		Play.To(host, "TopToHome");
		Assert.Equal(3, User.iTextSpeed);
		Assert.Equal(3, PlayerPrefs.GetInt("TextSpeed", -1));
		Assert.Equal(1, User.iUserId);
		host.Shutdown();
	}

	// A wrong code or the asking account's own code: the error dialog with the server's code; no scene change.
	[Fact]
	public void TakeoverRestoreErrorsShowTheirCode()
	{
		GameHost host = Play.Home();
		string code = IssueCode(host, "pass1");
		// The window that shows the issued code is closed first, so the menu can be opened again.
		Run(host, "tap DataTakeoverPasswordCheckWinManager.OnClickCloseButton");
		Restore(host, "WRONG", "pass1");
		Assert.Contains("The transfer failed. (error code 7003)", host.Show());
		Run(host, "tap OkDialogSetWindow.OnClickOk");
		Restore(host, code, "pass1");
		Assert.Contains("The transfer failed. (error code 7001)", host.Show());
		// Neither failure loaded the takeover scene.
		Assert.DoesNotContain("DataTakeOver", GameHost.Visited);
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	// Opens delivery n of the serial list and enters the code.
	static void EnterSerial(GameHost host, int delivery, string code)
	{
		Run(host, "tap FooterButtons.OnClickMenu", "tap MenuWinManager.OnClickSerialCodeButton", "tap SerialCodeWinManger.OnClickSerialButton " + delivery,
			"type m_SerialCodeInPut " + code, "tap SerialCodePopupWinManager.OnClickDecisionButton");
	}

	[Fact]
	public void SerialCodeRewardGoesToThePresentBox()
	{
		GameHost host = Play.Home();
		// The count of presents before the entry, compared with the count after it.
		int presents = Play.Account()["PresentState"].AsArray().Count;
		EnterSerial(host, 0, "GIFT-0001");
		Assert.Contains("m_uiLabelTitleInfo: [000000]3 free tickets were sent to your present box.", host.Show());
		Assert.Equal(presents + 1, Play.Account()["PresentState"].AsArray().Count);
		Run(host, "tap OkDialogSetWindow.OnClickOk");
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	// The dialog for an empty code, a wrong code, a code used again and a second code of a claimed delivery.
	[Fact]
	public void SerialCodeErrorsShowTheirDialogs()
	{
		GameHost host = Play.Home();
		// The entries share one account and run in order. The third claims GIFT-0001, so the
		// fourth finds it used, and the fifth, another code of delivery 0, is refused as a reward
		// already received.
		foreach (string[] entry in new[] {
			new[] { "", "This serial code is not valid." },
			new[] { "NOPE", "This serial code is not valid." },
			new[] { "GIFT-0001", "3 free tickets were sent" },
			new[] { "GIFT-0001", "This serial code has already been used." },
			new[] { "GIFT-0002", "You have already received this reward." },
		}) {
			EnterSerial(host, 0, entry[0]);
			Assert.Contains(entry[1], host.Show());
			Run(host, "tap OkDialogSetWindow.OnClickOk");
		}
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	// Also when its banner and title are no pictures (they stay empty).
	[Theory]
	[InlineData("serial_banner002", "serial_title002")]
	[InlineData("bgm001", "bgm001")]
	public void SerialScenarioCodeStartsTheBonusScenario(string banner, string title)
	{
		// Only the exact quoted names are replaced in the server content. GAME_DATA is cleared
		// afterwards even if an assertion fails.
		Play.WithData(c => c.Replace("\"serial_banner002\"", "\"" + banner + "\"").Replace("\"serial_title002\"", "\"" + title + "\""), _ => {
			GameHost host = Play.Home();
			// Delivery 1 of the serial list is the one whose code opens the scenario.
			EnterSerial(host, 1, "STORY-2024");
			Assert.Contains("[000000]Enter a code to open a special story.", host.Show());
			Play.Do(host, "tap SerialCodeScenarioWinManager.OnClickDecisionButton");
			Play.To(host, "GameToADV");
			Assert.True(host.RunUntil(() => host.Show().Contains("m_TextLabal: ")));
			Assert.True(User.bSerialCodeFlag);
			// The bonus scenario sets chapter 2, scene 1.
			Assert.Equal(new[] { 2, 1 }, new[] { User.iChapterId, User.iSceneId });
			Assert.Equal("[000000]You finished the special story.", User.strScenarioEndInfo);
			host.Shutdown();
		});
	}

	// A reading from the device; with the service off the last reading stays; a failed start clears it.
	[Fact]
	public void GpsReadsTheDeviceLocation()
	{
		GameHost host = Play.Home();
		try {
			// The device location is read from UNITY_LOCATION as "latitude,longitude"; null turns
			// the service off, and an unparseable value makes the start fail.
			Environment.SetEnvironmentVariable("UNITY_LOCATION", "35.5,139.25");
			Run(host, "tap GpsManager.GetGpsInfo");
			Assert.Equal(new[] { 35.5f, 139.25f }, new[] { Applications.Instance.GpsMgr.GetLocationInfo.latitude, Applications.Instance.GpsMgr.GetLocationInfo.longitude });
			Environment.SetEnvironmentVariable("UNITY_LOCATION", null);
			Run(host, "tap GpsManager.GetGpsInfo");
			Assert.Equal(35.5f, Applications.Instance.GpsMgr.GetLocationInfo.latitude);
			Environment.SetEnvironmentVariable("UNITY_LOCATION", "nowhere");
			Run(host, "tap GpsManager.GetGpsInfo");
			Assert.Equal(0f, Applications.Instance.GpsMgr.GetLocationInfo.latitude);
		}
		finally {
			// Reset in finally so that a failed assertion does not leave a location set for later
			// tests.
			Environment.SetEnvironmentVariable("UNITY_LOCATION", null);
		}
		host.Shutdown();
	}
}
