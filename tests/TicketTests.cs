// Voice part start select, presents, ticket shop and purchases: from scene 0 through the
// host, against the server stand-in (its account state is read from the file it keeps beside the device).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class TicketTests
{
	static GameHost Shop()
	{
		GameHost host = Play.Home();
		Play.Do(host, "tap FooterButtons.OnClickTickets");
		Play.To(host, "TicketsBuy");
		return host;
	}

	// The voice part screen as the ADV's voice scenario command or the album leaves the player:
	// a row picked, the player's character set.
	static GameHost VoicePart(int row, int chara, bool prologue = false)
	{
		GameHost host = Play.Home();
		AppUserData user = Applications.Instance.AppUserData;
		user.iVoiceStartSelectId = row;
		user.iCharId = chara;
		user.bPrologueFlag = prologue;
		Applications.Instance.SendMessage("SceneJump", SceneID.VOICE_PART_START_SELECT);
		Play.To(host, "VoicePartStartSelect");
		return host;
	}

	static bool VoiceOpen(int chara, int albumTitle)
	{
		JsonNode voices = Play.Account()["AlbumState"][chara]["m_VoiceDict"];
		return (int?)voices[(albumTitle + 1).ToString()] == 1;
	}

	// Runs until the jump to the ADV scene (whose own start is another job's) and says this scene
	// went there clean.
	static void ToAdv(GameHost host)
	{
		int errors = 0;
		Assert.True(host.RunUntil(() => {
			if (host.SceneName != "GameToADV") {
				errors = Engine.Errors.Count;
			}
			return host.SceneName == "GameToADV";
		}), "stuck in " + host.SceneName + "\n" + string.Join("\n", Engine.Errors));
		Assert.Equal(0, errors);
	}

	[Fact]
	public void BannerOpensItsVoicePartAndATicketUnlocksIt()
	{
		GameHost host = Play.Home();
		Play.Do(host, "tap ScrollViewCtrl.OnClickBurner 0");
		Play.To(host, "VoicePartStartSelect");
		Assert.Contains("m_uiLabelTitle: Mio and Rin", host.Show());
		Play.Do(host, "tap VoicePartStartSelectScene.OnClickPBoxButton");
		host.Wait(3f);
		Assert.Contains("m_uiLabelTicketsNum: 39", host.Show());
		Play.Do(host, "tap VoicePartStartSelectScene.OnClickStartButton");
		host.Wait(2f);
		Play.Do(host, "tap VoicePartStartSelectUseTicketWinManager.OnClickYesButton");
		ToAdv(host);
		Assert.True(host.RunUntil(() => host.Show().Contains("m_TextLabal: I am Ken Sato.")));
		Assert.Equal(38, (int)Play.Account()["FreeTickets"]);
		Assert.True(VoiceOpen(0, 2) && VoiceOpen(1, 2));
		Assert.Equal(AppUserData.eSelect.YES, Applications.Instance.AppUserData.eVoiceStartSelect);
		host.Shutdown();
	}

	// "Don't show again" on a banner's voice part plays the row's scene without the voice.
	[Fact]
	public void BannerPassedOverPlaysItsSceneWithoutTheVoice()
	{
		GameHost host = Play.Home();
		Play.Do(host, "tap ScrollViewCtrl.OnClickBurner 0");
		Play.To(host, "VoicePartStartSelect");
		Play.Do(host, "tap VoicePartStartSelectScene.OnClickDoNotAskButton");
		ToAdv(host);
		Assert.True(host.RunUntil(() => host.Show().Contains("m_TextLabal: I am Ken Sato.")));
		Assert.False(Applications.Instance.AppUserData.bVoiceScenarioFlag);
		host.Shutdown();
	}

	[Fact]
	public void PresentsBecomeFreeTicketsAndTheCountRefreshes()
	{
		GameHost host = Shop();
		Assert.Contains("m_uiLabelPresentNum: ×20", host.Show());
		Play.Do(host, "tap TicketBuyScene.OnClickPBoxButton");
		host.Wait(3f);
		string screen = host.Show();
		Assert.Contains("m_uiLabelTicketNum: 39", screen);
		Assert.Contains("m_uiLabelPresentNum: ×0", screen);
		Assert.Contains("NameLabel: [000000]Present: free ticket x3", screen);
		Assert.Equal(39, (int)Play.Account()["FreeTickets"]);
		Assert.Empty(Play.Account()["PresentState"].AsArray());
		BoxCollider box = (BoxCollider)typeof(TicketBuyScene).GetField("m_PBoxCollider", BindingFlags.Instance | BindingFlags.NonPublic)
			.GetValue(GameHost.ActiveComponent("TicketBuyScene"));
		Assert.False(box.enabled);
		Play.Do(host, "tap PresentsGetWinManager.OnClickOkButton");
		host.Wait(2f);
		Assert.Null(GameHost.ActiveComponent("PresentsGetWinManager"));
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	[Fact]
	public void UnpaidPurchaseShowsTheFailureAndAddsNoTickets()
	{
		GameHost host = Shop();
		Play.Do(host, "tap TicketBuyScene.OnClickItemBuyButton 1");
		host.Wait(3f);
		Assert.Contains("チケット購入に失敗しました", host.Show());
		Play.Do(host, "tap ResidentDialogWindow.OnClickOk");
		host.Wait(2f);
		Assert.DoesNotContain("チケット購入に失敗しました", host.Show());
		Assert.Equal(0, Applications.Instance.AppUserData.iTicketNum);
		Assert.Equal(0, (int)Play.Account()["PaidTickets"]);
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	// A purchase the store reports as succeeded (the test's own event, signed with the key the
	// server checks) is sent to payment/set_purchase_exec/ and its tickets are added.
	[Fact]
	public void SignedPurchaseIsReportedAndAddsTickets()
	{
		GameHost host = Shop();
		string key = (string)JsonNode.Parse(File.ReadAllText(Path.Combine(host.DataFolder, "server", "content.json")))["purchase_key"];
		string receipt = "{\"orderId\":\"GPA.0001\",\"productId\":\"ticket_03\",\"purchaseState\":0}";
		GooglePurchase purchase = new GooglePurchase {
			productId = "ticket_03",
			originalJson = receipt,
			signature = Convert.ToBase64String(HMACSHA256.HashData(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(receipt))),
		};
		Play.Do(host, "tap TicketBuyScene.OnClickItemBuyButton 1");
		Assert.True(host.RunUntil(() => Applications.Instance.iBuyState == 3));
		GoogleIABManager.RaisePurchaseSucceeded(purchase);
		host.Wait(3f);
		Assert.Equal(3, Applications.Instance.AppUserData.iTollTicketNum);
		Assert.Contains("m_uiLabelTicketNum: 3", host.Show());
		Assert.DoesNotContain("チケット購入に失敗しました", host.Show());
		Assert.Equal(3, (int)Play.Account()["PaidTickets"]);
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	// Holding more tickets than there are paid voice parts left asks first; No buys nothing.
	[Fact]
	public void PurchaseOverTheLimitAsksAndNoCancels()
	{
		GameHost host = Shop();
		Play.Do(host, "tap TicketBuyScene.OnClickPBoxButton");
		host.Wait(3f);
		Play.Do(host, "tap PresentsGetWinManager.OnClickOkButton");
		Play.Do(host, "tap TicketBuyScene.OnClickItemBuyButton 0");
		host.Wait(2f);
		Assert.Contains("You would hold 13 more tickets", host.Show());
		Play.Do(host, "tap YesNoDialogSetWindow.OnClickNo");
		host.Wait(2f);
		Assert.Equal(-1, Applications.Instance.iBuyState);
		Assert.DoesNotContain("チケット購入に失敗しました", host.Show());
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	[Fact]
	public void ShopHelpPanelsAndSampleVoice()
	{
		GameHost host = Shop();
		foreach (string tap in new[] { "OnClickEventPathButton", "OnClickEventPathBackButton", "OnClickVoicePartButton" }) {
			Play.Do(host, "tap TicketBuyScene." + tap);
			host.Wait(2f);
		}
		Play.Do(host, "tap TicketBuyScene.OnClickVoicePlayButton");
		Assert.Equal("drama_sample", SoundManager.Instance.GetPlayingVoiceName());
		Play.Do(host, "tap TicketBuyScene.OnClickVoiceEndButton");
		Play.Do(host, "tap TicketBuyScene.OnClickVoicePartBackButton");
		host.Wait(2f);
		Assert.False(SoundManager.Instance.IsPlayVoice());
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	// A free voice part opens without a ticket (pay_flg 1, no item), for the row's character even
	// when the player has none yet (as from a home banner).
	[Fact]
	public void FreeVoicePartStartsWithoutATicket()
	{
		GameHost host = VoicePart(3, -1);
		Play.Do(host, "tap VoicePartStartSelectScene.OnClickStartButton");
		ToAdv(host);
		Assert.True(VoiceOpen(1, 0));
		Assert.Equal(0, (int)Play.Account()["FreeTickets"]);
		host.Shutdown();
	}

	// Without tickets, Yes on the use-ticket window offers the shop; a purchase there is unpaid.
	[Fact]
	public void WithoutTicketsTheScreenOffersTheShop()
	{
		GameHost host = VoicePart(13, 0);
		Play.Do(host, "tap VoicePartStartSelectScene.OnClickStartButton");
		host.Wait(2f);
		Play.Do(host, "tap VoicePartStartSelectUseTicketWinManager.OnClickYesButton");
		host.Wait(2f);
		Assert.Contains("You have no tickets. Buy tickets?", host.Show());
		Play.Do(host, "tap YesNoDialogSetWindow.OnClickYes");
		host.Wait(2f);
		Play.Do(host, "tap VoicePartStartSelectTicketsBuyWinManager.OnClickItemBuyButton 0");
		host.Wait(3f);
		Assert.Contains("チケット購入に失敗しました", host.Show());
		Assert.Equal("VoicePartStartSelect", host.SceneName);
		Assert.False(VoiceOpen(0, 2));
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	// A paid voice part in the prologue (no own-character voice list) uses its ticket.
	[Fact]
	public void TicketUseInThePrologue()
	{
		GameHost host = VoicePart(13, -1, true);
		Play.Do(host, "tap VoicePartStartSelectScene.OnClickPBoxButton");
		host.Wait(3f);
		Play.Do(host, "tap VoicePartStartSelectScene.OnClickStartButton");
		host.Wait(2f);
		Play.Do(host, "tap VoicePartStartSelectUseTicketWinManager.OnClickYesButton");
		ToAdv(host);
		Assert.Equal(38, (int)Play.Account()["FreeTickets"]);
		host.Shutdown();
	}

	// "Don't show again": from the album back to it; otherwise on to the ADV without the voice.
	[Theory]
	[InlineData(SceneID.NONE, "GameToADV")]
	[InlineData(SceneID.ALBUM, "Album")]
	public void DoNotAskGoesOnWithoutTheVoice(SceneID from, string next)
	{
		GameHost host = VoicePart(2, 0);
		Applications.Instance.NextSceneId = from;
		Play.Do(host, "tap VoicePartStartSelectScene.OnClickDoNotAskButton");
		Assert.True(host.RunUntil(() => host.SceneName == next));
		Assert.False(VoiceOpen(0, 1));
		if (from == SceneID.NONE) {
			Assert.Equal(AppUserData.eSelect.NO, Applications.Instance.AppUserData.eVoiceStartSelect);
			Assert.Equal(0, (int)Play.Account()["AlbumState"][0]["m_VoiceDict"]["2"]);
		}
		else {
			Assert.Equal(-1, Applications.Instance.AppUserData.iVoiceStartSelectId);
		}
		host.Shutdown();
	}

	[Fact]
	public void HelpPopupsOpenAndClose()
	{
		GameHost host = VoicePart(1, 0);
		Play.Do(host, "tap VoicePartStartSelectScene.OnClickEventPassButton");
		host.Wait(2f);
		var eventPass = (VoicePartStartSelect.HelpWinManager)GameHost.ActiveComponent("VoicePartStartSelectEventPassHelpWinManager");
		Assert.True(eventPass.bOpen);
		Assert.Contains("m_uiLabelInfo: An event pass opens", host.Show());
		Play.Do(host, "tap VoicePartStartSelectEventPassHelpWinManager.OnClickCloseButton");
		Play.Do(host, "tap VoicePartStartSelectScene.OnClickVoicePartButton");
		host.Wait(2f);
		Assert.False(eventPass.bOpen);
		Play.Do(host, "tap VoicePartStartSelectVoicePartHelpWinManager.OnClickVoicePlayButton");
		Assert.Equal("drama_sample", SoundManager.Instance.GetPlayingVoiceName());
		Play.Do(host, "tap VoicePartStartSelectVoicePartHelpWinManager.OnClickCloseButton");
		host.Wait(2f);
		Assert.False(((VoicePartStartSelect.HelpWinManager)GameHost.ActiveComponent("VoicePartStartSelectVoicePartHelpWinManager")).bOpen);
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}
}
