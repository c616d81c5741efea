// Test helpers: boot the game from scene 0 through the host, in-process, on a device folder of its own.
using System;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	public static string NewDevice()
	{
		return Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"), "device");
	}

	// Boots on the device folder (a new one: first launch) and runs until the scene is loaded.
	public static GameHost Boot(string scene, string device = null)
	{
		GameHost host = new GameHost();
		host.Boot(device ?? NewDevice());
		To(host, scene);
		return host;
	}

	// A first launch taken through the title to the home screen.
	public static GameHost Home(string device = null)
	{
		GameHost host = Boot("Title", device);
		Do(host, "tap TitleScene.OnClickNewGame");
		To(host, "TopToHome");
		return host;
	}

	// A new game from home: Mori Aki (called by that pet name) entered at name entry, the prologue begun.
	public static GameHost NewGame(string petName, string device = null)
	{
		GameHost host = Home(device);
		Do(host, "tap TopToHomeScene.OnClickGameStartButton");
		To(host, "EntryName");
		Do(host, "type m_uiInputSurName Mori");
		Do(host, "type m_uiInputName Aki");
		Do(host, "type m_uiInputPetName " + petName);
		Do(host, "tap EntryNameScene.OnClickDecisionButton");
		host.Wait(2f);
		Do(host, "tap EntryNameScene.OnClickYesButton");
		To(host, "GameToADV");
		return host;
	}

	// The player's account as the server stand-in keeps it (in a file beside the device folder).
	public static JsonNode Account()
	{
		return JsonNode.Parse(File.ReadAllText(Application.persistentDataPath.TrimEnd('/', '\\') + ".server.json"))["Accounts"]["1"];
	}

	public static void To(GameHost host, string scene)
	{
		Assert.True(host.RunUntil(() => host.SceneName == scene), "stuck in " + host.SceneName + "\n" + string.Join("\n", Engine.Errors));
		host.Wait(3f);
		Assert.Empty(Engine.Errors);
	}

	// Taps the screen until it shows the text (while the scene stays).
	public static void TapUntil(GameHost host, string text)
	{
		string scene = host.SceneName;
		for (int i = 0; i < 40 && !host.Show().Contains(text); i++) {
			if (host.SceneName == scene) {
				host.Exec("tap AdvUiManager.OnClickScreenButton");
			}
			host.Wait(1f);
		}
		Assert.Contains(text, host.Show());
	}

	// Taps (or types) and says nothing went wrong.
	public static void Do(GameHost host, string command)
	{
		Assert.Equal("", host.Exec(command));
	}

	// Runs with the server content changed (GAME_DATA points at the changed copy; cleared after).
	public static void WithData(Func<string, string> change, Action<string> run)
	{
		string data = DataWith(change);
		Environment.SetEnvironmentVariable("GAME_DATA", data);
		try {
			run(data);
		}
		finally {
			Environment.SetEnvironmentVariable("GAME_DATA", null);
		}
	}

	// A copy of data/ whose server content the test changes (the resources stay shared).
	public static string DataWith(Func<string, string> content)
	{
		string real = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../data"));
		string copy = Path.Combine(Path.GetTempPath(), "game-data-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(copy, "server"));
		Directory.CreateSymbolicLink(Path.Combine(copy, "res"), Path.Combine(real, "res"));
		File.WriteAllText(Path.Combine(copy, "server", "content.json"), content(File.ReadAllText(Path.Combine(real, "server", "content.json"))));
		return copy;
	}
}
