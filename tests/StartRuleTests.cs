// The rules the start jobs rest on: the CSV table parser, the resource and movie lists, the
// request envelope and its signature, and the error codes ServerManager branches on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using TableData;
using UnityEngine;
using Xunit;

public class StartRuleTests
{
	/// <summary>
	/// Reflection flags for the instance members that are not public, used below to reach into
	/// TebleManager and Applications.
	/// </summary>
	const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

	// What TebleManager.LoadTable does with a table's text: two header lines, then the rows.
	static T Parse<T>(string csv) where T : TableDataBaseManager
	{
		// Passing true lets Activator use a parameterless constructor that is not public, so a
		// manager without a public one can still be built.
		T manager = (T)Activator.CreateInstance(typeof(T), true);
		// AddComponent needs a GameObject to attach to, so a fresh one named "parser" holds the
		// TebleManager.
		TebleManager parser = new GameObject("parser").AddComponent<TebleManager>();
		MethodInfo header = typeof(TebleManager).GetMethod("SetDataTypeInfo", Private);
		// The first call reads a header line into the value-type list; in the tests below that is
		// the line such as "string,int,int,int,string,".
		object[] args = { typeof(TebleManager).GetField("m_listValType", Private).GetValue(parser), csv };
		// Invoke copies a by-ref argument's new value back into args, so if the text parameter is
		// by ref, args[1] then holds whatever text the call left.
		header.Invoke(parser, args);
		// The same args array is reused with the name list swapped in, so the second call reads
		// the following header line as column names.
		args[0] = typeof(TebleManager).GetField("m_listName", Private).GetValue(parser);
		header.Invoke(parser, args);
		// The rows are read from args[1], the text left after both header calls, and fill the
		// manager through a TableList labelled "test".
		typeof(TebleManager).GetMethod("SetDataTypeValueDictionary", Private).Invoke(parser, new object[] { args[1], new TableList(manager, "test") });
		return manager;
	}

	[Fact]
	public void CsvRowsAreReadByHeaderNamesAndRowsWithAnEmptyIntAreSkipped()
	{
		ItemBuyTableDataManager items = Parse<ItemBuyTableDataManager>(
			"string,int,int,int,string,\r\n" +
			"product_id,num,cost_num,id,name,\r\n" +
			"p0,1,120,0,small,\r\n" +
			"p1,2,,1,broken,\r\n" +
			",3,360,2,,\r\n" +
			"p3,4,480,3,large,\r\n");
		// Keys come from the id column: the row with id 1 has an empty int cost_num and is
		// dropped, so 0, 2 and 3 remain in row order.
		Assert.Equal(new[] { 0, 2, 3 }, new List<int>(items.Data.Keys).ToArray());
		Assert.Equal("p0", items.Data[0].strProductId);
		Assert.Equal(120, items.Data[0].iCost);
		// An empty string cell does not drop its row: id 2 has an empty product_id and name and is
		// kept with "".
		Assert.Equal("", items.Data[2].strProductId);
		Assert.Equal("p3", items.Data[3].strProductId);
		Assert.Equal(4, items.Data[3].iNum);
		Assert.Equal("large", items.Data[3].strName);
	}

	[Fact]
	public void CsvRowOfOnlyCommasIsSkipped()
	{
		SystemMsgTableDataManager msgs = Parse<SystemMsgTableDataManager>(
			"string,string,\r\nname,message,\r\nhello,Hi there,\r\n,,\r\nbye,See you,\r\n");
		Assert.Equal("Hi there", msgs.GetMessage("hello"));
		Assert.Equal("See you", msgs.GetMessage("bye"));
		// The row ",," adds no entry, so looking up the empty name finds nothing.
		Assert.Null(msgs.GetData(""));
	}

	[Fact]
	public void BundleListKeepsTheHighestVersionAndQueuesFlaggedBundlesNotCached()
	{
		GameHost host = Play.Boot("Title");
		// rule_a appears at 5 then 3 and keeps 5; the line without a comma is passed over; a third
		// field of 1 flags a bundle, while rule_c's empty third field does not.
		AssetBundleManager.SetVersionList(
			"rule_a,5\r\n" +
			"rule_a,3\r\n" +
			"no comma line\r\n" +
			"rule_b,2,1\r\n" +
			"rule_c,1,\r\n" +
			"chara_info_manager_csv,1,1\r\n");
		Assert.Equal(5, AssetBundleManager.GetVersion("rule_a"));
		Assert.Equal(2, AssetBundleManager.GetVersion("rule_b"));
		// Both lines flagged 1 are counted, but only rule_b is queued, since
		// chara_info_manager_csv at version 1 was already cached by the boot to Title.
		Assert.Equal(2, AssetBundleManager.GetFirstAssetBundleCount());
		Assert.Equal(new[] { "rule_b" }, AssetBundleManager.assetBundleFileNameList.ToArray());
		host.Shutdown();
	}

	[Fact]
	public void MovieListDiffFetchesChangedMoviesAndDeletesDroppedOnes()
	{
		string device = Play.NewDevice();
		Play.Boot("Title", device).Shutdown();
		// After the first boot, the stored movie list is replaced with a stale one naming old.mp4,
		// and a file of that name is added.
		File.WriteAllText(Path.Combine(device, "MovieList.txt"), "movie001.mp4,1\r\nmovie002.mp4,0\r\nold.mp4,1\r\n");
		File.WriteAllText(Path.Combine(device, "old.mp4"), "x");

		// The host is booted by hand rather than through Play.Boot, so the run can stop once the
		// version check is done and before LoadingToDL runs.
		GameHost host = new GameHost();
		host.Boot(device);
		Assert.True(host.RunUntil(() => AssetbundleVerManager.Instance.bVerCheckOk));
		// Only movie002.mp4 is queued. old.mp4 is not in the served list and is deleted at the
		// check, and the download waits for LoadingToDL.
		Assert.Equal(new[] { "movie002.mp4" }, AssetBundleManager.movieFileNameList.ToArray());
		Assert.False(File.Exists(Path.Combine(device, "old.mp4")));
		Assert.False(File.Exists(Path.Combine(device, "movie002.mp4")));
		Play.To(host, "Title");
		Assert.Contains("LoadingToDL", GameHost.Visited);
		Assert.True(File.Exists(Path.Combine(device, "movie002.mp4")));
		host.Shutdown();
	}

	/// <summary>
	/// Exposes the receiver's CommunicationJson so the test can read the envelope that is sent with
	/// every request.
	/// </summary>
	class Envelope : BaseReceiver
	{
		public JSONObject Json()
		{
			return CommunicationJson();
		}
	}

	static string Hmac(string text)
	{
		// HMAC-SHA256 of the UTF-8 text, as 64 lowercase hex digits, the form the key regex
		// checks.
		return Convert.ToHexString(new HMACSHA256(new byte[0]).ComputeHash(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
	}

	[Theory]
	[InlineData(0)]
	[InlineData(7)]
	public void EnvelopeCarriesTheKeyItsHmacTheOsAndTheVersion(int debugUserId)
	{
		GameHost host = Play.Boot("Title");
		typeof(Applications).GetField("m_DebugUserId", Private).SetValue(Applications.Instance, debugUserId);
		JSONObject json = new Envelope().Json();
		// With a debug user id, for example 7, the key is the HMAC of the fixed string followed by
		// "7"; with 0 it is the random key stored for the user.
		string key = debugUserId > 0 ? Hmac("YOUR_APP_SECRET_KEY" + debugUserId) : Applications.Instance.AppUserData.strRandKey;
		Assert.Matches("^[0-9a-f]{64}$", key);
		Assert.Equal(key, json.GetField("app_key").str);
		Assert.Equal(Hmac("YOUR_APP_SECRET_KEY" + key), json.GetField("app_hash").str);
		Assert.Equal("android", json.GetField("os").str);
		Assert.Equal(1, (int)json.GetField("client_version").n);
		host.Shutdown();
	}

	// A real top/get/ request whose answer is then read as the given error code.
	class Coded : TopReceiver
	{
		readonly int m_Code;

		public Coded(int code)
		{
			m_Code = code;
		}

		public override void Reception()
		{
			// The base class parses the real answer first, and the code is then overwritten, so
			// ServerManager branches on the forced value whatever the server replied.
			base.Reception();
			m_iError = m_Code;
		}
	}

	static GameHost Send(int code)
	{
		GameHost host = Play.Boot("Title");
		// SendAndReceive runs as a coroutine on ServerManager, and the two-second wait lets it
		// reach its outcome.
		ServerManager.Instance.StartCoroutine(ServerManager.Instance.SendAndReceive(new Coded(code)));
		host.Wait(2f);
		return host;
	}

	[Theory]
	[InlineData(200)]
	[InlineData(3008)]
	[InlineData(3009)]
	[InlineData(7001)]
	[InlineData(7002)]
	[InlineData(7003)]
	[InlineData(8000)]
	[InlineData(8001)]
	[InlineData(8002)]
	[InlineData(8003)]
	[InlineData(8004)]
	[InlineData(8005)]
	[InlineData(8006)]
	[InlineData(10002)]
	public void CodesTheCallerHandlesPassSilently(int code)
	{
		GameHost host = Send(code);
		// For these codes ServerManager clears its busy flag, shows nothing over the title and
		// logs no error, leaving the handling to the caller.
		Assert.False(ServerManager.Instance.bBusy);
		Assert.Equal("[Title]", host.Show());
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	[Theory]
	[InlineData(100000, "ResidentDialogWindow", "[000000]ただいまメンテナンス中です。")]
	[InlineData(-2, "ResidentDialogWindow", "電波の良い所で再度お試し下さい。\nエラーコードは、-2です。")]
	[InlineData(1002, "OkDialogSetWindow", "Communication failed. Please try again where the signal is good.\nエラーコードは、1002です。")]
	[InlineData(-1, "OkDialogSetWindow", "[000000]通信が行えませんでした。\n電波の良い所で再度お試し下さい。\nエラーコードは、-1です。")]
	public void OtherCodesShowTheirDialogAndWaitForOk(int code, string dialog, string text)
	{
		GameHost host = Send(code);
		Assert.Contains(text, host.Show());
		// While the dialog is up, ServerManager stays busy, and only the OK tap releases it.
		Assert.True(ServerManager.Instance.bBusy);
		Play.Do(host, "tap " + dialog + ".OnClickOk");
		host.Wait(1f);
		Assert.False(ServerManager.Instance.bBusy);
		Assert.Null(GameHost.ActiveComponent(dialog));
		Assert.Equal("Title", host.SceneName);
		Assert.Empty(Engine.Errors);
		host.Shutdown();
	}

	[Fact]
	public void AccountMovedAwayShowsItsNoticeAndGoesBackToTheTitle()
	{
		GameHost host = Send(50000);
		// The key is set after the send, so its absence at the title shows the stored preferences
		// were wiped after the notice.
		PlayerPrefs.SetInt("BgmVol", 10);
		Assert.Contains("This data was moved to another device.", host.Show());
		Play.Do(host, "tap OkDialogSetWindow.OnClickOk");
		Play.To(host, "DataTakeOver");
		Play.To(host, "Title");
		Assert.False(PlayerPrefs.HasKey("BgmVol"));
		host.Shutdown();
	}
}
