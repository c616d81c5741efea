// Saving and continuing: from scene 0 through the host, against the server stand-in.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class SaveTests
{
	static AppUserData User
	{
		get { return Applications.Instance.AppUserData; }
	}

	// The index of the scenario's first command of that type, or of its message with that text.
	static int Line(int chapter, int scene, string text)
	{
		string file = Path.Combine(AppContext.BaseDirectory, "../../../../data/res", "Chapter" + chapter.ToString("D3") + "_Scene" + scene.ToString("D3") + ".xml");
		using (FileStream stream = File.OpenRead(file)) {
			ADVGameEditorScript.SceneData data = (ADVGameEditorScript.SceneData)new System.Xml.Serialization.XmlSerializer(typeof(ADVGameEditorScript.SceneData)).Deserialize(stream);
			return data.CommandList.FindIndex(c => c.Type == text || c.Type == "メッセージ" && c.GetMessageText() == text);
		}
	}

	static int[] Ints(JsonNode node)
	{
		return node.AsArray().Select(n => (int)n).ToArray();
	}

	// A new player who entered the names: the prologue's first line on screen.
	static GameHost Player(string device)
	{
		GameHost host = Play.NewGame("Aki", device);
		ReadTo(host, "I am Aki Mori.");
		return host;
	}

	// Taps through the scenario until the message box shows the line.
	static void ReadTo(GameHost host, string line)
	{
		for (int i = 0; i < 40 && !host.Show().Contains("m_TextLabal: " + line); i++) {
			Play.Do(host, "tap AdvUiManager.OnClickScreenButton");
			host.Wait(1.5f);
		}
		Assert.Contains("m_TextLabal: " + line, host.Show());
	}

	// The prologue's first choice: the park (30 points) or the library.
	static void Choose(GameHost host, int choice)
	{
		ReadTo(host, "After school, where shall we go?");
		Play.Do(host, "tap AdvUiManager.OnClickScreenButton");
		host.Wait(4f);
		Play.Do(host, "tap AdvBranchManager.OnClickBranchButton " + choice);
		host.Wait(1f);
		Play.Do(host, "tap YesNoDialogSetWindow.OnClickYes");
		host.Wait(2f);
	}

	static void Run(GameHost host, params string[] commands)
	{
		foreach (string command in commands) {
			Play.Do(host, command);
			host.Wait(2f);
		}
	}

	static GameHost Relaunch(GameHost host, string device)
	{
		host.Shutdown();
		return Play.Boot("TopToHome", device);
	}

	static void ToStartSelect(GameHost host)
	{
		Play.Do(host, "tap TopToHomeScene.OnClickGameStartButton");
		Play.To(host, "SelectStart");
	}

	// An empty slot saves at once, a used one asks first; the save carries the place, the stills
	// opened since the last save, and leaves the picture of the screen.
	[Fact]
	public void SavingToASlotSendsThePlaceAndKeepsAPicture()
	{
		string device = Play.NewDevice();
		GameHost host = Player(device);
		Run(host, "tap AdvUiManager.OnClickMenuButton", "tap AdvMenuWinManager.OnClickSaveButton", "tap AdvSaveWinManager.OnClickSaveButton 0");
		Assert.Contains("m_uiLabelTitleInfo: Saved.", host.Show());
		Run(host, "tap OkDialogSetWindow.OnClickOk", "tap AdvMenuWinManager.OnClickCloseButton");
		Assert.True(File.Exists(Path.Combine(device, "SaveId01.png")));
		Assert.Equal(new[] { 1, 1, 1, Line(1, 1, "I am #<firstname> #<lastname>. Friends call me #<nickname>."), -1, 0, 1 }, Ints(Play.Account()["SaveState"][0]));

		ReadTo(host, "The three of us ran to school that day.");
		Assert.Contains(1, User.StillDict[0].Keys);
		Run(host, "tap AdvUiManager.OnClickMenuButton", "tap AdvMenuWinManager.OnClickSaveButton", "tap AdvSaveWinManager.OnClickSaveButton 0");
		Assert.DoesNotContain("m_uiLabelTitleInfo: Saved.", host.Show());
		Assert.Contains("m_uiLabelTitle: 1  \nThe bell", host.Show());
		Run(host, "tap AdvSaveCheckWinManager.OnClickNoButton");
		Assert.Equal(Line(1, 1, "I am #<firstname> #<lastname>. Friends call me #<nickname>."), (int)Play.Account()["SaveState"][0][3]);
		Run(host, "tap AdvSaveWinManager.OnClickSaveButton 0", "tap AdvSaveCheckWinManager.OnClickYesButton");
		Assert.Contains("m_uiLabelTitleInfo: Saved.", host.Show());
		Assert.Equal(new[] { 1, 1, 1, Line(1, 1, "The three of us ran to school that day."), -1, 0, 1 }, Ints(Play.Account()["SaveState"][0]));
		Assert.All(User.StillDict, stills => Assert.Empty(stills));
		host.Shutdown();
	}

	// A save that first fails to reach the server keeps the stills it carries for the retry after
	// the error's OK (here a still the server was not told of when it showed).
	[Fact]
	public void ASaveSentAgainStillCarriesItsStills()
	{
		GameHost host = Player(Play.NewDevice());
		ReadTo(host, "The bell! We will be late.");
		System.Net.IWebProxy server = WWW.Proxy;
		WWW.Proxy = new AdvTests.Unreachable(server, "save/set_still/");
		Play.Do(host, "tap AdvUiManager.OnClickScreenButton");
		Assert.True(host.RunUntil(() => host.Show().Contains("The picture could not be recorded. Try again?")));
		WWW.Proxy = new AdvTests.Unreachable(server, "save/set/");
		Run(host, "tap YesNoDialogSetWindow.OnClickNo");
		ReadTo(host, "The three of us ran to school that day.");
		Run(host, "tap AdvUiManager.OnClickMenuButton", "tap AdvMenuWinManager.OnClickSaveButton", "tap AdvSaveWinManager.OnClickSaveButton 0");
		Assert.True(host.RunUntil(() => host.Show().Contains("エラーコードは、-1です。")));
		WWW.Proxy = server;
		Run(host, "tap OkDialogSetWindow.OnClickOk");
		Assert.Contains("m_uiLabelTitleInfo: Saved.", host.Show());
		Assert.NotNull(Play.Account()["AlbumState"][0]["m_StillDict"]["1"]);
		host.Shutdown();
	}

	// A slot saved after the first choice resumes at its line with the scene as it was and the
	// points of that choice.
	[Fact]
	public void ContinuingFromASlotResumesTheSceneAsItWas()
	{
		string device = Play.NewDevice();
		GameHost host = Player(device);
		Choose(host, 0);
		ReadTo(host, "The park it is. I will race you!");
		Run(host, "tap AdvUiManager.OnClickMenuButton", "tap AdvMenuWinManager.OnClickSaveButton", "tap AdvSaveWinManager.OnClickSaveButton 2",
			"tap OkDialogSetWindow.OnClickOk");
		host = Relaunch(host, device);
		ToStartSelect(host);

		Run(host, "tap SelectStartScene.OnClickSaveDataSelectButton");
		Assert.Contains("LogTextLabel: The park it is. I will race you!", host.Show());
		Run(host, "tap SelectStartScene.OnClickSaveButton 1");
		Assert.Contains("m_uiLabelInfo: The bell", host.Show());
		Play.Do(host, "tap SelectStartScene.OnClickDialogYesButton");
		Play.To(host, "GameToADV");
		Assert.True(host.RunUntil(() => host.Show().Contains("m_TextLabal: The park it is. I will race you!")));
		Assert.Equal(30, User.iIntimacyAll);
		Assert.True(SoundManager.Instance.IsPlayingBGM());
		Assert.Equal("bgm_day", Bgm());
		Assert.Equal(new[] { "bg_street", "c0_body", "c1_body" }, Textures().Intersect(new[] { "bg_street", "c0_body", "c1_body" }));
		host.Shutdown();
	}

	// The clip of the BGM track that plays.
	static string Bgm()
	{
		System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
		SoundManager sound = SoundManager.Instance;
		SoundManager.BgmTrack[] tracks = (SoundManager.BgmTrack[])typeof(SoundManager).GetField("m_BgmTrack", flags).GetValue(sound);
		return tracks[(int)typeof(SoundManager).GetField("m_BgmActive", flags).GetValue(sound)].source.clip.name;
	}

	static string[] Textures()
	{
		return Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(Engine.ComponentsOf).OfType<UITexture>()
			.Where(t => t.mainTexture != null).Select(t => t.mainTexture.name).ToArray();
	}

	// The choice auto-saves on the device with its picture, and the row
	// brings the player back to the choice.
	[Fact]
	public void TheChoiceAutoSavesAndTheAutoRowReturnsToIt()
	{
		string device = Play.NewDevice();
		GameHost host = Player(device);
		ReadTo(host, "After school, where shall we go?");
		Assert.Equal(Line(1, 1, "オートセーブ"), PlayerPrefs.GetInt("ico", -1));
		Play.Do(host, "tap AdvUiManager.OnClickScreenButton");
		host.Wait(4f);
		Assert.Equal(Line(1, 1, "選択分岐"), PlayerPrefs.GetInt("ico", -1));
		Assert.True(File.Exists(Path.Combine(device, "SaveId_Auto.png")));
		host = Relaunch(host, device);
		ToStartSelect(host);

		Run(host, "tap SelectStartScene.OnClickSaveDataSelectButton", "tap SelectStartScene.OnClickSaveButton 0");
		Play.Do(host, "tap SelectStartScene.OnClickDialogYesButton");
		Play.To(host, "GameToADV");
		host.Wait(3f);
		Assert.Equal(-10, User.iSaveId);
		Assert.Contains("To the park", host.Show());
		Play.Do(host, "tap AdvBranchManager.OnClickBranchButton 1");
		host.Wait(1f);
		Play.Do(host, "tap YesNoDialogSetWindow.OnClickYes");
		host.Wait(2f);
		ReadTo(host, "The library it is. Quietly, please.");
		host.Shutdown();
	}

	// The special route of two heroines whose special endings are both cleared starts; one with
	// a single cleared heroine stays shut.
	[Fact]
	public void SpecialRouteOfTwoHeroinesWithTheirSpecialClearStarts()
	{
		string device = Play.NewDevice();
		GameHost host = Player(device);
		// Both heroines' special endings cleared: what the scenario's clear parameter sends.
		foreach (int chara in new[] { 0, 1 }) {
			User.iCharId = chara;
			User.iClearFlag = 4;
			Applications.Instance.AutoSaveCommand();
			Assert.True(host.RunUntil(() => Applications.Instance.bAutoSaveReceiver));
		}
		host = Relaunch(host, device);
		ToStartSelect(host);

		Play.Do(host, "tap SelectStartScene.OnClickSpButton");
		HaremWinManager harem = (HaremWinManager)GameHost.ActiveComponent("HaremWinManager");
		Assert.True(host.RunUntil(() => harem.bEnd));
		Assert.Contains("HaremTitleLabelOn: Mio and Rin", host.Show());
		Run(host, "tap SelectStartScene.OnClickHaremTutorialButton");
		Assert.Contains("Label: Clear the special ending of two characters to open their duo story.", host.Show());
		Run(host, "tap SelectStartScene.OnClickHaremCloseButton", "tap HaremWinManager.OnClickHaremButton 1");
		Assert.Equal("SelectStart", host.SceneName);
		Play.Do(host, "tap HaremWinManager.OnClickHaremButton 0");
		Play.To(host, "GameToADV");
		Assert.True(host.RunUntil(() => host.Show().Contains("m_TextLabal: I am Aki Mori.")));
		Assert.Equal(-1, User.iCharId);
		host.Shutdown();
	}

	// The event (made to start at the second scene) from home, up to Rin's first line on her way home.
	static void EventWithRin(GameHost host)
	{
		Play.Do(host, "tap FooterButtons.OnClickEvent");
		Play.To(host, "Event");
		Play.Do(host, "tap EventScrollWinManager.OnClickStartButton 0");
		Play.To(host, "GameToADV");
		ReadTo(host, "The sun is setting. Who will you walk home with?");
		Play.Do(host, "tap AdvUiManager.OnClickScreenButton");
		Play.To(host, "CharaSelect");
		Run(host, "tap CharaSelectScene.OnClickRightButton");
		Play.Do(host, "tap CharaSelectScene.OnClickDecisionButtn");
		Play.To(host, "GameToADV");
		ReadTo(host, "This road is quiet. I like it.");
	}

	static void WithEventAtSecondScene(Action<string> test)
	{
		Play.WithData(c => c.Replace("\"first_scene_id\": 1,", "\"first_scene_id\": 2,"), data => test(Path.Combine(data, "server", "content.json")));
	}

	// In an event the menu's save goes to event/set_save/ (a
	// continued event asks before it overwrites); the event continues from it; the ending's clear is
	// sent with save/set_auto/, and the event's end asks for the chosen heroine's clear text.
	[Fact]
	public void AnEventSavesContinuesAndEndsWithTheHeroinesClearText()
	{
		WithEventAtSecondScene(content => {
			GameHost host = Play.Home();
			EventWithRin(host);
			Run(host, "tap AdvUiManager.OnClickMenuButton", "tap AdvMenuWinManager.OnClickSaveButton");
			Assert.Contains("m_uiLabelTitleInfo: Saved.", host.Show());
			Assert.Equal(new[] { 2, 1, 3, Line(1, 3, "This road is quiet. I like it."), 0 }, Ints(Play.Account()["EventSaves"]["1"]));
			Run(host, "tap OkDialogSetWindow.OnClickOk", "tap AdvUiManager.OnClickMenuButton", "tap AdvMenuWinManager.OnClickTopButton",
				"tap YesNoDialogSetWindow.OnClickYes");
			Play.To(host, "TopToHome");

			Play.Do(host, "tap FooterButtons.OnClickEvent");
			Play.To(host, "Event");
			Run(host, "tap EventScrollWinManager.OnClickLoadButton 0", "tap YesNoDialogSetWindow.OnClickYes");
			Play.To(host, "GameToADV");
			Assert.True(host.RunUntil(() => host.Show().Contains("m_TextLabal: This road is quiet. I like it.")));
			Run(host, "tap AdvUiManager.OnClickMenuButton", "tap AdvMenuWinManager.OnClickSaveButton");
			Assert.Contains("m_uiLabelTitleInfo: Overwrite this save slot?", host.Show());
			Run(host, "tap YesNoDialogSetWindow.OnClickYes", "tap OkDialogSetWindow.OnClickOk");
			ReadTo(host, "Maybe we can walk here again.");
			Play.Do(host, "tap AdvUiManager.OnClickScreenButton");
			Assert.True(host.RunUntil(() => host.Show().Contains("m_uiLabelInfo: The event story is cleared.")));
			Play.Do(host, "tap AdvScenarioEndWinManager.OnClickTopButton");
			Play.To(host, "TopToHome");
			Assert.Equal(new[] { 2, 1, 3 }, Ints(Play.Account()["AutoSave"]).Take(3));
			Assert.Equal(1, (int)Play.Account()["AlbumState"][1]["m_Clear"]["1"]);
			Assert.Equal("[000000]That was fun.", User.strScenarioEndSerif);
			host.Shutdown();
		});
	}

	// The event's end when the server no longer knows the event: the error asks to try again (and
	// asks again while it fails); No goes home.
	[Fact]
	public void AnEventTheServerNoLongerKnowsEndsWithARetryDialog()
	{
		WithEventAtSecondScene(content => {
			GameHost host = Play.Home();
			EventWithRin(host);
			File.WriteAllText(content, File.ReadAllText(content).Replace("\"event_id\": 1,", "\"event_id\": 9,"));
			ReadTo(host, "Maybe we can walk here again.");
			Play.Do(host, "tap AdvUiManager.OnClickScreenButton");
			Assert.True(host.RunUntil(() => host.Show().Contains("The story could not be loaded. Try again?")));
			Run(host, "tap YesNoDialogSetWindow.OnClickYes");
			Assert.Contains("The story could not be loaded. Try again?", host.Show());
			Play.Do(host, "tap YesNoDialogSetWindow.OnClickNo");
			Play.To(host, "TopToHome");
			host.Shutdown();
		});
	}

	// The chapter start auto-saves (with its picture) in the story, not in an event.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TheChapterStartAutoSavesOnlyOutsideAnEvent(bool inEvent)
	{
		string device = Play.NewDevice();
		GameHost host;
		if (inEvent) {
			host = Play.Home(device);
			Play.Do(host, "tap FooterButtons.OnClickEvent");
			Play.To(host, "Event");
			Play.Do(host, "tap EventScrollWinManager.OnClickStartButton 0");
			Play.To(host, "GameToADV");
			ReadTo(host, "I am Ken Sato.");
		}
		else {
			host = Player(device);
		}
		Assert.Equal(inEvent ? -1 : Line(1, 1, "章開始"), PlayerPrefs.GetInt("ico", -1));
		Assert.Equal(!inEvent, File.Exists(Path.Combine(device, "SaveId_Auto.png")));
		host.Shutdown();
	}
}
