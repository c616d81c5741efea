// The scenario jobs: the scenario data (Chapter001_Scene001-003) played through the
// host from scene 0, against the server stand-in.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class AdvTests
{
	const string Tap = "tap AdvUiManager.OnClickScreenButton";

	// A new game as the start select screen starts one: the first scenario from its first command.
	static GameHost NewGame(GameHost host = null)
	{
		host = host ?? Play.Home();
		Applications.Instance.ADVStartInit();
		Applications.Instance.AppUserData.bPrologueFlag = true;
		Applications.Instance.SendMessage("SceneJump", SceneID.GAME_TO_ADV);
		Play.To(host, "GameToADV");
		return host;
	}

	// At a label of chapter 1, as a jump from another scene leaves the player (with that character
	// and closeness, and that asset damaged in the download cache).
	static GameHost At(int scene, string label, int chara = -1, int closeness = 0, SceneID from = SceneID.NONE, string damaged = null)
	{
		GameHost host = Play.Home();
		if (damaged != null) {
			Damage(damaged);
		}
		Applications.Instance.ADVStartInit();
		Applications.Instance.NextSceneId = from;
		AppUserData user = Applications.Instance.AppUserData;
		(user.iCharId, user.iIntimacyAll, user.iVoiceDramaId, user.eVoiceStartSelect) = (chara, closeness, 1, AppUserData.eSelect.YES);
		(user.ScriptInfoSelect[0].iChapterId, user.ScriptInfoSelect[0].iSceneId, user.ScriptInfoSelect[0].strLabelId) = (1, scene, label);
		Applications.Instance.SendMessage("SceneJump", SceneID.GAME_TO_ADV);
		Play.To(host, "GameToADV");
		return host;
	}

	// Taps the screen (a tap shows the whole line, the next one goes on) until the screen shows the
	// text (the scene's name in brackets once it is another scene); gives the screens seen.
	static string TapUntil(GameHost host, string text)
	{
		string start = host.SceneName;
		string seen = "";
		for (int i = 0; i < 40; i++) {
			seen += host.Show() + "\n";
			if (host.Show().Contains(text)) {
				return seen;
			}
			if (host.SceneName == start) {
				host.Exec(Tap);
			}
			host.Wait(1f);
		}
		Assert.Fail("no \"" + text + "\" in\n" + host.Show() + "\n" + string.Join("\n", Engine.Errors));
		return seen;
	}

	static void Menu(GameHost host, string button)
	{
		Play.Do(host, "tap AdvUiManager.OnClickMenuButton");
		host.Wait(1f);
		Play.Do(host, "tap AdvMenuWinManager." + button);
		host.Wait(1f);
	}

	// The text of the label of that name on the screen.
	static string Label(GameHost host, string name)
	{
		string line = host.Show().Split('\n').FirstOrDefault(l => l.StartsWith(name + ": "));
		return line == null ? null : line.Substring(name.Length + 2);
	}

	// The prologue from the title card: name tags, name box, ruby, characters, voice, SE, effects,
	// a still and a movie recorded on the server, a looping BGM, a jump over a line, a choice, a voice
	// drama and back, the jump to the next scene and its character select.
	[Fact]
	public void NewGamePlaysThePrologueThroughEveryKindOfCommand()
	{
		GameHost host = Play.Home();
		Applications.Instance.ADVStartInit();
		Applications.Instance.AppUserData.bPrologueFlag = true;
		Applications.Instance.SendMessage("SceneJump", SceneID.GAME_TO_ADV);
		Assert.True(host.RunUntil(() => host.Show().Contains("m_uiTitle: Prologue")));
		Assert.Contains("m_uiNumber: 第1章", host.Show());
		string seen = "";
		Action<string> until = text => seen += TapUntil(host, text);

		until("m_TextLabal: I am Ken Sato. Friends call me Ken.");
		Assert.Contains("m_NameLabel: Sato Ken", host.Show());
		host.Wait(2f);
		Assert.True(SoundManager.Instance.IsPlayingBGM());
		until("m_TextLabal: Good morning, Ken! Can you read this kanji?");
		Assert.Contains("m_NameLabel: Asano Mio", host.Show());
		Assert.EndsWith("[ffffffff][sup]KAN-JI[/sup]", Label(host, "m_TextRubyLabal"));
		until("m_TextLabal: The bell! We will be late.");
		Assert.Contains("m_NameLabel: Kudo Rin", host.Show());
		until("m_TextLabal: The three of us ran to school that day.");
		Assert.DoesNotContain("m_NameLabel", host.Show());
		Assert.Equal(1, (int)Play.Account()["AlbumState"][0]["m_StillDict"]["1"]);
		until("m_TextLabal: After school, where shall we go?");
		Assert.Contains(1, Play.Account()["Movies"].AsArray().Select(m => (int)m));
		until("Label: To the park");
		Play.Do(host, "tap AdvBranchManager.OnClickBranchButton 0");
		host.Wait(1f);
		Play.Do(host, "tap YesNoDialogSetWindow.OnClickYes");
		until("m_TextLabal: The park it is. I will race you!");
		Assert.DoesNotContain("jumped over", seen);
		Assert.DoesNotContain("The library it is", seen);

		host.Exec(Tap);
		Play.To(host, "GameToVoiceDrama");
		Play.Do(host, "tap GameToVoiceDramaScene.OnClickNextButton");
		Play.To(host, "GameToADV");
		until("m_TextLabal: The sun is setting. Who will you walk home with?");
		host.Exec(Tap);
		Play.To(host, "CharaSelect");
		Assert.Equal(new[] { "GameToADV", "GameToVoiceDrama", "GameToADV", "GameToADV", "CharaSelect" }, GameHost.Visited.SkipWhile(s => s != "GameToADV"));
		host.Shutdown();
	}

	// A still or movie that cannot be recorded (the server out of reach) asks to try again: Yes
	// records it once the server answers, No goes on without it.
	[Theory]
	[InlineData("save/set_still/", "The bell! We will be late.", "The picture could not be recorded. Try again?", true)]
	[InlineData("save/set_still/", "The bell! We will be late.", "The picture could not be recorded. Try again?", false)]
	[InlineData("save/set_movie/", "The three of us ran to school that day.", "The movie could not be recorded. Try again?", true)]
	[InlineData("save/set_movie/", "The three of us ran to school that day.", "The movie could not be recorded. Try again?", false)]
	public void AStillOrMovieThatCannotBeRecordedAsksToTryAgain(string path, string before, string dialog, bool retry)
	{
		GameHost host = NewGame();
		TapUntil(host, "m_TextLabal: " + before);
		IWebProxy server = WWW.Proxy;
		WWW.Proxy = new Unreachable(server, path);
		host.Exec(Tap);
		Assert.True(host.RunUntil(() => host.Show().Contains("m_uiLabelTitleInfo: " + dialog)));
		WWW.Proxy = server;
		Play.Do(host, retry ? "tap YesNoDialogSetWindow.OnClickYes" : "tap YesNoDialogSetWindow.OnClickNo");
		TapUntil(host, "m_TextLabal: After school, where shall we go?");
		JsonNode account = Play.Account();
		Assert.Equal(retry, path.Contains("still") ? account["AlbumState"][0]["m_StillDict"]["1"] != null : account["Movies"].AsArray().Count == 1);
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	// A picture whose asset in the download cache is no picture (here a sound) stays empty, and the
	// scenario goes on past it.
	[Theory]
	[InlineData("still_c0_1")]
	[InlineData("c0_body")]
	public void APictureThatFailsToLoadLeavesTheScenarioGoing(string asset)
	{
		GameHost host = Play.Home();
		Damage(asset);
		NewGame(host);
		TapUntil(host, "m_TextLabal: The three of us ran to school that day.");
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	// Puts a sound in the download cache in place of the asset (version 1).
	internal static void Damage(string asset)
	{
		string path = new Uri(AssetBundleManager.GetUrlOfAssetBundle(asset)).AbsolutePath;
		string key = Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(path)));
		string cached = Path.Combine(Application.persistentDataPath, "Caching", key, "1");
		Directory.CreateDirectory(Path.GetDirectoryName(cached));
		File.Copy(Path.Combine(AppContext.BaseDirectory, "../../../../data/res/volume.wav"), cached, true);
	}

	// The server out of reach for one API path.
	internal class Unreachable : IWebProxy
	{
		readonly IWebProxy m_Server;
		readonly string m_Path;

		public Unreachable(IWebProxy server, string path)
		{
			m_Server = server;
			m_Path = path;
		}

		public ICredentials Credentials { get; set; }

		public Uri GetProxy(Uri destination)
		{
			return destination.AbsolutePath.EndsWith(m_Path) ? new Uri("http://127.0.0.1:9") : m_Server.GetProxy(destination);
		}

		public bool IsBypassed(Uri host)
		{
			return false;
		}
	}

	// The choice auto-saves at itself, then the picked one (confirmed in its dialog) runs its
	// branch and adds its points.
	[Theory]
	[InlineData(0, "The park it is. I will race you!", 30)]
	[InlineData(1, "The library it is. Quietly, please.", 0)]
	public void AChoiceRunsItsBranchAndAddsItsPoints(int choice, string line, int points)
	{
		GameHost host = NewGame();
		TapUntil(host, "Label: To the library");
		// The first choice is command 26 of chapter 1 scene 1.
		Assert.Equal(new[] { 1, 1, 26 }, new[] { PlayerPrefs.GetInt("ich", 0), PlayerPrefs.GetInt("isc", 0), PlayerPrefs.GetInt("ico", 0) });
		Play.Do(host, "tap AdvBranchManager.OnClickBranchButton " + (1 - choice));
		host.Wait(1f);
		Assert.Contains("m_uiLabelTitleInfo: Choose this answer?", host.Show());
		Play.Do(host, "tap YesNoDialogSetWindow.OnClickNo");
		host.Wait(1f);
		Play.Do(host, "tap AdvBranchManager.OnClickBranchButton " + choice);
		host.Wait(1f);
		Play.Do(host, "tap YesNoDialogSetWindow.OnClickYes");
		TapUntil(host, "m_TextLabal: " + line);
		Assert.Equal(points, Applications.Instance.AppUserData.iIntimacyAll);
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	// The character select offers the characters of the command group; the one picked (here the
	// second) gets her route, the prologue ends, the closeness grows by her points; her route's end
	// records her clear (also when its auto-save first fails to reach the server and is sent again
	// after the error's OK) and shows its popup, whose Top button goes home.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ThePickedCharactersRoutePlaysToItsEnd(bool offlineAtTheClear)
	{
		GameHost host = At(2, "start");
		TapUntil(host, "The sun is setting.");
		host.Exec(Tap);
		Play.To(host, "CharaSelect");
		Assert.Contains("m_uiLabelTextName: Asano Mio", host.Show());
		Play.Do(host, "tap CharaSelectScene.OnClickRightButton");
		host.Wait(2f);
		Assert.Contains("m_uiLabelTextName: Kudo Rin", host.Show());
		Assert.Contains("m_uiLabelDetailInfo: Knows a quiet road.", host.Show());
		Play.Do(host, "tap CharaSelectScene.OnClickDecisionButtn");
		Play.To(host, "GameToADV");
		TapUntil(host, "m_TextLabal: This road is quiet. I like it.");
		AppUserData user = Applications.Instance.AppUserData;
		Assert.Equal((1, 1, 3, false, 10), (user.iCharId, user.iChapterId, user.iSceneId, user.bPrologueFlag, user.iIntimacyAll));
		if (offlineAtTheClear) {
			TapUntil(host, "m_TextLabal: Maybe we can walk here again.");
			IWebProxy server = WWW.Proxy;
			WWW.Proxy = new Unreachable(server, "save/set_auto/");
			host.Exec(Tap);
			Assert.True(host.RunUntil(() => host.Show().Contains("エラーコードは、-1です。")));
			WWW.Proxy = server;
			Play.Do(host, "tap OkDialogSetWindow.OnClickOk");
		}
		TapUntil(host, "m_uiLabelInfo: Rin's story is over. Her voice part is next.");
		Assert.Contains("m_uiLabelSerif0: See you again. (Rin)", host.Show());
		Assert.Equal(1, (int)Play.Account()["AlbumState"][1]["m_Clear"]["1"]);
		Play.Do(host, "tap AdvScenarioEndWinManager.OnClickTopButton");
		Play.To(host, "TopToHome");
		host.Shutdown();
	}

	// The closeness condition of Mio's route: a line for a closeness of 40 and more, none below.
	[Theory]
	[InlineData(40, true)]
	[InlineData(39, false)]
	public void ACloseEnoughCharacterSaysMore(int closeness, bool said)
	{
		GameHost host = At(3, "mio", 0, closeness);
		Assert.Equal(said, TapUntil(host, "[VoicePartStartSelect]").Contains("We are good friends already, Ken."));
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	// The backlog lists the messages so far with their speakers, and only the last 50.
	[Fact]
	public void TheBacklogListsTheLastFiftyMessages()
	{
		GameHost host = NewGame();
		TapUntil(host, "m_TextLabal: The bell! We will be late.");
		Menu(host, "OnClickBackLogButton");
		Assert.Contains("logObject0: Sato Ken\nI am Ken Sato. Friends call me Ken.\n", host.Show());
		Assert.Contains("logObject1: Asano Mio\nGood morning, Ken! Can you read this kanji?\n", host.Show());
		Assert.Contains("logObject2: Kudo Rin\nThe bell! We will be late.", host.Show());
		Play.Do(host, "tap AdvBackLogWinManager.OnClickCloseButton");
		host.Wait(1f);
		for (int i = 0; i < 50; i++) {
			Applications.Instance.AddMessageLog("Line " + i);
		}
		Play.Do(host, "tap AdvMenuWinManager.OnClickBackLogButton");
		host.Wait(1f);
		Assert.Contains("logObject0: Line 0\n", host.Show());
		Assert.Contains("logObject49: Line 49", host.Show());
		Assert.DoesNotContain("logObject50", host.Show());
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	// Skip (confirmed) runs the text by itself; the menu pauses it and its close resumes it; a
	// tap stops it, and so does a command that needs the player (the movie); a choice greys it out.
	[Fact]
	public void SkipRunsTheTextUntilATapOrTheMovie()
	{
		GameHost host = NewGame();
		TapUntil(host, "m_TextLabal: I am Ken Sato.");
		Menu(host, "OnClickSkipButton");
		Assert.Contains("m_uiLabelTitleInfo: Skip the text?", host.Show());
		Play.Do(host, "tap YesNoDialogSetWindow.OnClickYes");
		host.Wait(0.5f);
		Assert.Equal(20f, Time.timeScale);
		Play.Do(host, "tap AdvUiManager.OnClickMenuButton");
		Assert.Equal(1f, Time.timeScale);
		Play.Do(host, "tap AdvMenuWinManager.OnClickCloseButton");
		Assert.Equal(20f, Time.timeScale);
		host.Exec(Tap);
		Assert.Equal(1f, Time.timeScale);
		Menu(host, "OnClickSkipButton");
		Play.Do(host, "tap YesNoDialogSetWindow.OnClickYes");
		Assert.True(host.RunUntil(() => host.Show().Contains("The three of us ran to school that day."), 10f));
		Assert.True(host.RunUntil(() => Time.timeScale == 1f, 10f));
		Assert.True(host.RunUntil(() => host.Show().Contains("After school, where shall we go?")));
		host.Wait(2f);
		Assert.DoesNotContain("Label: To the park", host.Show());
		TapUntil(host, "Label: To the park");
		Play.Do(host, "tap AdvUiManager.OnClickMenuButton");
		host.Wait(1f);
		Assert.False(GameHost.ActiveComponent("AdvMenuWinManager").transform.FindChild("MenuWindowInOut/SkipButton").GetComponent<BoxCollider>().enabled);
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	// The speed picked in the ADV settings types the next line (its first character at once) at
	// half, normal or double speed (40 characters a second), or whole at once; it is saved.
	[Theory]
	[InlineData(0, 11)]
	[InlineData(1, 21)]
	[InlineData(2, 41)]
	[InlineData(3, 43)]
	public void TheTextSpeedSettingTypesTheNextLine(int speed, int shownInHalfASecond)
	{
		GameHost host = NewGame();
		TapUntil(host, "m_TextLabal: I am Ken Sato.");
		Menu(host, "OnClickSettingButton");
		Play.Do(host, "tap SettingWinManager.OnClickSpeedButton " + speed);
		Play.Do(host, "tap SettingWinManager.OnClickOkButton");
		host.Wait(1f);
		Play.Do(host, "tap AdvMenuWinManager.OnClickCloseButton");
		host.Wait(1f);
		Assert.Equal(speed, PlayerPrefs.GetInt("TextSpeed", -1));
		host.Exec(Tap);
		Assert.True(host.RunUntil(() => Label(host, "m_TextLabal").StartsWith("G")));
		host.Wait(0.5f);
		Assert.InRange(Label(host, "m_TextLabal").Length, shownInHalfASecond - 1, shownInHalfASecond + 1);
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	// Return to top asks first (No stays); Yes stops the music and goes home. A second new game
	// in the session plays the bell again and goes past it.
	[Fact]
	public void ReturnToTopAsksThenStopsTheMusicAndGoesHome()
	{
		GameHost host = NewGame();
		TapUntil(host, "m_TextLabal: The bell! We will be late.");
		Menu(host, "OnClickTopButton");
		Assert.Contains("m_uiLabelTitleInfo: Return to the home screen?", host.Show());
		Play.Do(host, "tap YesNoDialogSetWindow.OnClickNo");
		host.Wait(2f);
		Assert.Equal("GameToADV", host.SceneName);
		Menu(host, "OnClickTopButton");
		Play.Do(host, "tap YesNoDialogSetWindow.OnClickYes");
		host.Wait(0.5f);
		Assert.False(SoundManager.Instance.IsPlayingBGM());
		Play.To(host, "TopToHome");
		NewGame(host);
		TapUntil(host, "m_TextLabal: The three of us ran to school that day.");
		host.Shutdown();
	}

	// The closeness window shows the character's line for the highest step reached (0, 40, 80
	// of 100); without a character (the prologue) its button is off.
	[Theory]
	[InlineData(0, 39, "Mio: We have only just met.")]
	[InlineData(0, 40, "Mio: I am glad you are here.")]
	[InlineData(0, 95, "Mio: I want to be with you more.")]
	[InlineData(-1, 0, null)]
	public void TheClosenessWindowShowsTheStepReached(int chara, int closeness, string line)
	{
		GameHost host = chara < 0 ? NewGame() : At(3, "mio", chara, closeness);
		TapUntil(host, chara < 0 ? "m_TextLabal: I am Ken Sato." : "m_TextLabal: You came with me!");
		Menu(host, "OnClickClosenessButton");
		Assert.Equal(chara >= 0, GameHost.ActiveComponent("AdvMenuWinManager").transform.FindChild("MenuWindowInOut/FriendlyButton").GetComponent<BoxCollider>().enabled);
		if (line != null) {
			Assert.Contains("m_uiLabelInfo: " + line, host.Show());
			Assert.Contains("m_uiLabelName: Asano Mio", host.Show());
			Assert.Equal(closeness / 100f, ((UISlider)GameHost.ActiveComponent("UISlider")).value, 3);
		}
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	// The voice part gate sends the player to the voice part screen; starting the (free) part
	// comes back to its voiced lines in voice mode, "don't show" to the unvoiced ones.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TheVoicePartGateComesBackWithOrWithoutTheVoice(bool start)
	{
		GameHost host = At(3, "mio", 0, 40);
		TapUntil(host, "[VoicePartStartSelect]");
		Play.To(host, "VoicePartStartSelect");
		Assert.Equal(1, Applications.Instance.AppUserData.iVoiceStartSelectId);
		Play.Do(host, start ? "tap VoicePartStartSelectScene.OnClickStartButton" : "tap VoicePartStartSelectScene.OnClickDoNotAskButton");
		Play.To(host, "GameToADV");
		AppUserData user = Applications.Instance.AppUserData;
		Assert.Equal(start, user.bVoiceScenarioFlag);
		if (start) {
			TapUntil(host, "m_TextLabal: Can you hear my voice? This part is voiced.");
			Assert.Contains("m_NameLabel: [000000]Asano Mio", host.Show());
			UISprite mark = (UISprite)GameHost.ActiveComponent("AdvUiManager").transform.FindChild("m_uiSpriteVoice0").GetComponent<UISprite>();
			Assert.Equal("voice_icon_c0_0", mark.spriteName);
		}
		else {
			TapUntil(host, "m_TextLabal: Let us talk quietly, then.");
			Assert.Contains("m_NameLabel: Asano Mio", host.Show());
		}
		TapUntil(host, "m_TextLabal: Thank you for today. See you tomorrow!");
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	// The voice drama plays its voice with its picture and background; pressing the timeline
	// pauses it; Next goes back to the scenario after the drama, or to the album it came from (with
	// the album's character). A picture that is no picture stays empty.
	[Theory]
	[InlineData(SceneID.NONE, -1, "GameToADV", false)]
	[InlineData(SceneID.ALBUM, 0, "Album", true)]
	public void AVoiceDramaPlaysAndGoesBackWhereItCameFrom(SceneID from, int chara, string back, bool damaged)
	{
		GameHost host = At(1, "join", chara, 0, from, damaged ? "face_c0" : null);
		Assert.True(host.RunUntil(() => host.SceneName == "GameToVoiceDrama"));
		Assert.True(host.RunUntil(() => SoundManager.Instance.IsPlayVoice()));
		Assert.Equal("drama001", SoundManager.Instance.GetPlayingVoiceName());
		Assert.Contains("DramaTitleLabel: A short drama", host.Show());
		Assert.Contains("DramaNameLabel: Asano Mio", host.Show());
		Component scene = GameHost.ActiveComponent("GameToVoiceDramaScene");
		Assert.Equal(damaged, scene.transform.FindChild("m_WinInOut/DramaChara").GetComponent<UITexture>().mainTexture == null);
		Play.Do(host, "tap TimeLineBarPress.OnPress true");
		Assert.False(SoundManager.Instance.IsPlayVoice());
		Play.Do(host, "tap TimeLineBarPress.OnPress false");
		Assert.True(SoundManager.Instance.IsPlayVoice());
		Play.Do(host, "tap GameToVoiceDramaScene.OnClickNextButton");
		Play.To(host, back);
		Assert.Equal(-1, Applications.Instance.AppUserData.iVoiceDramaId);
		if (back == "GameToADV") {
			TapUntil(host, "m_TextLabal: The sun is setting.");
		}
		host.Shutdown();
	}
}
