// The rules the scenario jobs rest on, where AdvTests and SaveTests leave them open: name tags and
// ruby of a message, the choice grouping, a jump back to an earlier label, the conditional branch
// on a parameter, the restore scan of a saved command. The cases are in Chapter002_Scene001.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class AdvRuleTests
{
	// A player named Mori Aki ("Bun" for friends) back at home after the prologue's first line.
	static GameHost Player()
	{
		GameHost host = Play.NewGame("Bun");
		Play.TapUntil(host, "m_TextLabal: I am Aki Mori.");
		Run(host, "tap AdvUiManager.OnClickMenuButton", "tap AdvMenuWinManager.OnClickTopButton", "tap YesNoDialogSetWindow.OnClickYes");
		Play.To(host, "TopToHome");
		return host;
	}

	// On Mio's route at a label of chapter 2 scene 1, as a label jump from another scene leaves it.
	static GameHost At(string label, int chara = 0)
	{
		GameHost host = Player();
		Applications.Instance.ADVStartInit();
		AppUserData user = Applications.Instance.AppUserData;
		(user.iCharId, user.iVoiceDramaId, user.eVoiceStartSelect) = (chara, 1, AppUserData.eSelect.YES);
		(user.ScriptInfoSelect[0].iChapterId, user.ScriptInfoSelect[0].iSceneId, user.ScriptInfoSelect[0].strLabelId) = (2, 1, label);
		Applications.Instance.SendMessage("SceneJump", SceneID.GAME_TO_ADV);
		Play.To(host, "GameToADV");
		return host;
	}

	static void Run(GameHost host, params string[] commands)
	{
		foreach (string command in commands) {
			Play.Do(host, command);
			host.Wait(2f);
		}
	}

	static string Label(GameHost host, string name)
	{
		string line = host.Show().Split('\n').FirstOrDefault(l => l.StartsWith(name + ": "));
		return line == null ? null : line.Substring(name.Length + 2);
	}

	// Every tag form takes the player's typed names; each ruby sits over the characters before it.
	[Fact]
	public void NameTagsAndRubyOfAMessage()
	{
		GameHost host = At("tags");
		Play.TapUntil(host, "m_TextLabal: I am Mori Aki, or Mori Aki: MoriAki and MoriAki. Call me Bun or Bun.");
		Assert.Contains("m_NameLabel: Mori Aki", host.Show());
		Play.TapUntil(host, "m_TextLabal: Kanji and kana, Bun.");
		host.Wait(1f);
		Assert.Equal("[00000000][ffffffff][sup]KAN-JI[/sup][00000000] and [ffffffff][sup]KA-NA[/sup]", Label(host, "m_TextRubyLabal"));
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	// The choices in a row make one menu without the disabled one; the second shown is the third
	// command, whose points count and whose target is in another scene.
	[Fact]
	public void AChoiceGroupLeavesOutItsDisabledChoice()
	{
		GameHost host = At("choice");
		Play.TapUntil(host, "Label: Choice C");
		Assert.Contains("Label: Choice A", host.Show());
		Assert.DoesNotContain("Choice B", host.Show());
		Play.Do(host, "tap AdvBranchManager.OnClickBranchButton 1");
		host.Wait(1f);
		Play.Do(host, "tap YesNoDialogSetWindow.OnClickYes");
		Play.To(host, "GameToADV");
		Play.TapUntil(host, "m_TextLabal: The sun is setting. Who will you walk home with?");
		Assert.Equal(20, Applications.Instance.AppUserData.iIntimacyAll);
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	// A jump back to an earlier label of the scene runs the part again; its parameter counts the
	// rounds also before a character is picked.
	[Theory]
	[InlineData(0)]
	[InlineData(-1)]
	public void AJumpBackRunsThePartAgain(int chara)
	{
		GameHost host = At("lap", chara);
		Play.TapUntil(host, "m_TextLabal: Two rounds done.");
		List<string> log = Applications.Instance.messageLog;
		Assert.Equal(new[] { "Asano Mio\nRound we go.", "Asano Mio\nRound we go.", "Asano Mio\nTwo rounds done." }, log.Skip(log.Count - 3));
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	// A parameter of 2 against 以上 (at least), 以下 (at most) and any other sign (less than); a
	// target in another scene is jumped to through the scene.
	[Theory]
	[InlineData("ge2", "The condition holds.")]
	[InlineData("ge3", "The condition fails.")]
	[InlineData("le2", "The condition holds.")]
	[InlineData("le1", "The condition fails.")]
	[InlineData("lt3", "The condition holds.")]
	[InlineData("lt2", "The condition fails.")]
	[InlineData("far", "The sun is setting. Who will you walk home with?")]
	public void TheConditionalBranchOnAParameter(string label, string line)
	{
		GameHost host = At(label);
		Play.TapUntil(host, "m_TextLabal: " + line);
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	// A save resumes with what the commands before it left: the last background, the character
	// still there but not the one that faded out, no still picture, no music after its fade-out.
	[Fact]
	public void AResumedSaveRebuildsTheSceneFromTheCommandsBeforeIt()
	{
		GameHost host = At("restore");
		Play.TapUntil(host, "m_TextLabal: Rin has gone home.");
		Run(host, "tap AdvUiManager.OnClickMenuButton", "tap AdvMenuWinManager.OnClickSaveButton", "tap AdvSaveWinManager.OnClickSaveButton 0",
			"tap OkDialogSetWindow.OnClickOk", "tap AdvMenuWinManager.OnClickTopButton", "tap YesNoDialogSetWindow.OnClickYes");
		Play.To(host, "TopToHome");
		Play.Do(host, "tap TopToHomeScene.OnClickGameStartButton");
		Play.To(host, "SelectStart");
		Run(host, "tap SelectStartScene.OnClickSaveDataSelectButton", "tap SelectStartScene.OnClickSaveButton 1");
		Play.Do(host, "tap SelectStartScene.OnClickDialogYesButton");
		Play.To(host, "GameToADV");
		Assert.True(host.RunUntil(() => host.Show().Contains("m_TextLabal: Rin has gone home.")));
		host.Wait(1f);
		Assert.Contains("m_NameLabel: Asano Mio", host.Show());
		string[] textures = Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(Engine.ComponentsOf).OfType<UITexture>()
			.Where(t => t.mainTexture != null && t.alpha > 0f).Select(t => t.mainTexture.name).ToArray();
		Assert.Equal(new[] { "bg_street", "c0_body" }, new[] { "bg_room", "bg_street", "c0_body", "c1_body", "still_c0_1" }.Intersect(textures));
		Assert.False(SoundManager.Instance.IsPlayingBGM());
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}
}
