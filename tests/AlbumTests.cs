// Character profiles and album jobs: from scene 0 through the host, against the server stand-in.
using UnityEngine;
using Xunit;

public class AlbumTests
{
	static void Jump(GameHost host, string scene)
	{
		Play.Do(host, "tap FooterButtons." + (scene == "Album" ? "OnClickAlbum" : "OnClickChara"));
		Play.To(host, scene);
	}

	// Runs one of the game's receivers through ServerManager until the server answers 200.
	static void Send(GameHost host, BaseReceiver receiver)
	{
		Applications.Instance.StartCoroutine(ServerManager.Instance.SendAndReceive(receiver));
		Assert.True(host.RunUntil(() => receiver.iError == 200));
	}

	// The album's character page of Mio (0) on the given tab (0 stills, 1 dramas, 2 cast comment),
	// the tab's window hidden before it opens if asked.
	static void Tab(GameHost host, int tab, string hidden = null)
	{
		Jump(host, "Album");
		if (hidden != null) {
			GameHost.ActiveComponent(hidden).gameObject.SetActive(false);
		}
		Play.Do(host, "tap AlbumTopWinManager.OnClickCharaButton 0");
		host.Wait(3f);
		if (tab != 0) {
			Play.Do(host, "tap AlbumCharaSelectWinManager.OnClickSelectButton " + tab);
			host.Wait(3f);
		}
	}

	static T Field<T>(object target, string name)
	{
		for (System.Type t = target.GetType(); t != null; t = t.BaseType) {
			System.Reflection.FieldInfo f = t.GetField(name, System.Reflection.BindingFlags.Instance
				| System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
			if (f != null) {
				return (T)f.GetValue(target);
			}
		}
		throw new System.MissingFieldException(name);
	}

	// Sample voices given with their "voice/" folder (as the cast comments are) play under the name
	// they were loaded with.
	[Fact]
	public void ProfilesShowACharacterAndPlayHerSampleVoices()
	{
		GameHost host = Play.Home();
		string[] voices = TableData.CharaInfoTableDataManager.Instance.GetData(1).strSampleVoice;
		for (int i = 0; i < voices.Length; i++) {
			voices[i] = "voice/" + voices[i];
		}
		Jump(host, "CharaIntroduction");
		Play.Do(host, "tap CharaFooterButtonWinManager.OnClickCharaButton 1");
		host.Wait(3f);
		Assert.Contains("m_uiLabelName: Kudo Rin", host.Show());
		Assert.Contains("m_uiLabelStature: 162cm", host.Show());
		Play.Do(host, "tap CharaInfoWinManager.OnClickVoiceButton 2");
		host.Wait(0.1f);
		Assert.Equal("sv_c1_3", SoundManager.Instance.GetPlayingVoiceName());
		Play.Do(host, "tap CharaIntroductionScene.OnClickBackButton");
		host.Wait(0.1f);
		Assert.Null(SoundManager.Instance.GetPlayingVoiceName());
		host.Wait(3f);
		Play.Do(host, "tap CharaIntroductionScene.OnClickBackButton");
		Play.To(host, "TopToHome");
		host.Shutdown();
	}

	// Also when the picture is no picture (it stays empty).
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AnUnlockedStillOpensFullScreenAndATapClosesIt(bool damaged)
	{
		GameHost host = Play.Home();
		if (damaged) {
			AdvTests.Damage("still_c0_1");
		}
		Applications.Instance.StillCommand(0, 1);
		Assert.True(host.RunUntil(() => Applications.Instance.bIsEndStillReceiver));
		Jump(host, "Album");
		GameHost.ActiveComponent("AlbumStillWinManager").gameObject.SetActive(false);
		Play.Do(host, "tap AlbumTopWinManager.OnClickCharaButton 0");
		host.Wait(3f);
		AlbumStillShowWinManager show = (AlbumStillShowWinManager)GameHost.ActiveComponent("AlbumStillShowWinManager");
		UITexture texture = Field<UITexture>(show, "m_StillTexture");
		Play.Do(host, "tap AlbumStillWinManager.OnClickStillButton 1");
		host.Wait(3f);
		Assert.False(show.bOpen);
		Play.Do(host, "tap AlbumStillWinManager.OnClickStillButton 0");
		host.Wait(3f);
		Assert.True(show.bOpen);
		Assert.Equal(damaged ? null : "still_c0_1", texture.mainTexture?.name);
		Play.Do(host, "tap AlbumStillShowWinManager.OnClick");
		host.Wait(3f);
		Assert.False(show.bOpen);
		Assert.True(((AlbumCharaSelectWinManager)GameHost.ActiveComponent("AlbumCharaSelectWinManager")).bOpen);
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	// Mio's first drama is bought (free start), her second passed over: the first replays in the
	// ADV scene, the second leads to the voice part start select; the locked duo drama does nothing.
	// The list is filled also when its window was hidden until it opens.
	[Theory]
	[InlineData(0, "GameToADV")]
	[InlineData(1, "VoicePartStartSelect")]
	[InlineData(2, "Album")]
	public void ABoughtDramaReplaysAndAnUnboughtOneLeadsToTheVoicePart(int row, string scene)
	{
		GameHost host = Play.Home();
		Send(host, new AdvVoiceTicketCheckReceiver(0, 0, 1));
		Send(host, new AdvVoiceTicketCheckReceiver(0, 1, 0));
		Tab(host, 1, row == 2 ? "AlbumDramaWinManager" : null);
		Assert.Contains("Label: Mio voice drama 1", host.Show());
		Assert.Contains("Label: Mio voice drama 2", host.Show());
		Play.Do(host, "tap AlbumDramaWinManager.OnClickDramaButton " + row);
		host.Wait(3f);
		Assert.True(host.RunUntil(() => host.SceneName == scene, 10f));
		AppUserData user = Applications.Instance.AppUserData;
		if (row == 0) {
			Assert.Equal(SceneID.ALBUM, Applications.Instance.NextSceneId);
			Assert.Equal(new[] { 1, 1, 0 }, new[] { user.iChapterId, user.iSceneId, user.iCharId });
		}
		else if (row == 1) {
			Assert.Equal(2, user.iVoiceStartSelectId);
		}
		host.Shutdown();
	}

	// The ticket shop opened from the drama tab comes back to the drama tab.
	[Fact]
	public void TheTicketShopFromTheDramaTabComesBackToIt()
	{
		GameHost host = Play.Home();
		Tab(host, 1);
		Play.Do(host, "tap AlbumDramaWinManager.OnClickTicketsButton");
		Play.To(host, "TicketsBuy");
		Play.Do(host, "tap TicketBuyScene.OnClickBackButton");
		Play.To(host, "Album");
		Assert.True(((AlbumDramaWinManager)GameHost.ActiveComponent("AlbumDramaWinManager")).bOpen);
		Assert.False(((AlbumTopWinManager)GameHost.ActiveComponent("AlbumTopWinManager")).bOpen);
		Assert.Equal(SceneID.NONE, Applications.Instance.NextSceneId);
		host.Shutdown();
	}

	// The cast comment plays once every drama of the character is bought; until then its button is
	// off. The window is filled also when it was hidden until it opens.
	[Theory]
	[InlineData(true, true)]
	[InlineData(false, false)]
	public void TheCastCommentPlaysOnceEveryDramaIsBought(bool allBought, bool hidden)
	{
		GameHost host = Play.Home();
		Send(host, new AdvVoiceTicketCheckReceiver(new[] { 0, 0 }, new[] { 0, allBought ? 1 : 0 }, 1));
		Tab(host, 2, hidden ? "AlbumPrivilegeWinManager" : null);
		Assert.Contains("m_uiLabelInfo: Thank you for listening to Mio.", host.Show());
		AlbumPrivilegeWinManager privilege = (AlbumPrivilegeWinManager)GameHost.ActiveComponent("AlbumPrivilegeWinManager");
		Assert.Equal(allBought, Field<BoxCollider>(privilege, "m_CommentBoxCollider").enabled);
		if (allBought) {
			Play.Do(host, "tap AlbumPrivilegeWinManager.OnClickCommentButton");
			host.Wait(0.1f);
			Assert.Equal("cv_c0", SoundManager.Instance.GetPlayingVoiceName());
		}
		host.Shutdown();
	}

	// A movie the ADV scene reported plays from the special page, whose button is off while there is
	// nothing in it.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TheSpecialPagePlaysAReportedMovie(bool reported)
	{
		GameHost host = Play.Home();
		if (reported) {
			Applications.Instance.MovieCommand(1);
			Assert.True(host.RunUntil(() => Applications.Instance.bIsEndMovieReceiver));
		}
		Jump(host, "Album");
		AlbumTopWinManager top = (AlbumTopWinManager)GameHost.ActiveComponent("AlbumTopWinManager");
		Assert.Equal(reported, Field<GameObject>(top, "m_SpButtonObj").GetComponent<BoxCollider>().enabled);
		if (!reported) {
			host.Shutdown();
			return;
		}
		Play.Do(host, "tap AlbumTopWinManager.OnClickSpButton");
		host.Wait(3f);
		System.IO.StringWriter output = new System.IO.StringWriter();
		System.IO.TextWriter console = System.Console.Out;
		System.Console.SetOut(output);
		try {
			Play.Do(host, "tap AlbumSpWinManager.OnClickOpeningButton");
			host.Wait(2f);
		}
		finally {
			System.Console.SetOut(console);
		}
		Assert.Contains("PlayFullScreenMovie file://" + Application.persistentDataPath + "/movie001.mp4", output.ToString());
		Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	// A scenario serial code entered once stays in the special page and starts its story from there;
	// the story ends with its popup, whose Album button goes back with no album replay left pending.
	[Fact]
	public void TheSpecialPageStartsAClaimedBonusScenario()
	{
		GameHost host = Play.Home();
		Send(host, new SerialCodeSendingReceiver("STORY-2024", 2));
		Jump(host, "Album");
		Play.Do(host, "tap AlbumTopWinManager.OnClickSpButton");
		host.Wait(3f);
		Assert.Contains("InfoLabel: [000000]Enter a code to open a special story.", host.Show());
		Play.Do(host, "tap AlbumSpWinManager.OnClickSerialButton 0");
		Assert.True(host.RunUntil(() => host.SceneName == "GameToADV", 10f));
		AppUserData user = Applications.Instance.AppUserData;
		Assert.True(user.bSerialCodeFlag);
		Assert.Equal("[000000]You finished the special story.", user.strScenarioEndInfo);
		Assert.Equal(SceneID.ALBUM, Applications.Instance.NextSceneId);
		Assert.True(host.RunUntil(() => host.Show().Contains("m_TextLabal: Look at this picture.")));
		Play.TapUntil(host, "m_uiLabelInfo: [000000]You finished the special story.");
		Play.Do(host, "tap AdvScenarioEndWinManager.OnClickAlbumButton");
		Play.To(host, "Album");
		Assert.Equal(SceneID.NONE, Applications.Instance.NextSceneId);
		host.Shutdown();
	}

	// The clear an ending reports (auto-save with its clear id) lights that ending's mark.
	[Fact]
	public void TheClearStatusShowsTheReportedEnding()
	{
		GameHost host = Play.Home();
		Applications.Instance.AppUserData.iCharId = 1;
		Applications.Instance.AppUserData.iClearFlag = (int)CHAR_CLEAR_TYPE.TRUE;
		Applications.Instance.AutoSaveCommand();
		Assert.True(host.RunUntil(() => Applications.Instance.bAutoSaveReceiver));
		Jump(host, "Album");
		Play.Do(host, "tap AlbumTopWinManager.OnClickClearButton");
		host.Wait(3f);
		AlbumClearStatusWinManager clear = (AlbumClearStatusWinManager)GameHost.ActiveComponent("AlbumClearStatusWinManager");
		GameObject[] marks = Field<GameObject[]>(clear, "m_ClearStatusObj");
		Assert.Equal("happy_on", marks[1].transform.FindChild("HappyEnd").GetComponent<UISprite>().spriteName);
		Assert.Equal("normal_off", marks[1].transform.FindChild("NormalEnd").GetComponent<UISprite>().spriteName);
		Assert.Equal("happy_off", marks[0].transform.FindChild("HappyEnd").GetComponent<UISprite>().spriteName);
		Play.Do(host, "tap AlbumClearStatusWinManager.OnClickBackButton");
		host.Wait(3f);
		Assert.True(((AlbumTopWinManager)GameHost.ActiveComponent("AlbumTopWinManager")).bOpen);
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}
}
