// Start and account jobs: from scene 0 through the host, against the server stand-in.
using System;
using System.IO;
using System.Linq;
using System.Text;
using TableData;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstLaunchRegistersAndLaterLaunchesGoHome()
	{
		string device = Play.NewDevice();
		GameHost host = Play.Boot("Title", device);
		// UserId holds the key as Base64 of its UTF-8 text, and decoding it must give 64 hex
		// digits.
		string key = Encoding.UTF8.GetString(Convert.FromBase64String(PlayerPrefs.GetString("UserId", "")));
		Assert.Matches("^[0-9a-f]{64}$", key);
		Play.Do(host, "tap TitleScene.OnClickNewGame");
		Play.To(host, "TopToHome");
		host.Shutdown();

		// The second boot starts at home without passing the title or the download screen, and it
		// reuses the stored key.
		host = Play.Boot("TopToHome", device);
		Assert.DoesNotContain("Title", GameHost.Visited);
		Assert.DoesNotContain("LoadingToDL", GameHost.Visited);
		Assert.Equal(key, Applications.Instance.AppUserData.strRandKey);
		host.Shutdown();
	}

	[Fact]
	public void ForcedUpdateStopsAtTheLogoWithItsDialog()
	{
		Play.WithData(c => c.Replace("\"min_bundle_version_code\": 0", "\"min_bundle_version_code\": 2"), _ => {
			GameHost host = new GameHost();
			host.Boot(Play.NewDevice());
			// Twenty seconds gives the logo time to move on if it were going to; with a minimum
			// bundle version of 2 it does not, and no UserId is stored.
			host.Wait(20f);
			Assert.Equal(new[] { "InitializationLogo" }, GameHost.Visited);
			Assert.Equal("", PlayerPrefs.GetString("UserId", ""));
			host.Shutdown();
		});
	}

	[Fact]
	public void MaintenanceShowsItsMessage()
	{
		Play.WithData(c => c.Replace("\"maintenance\": false", "\"maintenance\": true"), _ => {
			GameHost host = new GameHost();
			host.Boot(Play.NewDevice());
			host.Wait(20f);
			Assert.Contains("The server is under maintenance.", host.Show());
			Play.Do(host, "tap ResidentDialogWindow.OnClickOk");
			// Tapping OK does not get past maintenance: the message shows again and only the logo
			// scene has been visited.
			host.Wait(5f);
			Assert.Contains("The server is under maintenance.", host.Show());
			Assert.Equal(new[] { "InitializationLogo" }, GameHost.Visited);
			host.Shutdown();
		});
	}

	// Also with resource and movie lists served with plain line feeds and no line end after the last line.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void FirstLaunchDownloadsAndPlaysSampleVoices(bool plainLineFeeds)
	{
		Play.WithData(c => c, data => {
			if (plainLineFeeds) {
				string res = Path.Combine(data, "res");
				// res is a symbolic link, and Directory.Delete on it removes the link only, so the
				// real folder can then be mirrored file by file.
				string real = new DirectoryInfo(res).LinkTarget;
				Directory.Delete(res);
				Directory.CreateDirectory(res);
				foreach (string file in Directory.GetFiles(real)) {
					string copy = Path.Combine(res, Path.GetFileName(file));
					if (file.EndsWith("List.txt")) {
						// Only the *List.txt files are rewritten with LF line ends and no final
						// line end; every other file is linked back to the original.
						File.WriteAllText(copy, File.ReadAllText(file).Replace("\r\n", "\n").TrimEnd('\n'));
					}
					else {
						File.CreateSymbolicLink(copy, file);
					}
				}
			}
			string device = Play.NewDevice();
			GameHost host = new GameHost();
			host.Boot(device);
			// The download screen is recognised by a character name that the loaded table
			// supplies.
			Assert.True(host.RunUntil(() => host.Show().Contains("Asano Mio")));
			Assert.Equal("LoadingToDL", host.SceneName);
			Play.Do(host, "tap LoadingToDLScene.OnClickVoicePlayButton 0");
			Assert.Equal("sv_c0_1", SoundManager.Instance.GetPlayingVoiceName());
			Play.To(host, "Title");
			Assert.True(File.Exists(Path.Combine(device, "movie001.mp4")));
			// The bundle must be cached under its Android path at version 1 by the time the title
			// is reached.
			Assert.True(Caching.IsVersionCached(AssetBundleManager.domainName + "Android/chara_info_manager_csv.unity3d", 1));
			host.Shutdown();
		});
	}

	[Fact]
	public void TablesLoadAndSavedNamesComeBack()
	{
		string device = Play.NewDevice();
		GameHost host = Play.Boot("Title", device);
		Assert.Equal("Asano Mio", CharaInfoTableDataManager.Instance.GetData(0).strCharaName);
		AppUserData user = Applications.Instance.AppUserData;
		Assert.Equal(80, user.iBgmVol);
		user.strSurName = "Kato";
		user.strPetName = "Kat";
		// SavePlayerNameData stores the changed surname and pet name, and the next boot reads them
		// back.
		Applications.Instance.SavePlayerNameData();
		host.Shutdown();

		host = Play.Boot("Title", device);
		Assert.Equal("Kato", Applications.Instance.AppUserData.strSurName);
		Assert.Equal("Kat", Applications.Instance.AppUserData.strPetName);
		host.Shutdown();
	}

	[Fact]
	public void TitlePlaysItsMusicAndNewGameGoesHome()
	{
		GameHost host = Play.Boot("Title");
		Assert.True(SoundManager.Instance.IsPlayingBGM());
		Play.Do(host, "tap TitleScene.OnClickNewGame");
		Play.To(host, "TopToHome");
		// Choosing New Game sets the Initialized preference to 1.
		Assert.Equal(1, PlayerPrefs.GetInt("Initialized", 0));
		host.Shutdown();
	}

	[Fact]
	public void HomeShowsBannersAndStartGoesToNameEntry()
	{
		GameHost host = Play.Home();
		// The banner count is read from ScrollViewCtrl's private event data set, and the served
		// data gives 3.
		Assert.Equal(3, TopReceiverBanners());
		Play.Do(host, "tap TopToHomeScene.OnClickRightButton");
		Play.Do(host, "tap TopToHomeScene.OnClickLeftButton");
		host.Wait(2f);
		Play.Do(host, "tap TopToHomeScene.OnClickGameStartButton");
		Play.To(host, "EntryName");
		host.Shutdown();
	}

	// A banner that is neither an event nor a link jumps to a screen that does not exist: home stays.
	[Fact]
	public void ABannerToNoScreenLeavesHomeStanding()
	{
		// Setting direct_link_flg to "0" makes banner 1 neither an event nor a link, and the start
		// button must still reach name entry afterwards.
		Play.WithData(c => c.Replace("\"direct_link_flg\": \"1\"", "\"direct_link_flg\": \"0\""), _ => {
			GameHost host = Play.Home();
			Play.Do(host, "tap ScrollViewCtrl.OnClickBurner 1");
			host.Wait(5f);
			Play.Do(host, "tap TopToHomeScene.OnClickGameStartButton");
			Assert.True(host.RunUntil(() => host.SceneName == "EntryName"));
			host.Shutdown();
		});
	}

	static int TopReceiverBanners()
	{
		ScrollViewCtrl scroll = (ScrollViewCtrl)GameHost.ActiveComponent("ScrollViewCtrl");
		return ((System.Collections.ICollection)typeof(ScrollViewCtrl).GetField("m_EventDataSet",
			System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(scroll)).Count;
	}
}
