// Stand-in for the game's API server and its resource server, which are not part of the project.
// An ASP.NET Core minimal-API program on 127.0.0.1 (free port):
//  - POST <any host>/<path> for every path of StaticDataURL.m_strURL: initial/get/ and user/create/ read
//    plain form fields, every other path the form field "json" (the BaseReceiver envelope: app_key,
//    app_hash, os, client_version plus the receiver's own fields). Requests may come in absolute form
//    through a proxy; only the path counts.
//  - GET res/[<resource_version>/]AssetBundleList.txt, MovieList.txt, Android/<name>.unity3d (the single
//    file <data>/res/<name>.*) and any other file under <data>/res/; the ?time= query is ignored.
// Replies carry every field the receivers read. Notices, help, events, banners, serial codes, the outlink
// URL and the purchase key come from <data>/server/content.json, read on every request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Server
{
	public static class GameServer
	{
		// Error codes the receivers and ServerManager know (BaseReceiver.eErrorType).
		const int OK = 200;
		const int USER_SIGN_UP_ERROR = 1000;
		const int AUTHENTICATION_ERROR = 1001;
		const int USER_ID_ERROR = 1002;
		const int GET_PARAMETER_ERROR = 1003;
		const int VOICE_PART_DATA_SET_ERROR = 3006;
		const int TAKEOVER_CODE_GET_ERROR = 7001;
		const int TAKEOVER_CODE_5_ERROR = 7002;
		const int TAKEOVER_CODE_ERROR = 7003;
		const int SERIAL_CODE_MISTAKE_ERROR = 8001;
		const int SERIAL_CODE_ACQUIRED_ERROR = 8002;
		const int SERIAL_CODE_EXPIRATION_ERROR = 8003;
		const int SERIAL_CODE_NONE_ERROR = 8004;
		const int SERIAL_CLEAR_ERROR = 8005;
		const int SERIAL_CODE_OBTAINED_ERROR = 8006;
		const int EVENT_CLEAR_ERROR = 10002;
		const int BUY_AFTER_ERROR = 11002;
		const int TAKEOVER_CODE_END_ERROR = 50000;
		const int MAINTENANCE_ERROR = 100000;

		// Wrong takeover tries in a row that lock the requesting account, and for how long.
		const int TRANSFER_TRIES = 5;
		const int TRANSFER_LOCK_MINUTES = 60;

		const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";

		// The offset the receivers add to character ids (StaticDataInfo.CHARA_OFFSET_RECEIVER), read back
		// from SaveInfo, whose constructor subtracts it.
		static readonly int Offset = -new SaveInfo(0, 0, 0, 0, 0, 0, 0).m_iCharId;

		static readonly JsonSerializerOptions ReplyOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		static readonly object Gate = new object();
		static WebApplication s_App;
		static string s_DataFolder;
		static string s_StateFile;
		static State s_State;

		public static string BaseUrl { get; private set; }

		sealed class Call
		{
			public Account A;
			public JsonObject Req;
			public JsonObject Content;
			public string Key;
			public JsonObject Reply = new JsonObject { ["error_code"] = OK };
			public bool Changed;
		}

		// Paths of StaticDataURL.m_strURL (index 25 repeats 23) except user/create/ and initial/get/.
		static readonly Dictionary<string, Action<Call>> Api = new Dictionary<string, Action<Call>>
		{
			["present/get/"] = PresentGet,
			["present/accept/"] = PresentAccept,
			["save/get/"] = SaveGet,
			["save/set/"] = SaveSet,
			["save/set_auto/"] = SaveSetAuto,
			["album/get_intimate/"] = AlbumGetIntimate,
			["album/get/"] = AlbumGet,
			["top/get/"] = TopGet,
			["user/get_save_data/"] = UserGetSaveData,
			["user/get_info/"] = UserGetInfo,
			["transfer/create/"] = TransferCreate,
			["transfer/auth/"] = TransferAuth,
			["scerial/auth/"] = SerialAuth,
			["scerial/get/"] = SerialGet,
			["information/get/"] = InformationGet,
			["save/get_voice_part/"] = VoicePartGet,
			["save/set_voice_part/"] = VoicePartSet,
			["event/get_save/"] = EventGetSave,
			["event/set_save/"] = EventSetSave,
			["payment/set_purchase_notice/"] = c => { },
			["payment/set_purchase_exec/"] = PurchaseExec,
			["top/set_new_icon_album/"] = c => { c.A.AlbumNew = false; c.Changed = true; },
			["top/set_new_icon_present/"] = c => { c.A.PresentNew = false; c.Changed = true; },
			["top/set_new_icon_information/"] = NoticeSeen,
			["outlink/get/"] = c => c.Reply["url"] = Str(c.Content["outlink_url"]),
			["assetbundle/get_version/"] = c => c.Reply["version"] = int.TryParse(Str(c.Content["resource_version"]), out int v) ? v : 0,
			["payment/get_item_num/"] = ItemNum,
			["help/get/"] = HelpGet,
			["save/set_still/"] = StillSet,
			["save/set_movie/"] = MovieSet,
			["scerial/get_clear_reword/"] = SerialClearInfo,
			["event/get_clear_reword/"] = EventClearInfo,
			["user/update_name/"] = UpdateName,
			["initial/purchase_get"] = PurchaseGet,
		};

		/// <summary>
		/// Starts the server on a free loopback port. dataFolder holds server/content.json and res/;
		/// stateFile is the JSON file of the accounts (made when missing). Returns "http://127.0.0.1:port/".
		/// </summary>
		public static string Start(string dataFolder, string stateFile)
		{
			lock (Gate)
			{
				if (s_App != null)
				{
					throw new InvalidOperationException("The server is already running.");
				}
				s_DataFolder = Path.GetFullPath(dataFolder);
				s_StateFile = Path.GetFullPath(stateFile);
				s_State = State.Load(s_StateFile);

				WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
				builder.Logging.ClearProviders();
				builder.WebHost.UseUrls("http://127.0.0.1:0");
				builder.Services.AddSingleton<IHostLifetime, HostOwnedLifetime>();
				WebApplication app = builder.Build();
				app.MapGet("/res/{**file}", (string file) => Resource(file));
				app.MapPost("/{**path}", async (HttpContext ctx, string path) =>
				{
					path = path ?? "";
					if (path != "initial/get/" && path != "user/create/" && !Api.ContainsKey(path))
					{
						return Results.NotFound();
					}
					IFormCollection form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : FormCollection.Empty;
					string reply;
					lock (Gate)
					{
						reply = Handle(path, form).ToJsonString(ReplyOptions);
					}
					return Results.Text(reply, "application/json; charset=utf-8");
				});
				app.StartAsync().GetAwaiter().GetResult();

				string address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
				BaseUrl = address.TrimEnd('/') + "/";
				s_App = app;
				return BaseUrl;
			}
		}

		// The program that starts the server owns the process: Ctrl+C and SIGTERM stay with it.
		sealed class HostOwnedLifetime : IHostLifetime
		{
			public Task WaitForStartAsync(CancellationToken cancellationToken)
			{
				return Task.CompletedTask;
			}

			public Task StopAsync(CancellationToken cancellationToken)
			{
				return Task.CompletedTask;
			}
		}

		public static void Stop()
		{
			WebApplication app;
			lock (Gate)
			{
				app = s_App;
				s_App = null;
				BaseUrl = null;
			}
			if (app != null)
			{
				app.StopAsync().GetAwaiter().GetResult();
				app.DisposeAsync().AsTask().GetAwaiter().GetResult();
			}
		}

		// ---- resource server ----

		static IResult Resource(string file)
		{
			string version = Str(LoadContent()["resource_version"]);
			if (!string.IsNullOrEmpty(version) && version != "0" && file.StartsWith(version + "/", StringComparison.Ordinal))
			{
				file = file.Substring(version.Length + 1);
			}
			string root = Path.Combine(s_DataFolder, "res");
			string path = null;
			const string bundleFolder = "Android/";
			const string bundleExtension = ".unity3d";
			if (file.StartsWith(bundleFolder, StringComparison.Ordinal) && file.EndsWith(bundleExtension, StringComparison.Ordinal))
			{
				// A bundle here is the raw asset file <name>.<any extension>.
				string name = file.Substring(bundleFolder.Length, file.Length - bundleFolder.Length - bundleExtension.Length);
				string full = Path.GetFullPath(Path.Combine(root, name));
				string folder = Path.GetDirectoryName(full);
				if (Directory.Exists(folder))
				{
					path = Directory.GetFiles(folder, Path.GetFileName(full) + ".*")
						.Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full))
						.OrderBy(f => f, StringComparer.Ordinal)
						.FirstOrDefault();
				}
			}
			else
			{
				path = Path.GetFullPath(Path.Combine(root, file));
			}
			if (path == null || !path.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !File.Exists(path))
			{
				return Results.NotFound();
			}
			return Results.File(path, path.EndsWith(".txt", StringComparison.Ordinal) ? "text/plain; charset=utf-8" : "application/octet-stream");
		}

		// ---- API server ----

		static JsonObject Handle(string path, IFormCollection form)
		{
			JsonObject content = LoadContent();
			if (Bool(content["maintenance"]))
			{
				JsonObject maintenance = Error(MAINTENANCE_ERROR);
				maintenance["maintenance_message"] = Str(content["maintenance_message"]);
				return maintenance;
			}
			if (path == "initial/get/")
			{
				return InitialGet(form, content);
			}
			if (path == "user/create/")
			{
				return UserCreate(form);
			}

			JsonObject req;
			try
			{
				req = JsonNode.Parse(form["json"].ToString()) as JsonObject;
			}
			catch (JsonException)
			{
				req = null;
			}
			if (req == null)
			{
				return Error(GET_PARAMETER_ERROR);
			}
			string key = Str(req["app_key"]);
			if (Str(req["app_hash"]) != Hmac("", Str(content["app_secret"]) + key))
			{
				return Error(AUTHENTICATION_ERROR);
			}
			if (!s_State.Keys.TryGetValue(key, out int userId))
			{
				return Error(USER_ID_ERROR);
			}
			if (userId == 0)
			{
				return Error(TAKEOVER_CODE_END_ERROR);
			}

			Call call = new Call { A = s_State.Accounts[userId], Req = req, Content = content, Key = key };
			Bind(call.A);
			Api[path](call);
			if (call.Changed)
			{
				s_State.Save(s_StateFile);
			}
			return call.Reply;
		}

		// The lists of KariServerManager.Instance become the requesting account's.
		static void Bind(Account a)
		{
			KariServerManager kari = KariLink.Instance;
			kari.m_SerialCodeInfoList = a.Serial;
			kari.m_PresentsInfoList = a.Presents;
			kari.m_AlbumInfo = a.Album;
			kari.m_SaveInfoList = a.Saves;
		}

		static KariServerManager Kari
		{
			get { return KariLink.Instance; }
		}

		static JsonObject InitialGet(IFormCollection form, JsonObject content)
		{
			int.TryParse(form["bundle_version_code"], out int version);
			return new JsonObject
			{
				["error_code"] = OK,
				["web_server_url"] = BaseUrl,
				["s3_url"] = BaseUrl + "res/",
				["resource_version"] = Str(content["resource_version"]),
				["force_update"] = version < Int(content["min_bundle_version_code"]) ? 1 : 0,
				["force_update_url"] = Str(content["force_update_url"]),
			};
		}

		static JsonObject UserCreate(IFormCollection form)
		{
			string key = form["app_key"].ToString();
			// A taken or empty key is answered 1000; StartUpReceiver then tries a new random key.
			if (string.IsNullOrEmpty(key) || s_State.Keys.ContainsKey(key))
			{
				return Error(USER_SIGN_UP_ERROR);
			}
			// A new account starts with the project's own temporary server data (KariServerManager.Init):
			// seven unclaimed serial-code deliveries, twenty starter presents, an empty album per character.
			KariServerManager fresh = KariLink.Fresh();
			Account a = new Account
			{
				UserId = s_State.NextUserId++,
				Serial = fresh.m_SerialCodeInfoList,
				Presents = fresh.m_PresentsInfoList,
				Album = fresh.m_AlbumInfo,
				Saves = fresh.m_SaveInfoList,
				PresentNew = fresh.m_PresentsInfoList.Count > 0,
			};
			s_State.Accounts[a.UserId] = a;
			s_State.Keys[key] = a.UserId;
			s_State.Save(s_StateFile);
			return new JsonObject { ["error_code"] = OK, ["app_key"] = key };
		}

		// ---- presents and tickets ----

		static string PresentDetail(Call c, PresentsInfo p)
		{
			string format = Str(c.Content["present_detail"]);
			return string.Format(format, p.iNum);
		}

		static JsonObject PresentJson(Call c, PresentsInfo p, int accepted)
		{
			return new JsonObject
			{
				["user_present_id"] = p.iId,
				["item_id"] = p.iItemId,
				["num"] = p.iNum,
				["detail"] = PresentDetail(c, p),
				["close_date"] = "",
				["accept_flg"] = accepted,
			};
		}

		static void PresentGet(Call c)
		{
			c.Reply["present"] = new JsonArray(Kari.m_PresentsInfoList.Select(p => (JsonNode)PresentJson(c, p, 0)).ToArray());
		}

		// Accepting turns presents into free tickets (the client counts every present as free tickets)
		// and removes them. With user_present_id only that one, otherwise all of them.
		static void PresentAccept(Call c)
		{
			List<PresentsInfo> list = Kari.m_PresentsInfoList;
			List<PresentsInfo> taken;
			JsonArray reply = new JsonArray();
			if (c.Req["user_present_id"] != null)
			{
				int id = Int(c.Req["user_present_id"]);
				taken = list.Where(p => p.iId == id).ToList();
				if (taken.Count == 0)
				{
					reply.Add(new JsonObject { ["user_present_id"] = id, ["item_id"] = 0, ["num"] = 0, ["detail"] = "", ["accept_flg"] = 0 });
				}
			}
			else
			{
				taken = list.ToList();
			}
			foreach (PresentsInfo p in taken)
			{
				reply.Add(PresentJson(c, p, 1));
				c.A.FreeTickets += p.iNum;
				list.Remove(p);
			}
			c.Reply["present"] = reply;
			c.Changed = true;
		}

		static JsonArray Items(Account a)
		{
			return new JsonArray(
				new JsonObject { ["item_id"] = 1, ["num"] = a.FreeTickets },
				new JsonObject { ["item_id"] = 2, ["num"] = a.PaidTickets });
		}

		static void ItemNum(Call c)
		{
			c.Reply["present_num"] = Kari.m_PresentsInfoList.Count;
			c.Reply["item"] = Items(c.A);
		}

		// Paid tickets come only from a purchase whose signature is the Base64 HMAC-SHA256 of the
		// purchase JSON with content.json's purchase_key, for a product content.json lists, not yet used.
		// Reports of failed and cancelled purchases (purchase_flg 3/4) are answered 200 and credit nothing;
		// a success (2) that fails the check is answered 11002 (BUY_AFTER_ERROR).
		static void PurchaseExec(Call c)
		{
			if (Int(c.Req["purchase_flg"]) != 2)
			{
				return;
			}
			// Applications.BuyEventDataGooglePurchase escaped the quotes of the purchase JSON; undo that.
			string detail = Str(c.Req["purchase_detail"]).Replace("\\\"", "\"");
			string key = Str(c.Content["purchase_key"]);
			string signature = Convert.ToBase64String(HMACSHA256.HashData(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(detail)));
			JsonObject purchase = null;
			if (!string.IsNullOrEmpty(key) && Str(c.Req["signature"]) == signature)
			{
				try
				{
					purchase = JsonNode.Parse(detail) as JsonObject;
				}
				catch (JsonException)
				{
				}
			}
			string order = purchase == null ? null : Str(purchase["orderId"]);
			JsonNode tickets = purchase == null ? null : c.Content["products"]?[Str(purchase["productId"])];
			if (tickets == null || string.IsNullOrEmpty(order) || s_State.UsedOrders.Contains(order))
			{
				c.Reply["error_code"] = BUY_AFTER_ERROR;
				return;
			}
			s_State.UsedOrders.Add(order);
			c.A.PaidTickets += Int(tickets);
			c.Changed = true;
		}

		static void PurchaseGet(Call c)
		{
			c.Reply["information"] = new JsonArray(OpenEvents(c).Select(e => (JsonNode)new JsonObject { ["master_data_id"] = Int(e["event_id"]) }).ToArray());
			// PurchaseOverChecker looks voice_id up in the album title table as it is, without the offset.
			JsonArray voices = new JsonArray();
			for (int i = 0; i < Kari.m_AlbumInfo.Count; i++)
			{
				foreach (KeyValuePair<int, int> v in Kari.m_AlbumInfo[i].m_VoiceDict.Where(v => v.Value == 1).OrderBy(v => v.Key))
				{
					voices.Add(new JsonObject { ["char_id"] = i + Offset, ["voice_id"] = v.Key - Offset });
				}
			}
			c.Reply["voice"] = voices;
		}

		// ---- voice parts ----

		static void VoicePartGet(Call c)
		{
			AlbumInfo album = AlbumOf(Int(c.Req["char_id"]));
			IEnumerable<int> open = album == null ? Enumerable.Empty<int>() : album.m_VoiceDict.Where(v => v.Value == 1).Select(v => v.Key).OrderBy(v => v);
			c.Reply["voice"] = IntArray(open);
			c.Reply["item"] = Items(c.A);
		}

		// pay_flg 1 opens the voices (using one ticket when item_id is 1 = free or 2 = paid); pay_flg 0
		// records them as passed over without opening.
		static void VoicePartSet(Call c)
		{
			List<int> chars = IntList(c.Req["char_id"]);
			List<int> voices = IntList(c.Req["voice_id"]);
			bool pay = Int(c.Req["pay_flg"]) == 1;
			int item = Int(c.Req["item_id"]);
			if (pay && (item == 1 || item == 2))
			{
				if ((item == 1 ? c.A.FreeTickets : c.A.PaidTickets) <= 0)
				{
					c.Reply["error_code"] = VOICE_PART_DATA_SET_ERROR;
					return;
				}
				if (item == 1)
				{
					c.A.FreeTickets--;
				}
				else
				{
					c.A.PaidTickets--;
				}
			}
			for (int i = 0; i < chars.Count && i < voices.Count; i++)
			{
				AlbumInfo album = AlbumOf(chars[i]);
				if (album == null)
				{
					continue;
				}
				bool known = album.m_VoiceDict.TryGetValue(voices[i], out int state);
				if (pay && state != 1)
				{
					album.m_VoiceDict[voices[i]] = 1;
					c.A.AlbumNew = true;
				}
				else if (!pay && !known)
				{
					album.m_VoiceDict[voices[i]] = 0;
				}
			}
			c.Changed = true;
		}

		// ---- saves and album ----

		// The album entry of a character id as the receivers send it (with the offset), or null.
		static AlbumInfo AlbumOf(int serverCharId)
		{
			int index = serverCharId - Offset;
			return index >= 0 && index < Kari.m_AlbumInfo.Count ? Kari.m_AlbumInfo[index] : null;
		}

		static void SaveGet(Call c)
		{
			c.Reply["save"] = new JsonArray(Kari.m_SaveInfoList.OrderBy(s => s.m_iId).Select(s => (JsonNode)new JsonObject
			{
				["user_save_id"] = s.m_iId,
				["chapter_id"] = s.m_iChapterId,
				["scene_id"] = s.m_iSectionId,
				["command_id"] = s.m_iCommandId,
				["char_id"] = s.m_iCharId + Offset,
				["voice_flg"] = s.m_iVoiceFlag,
				["prologue_flg"] = s.m_iPrologueFlag,
			}).ToArray());
		}

		static void SaveSet(Call c)
		{
			JsonObject r = c.Req;
			int id = Int(r["user_save_id"]);
			Kari.m_SaveInfoList.RemoveAll(s => s.m_iId == id);
			Kari.m_SaveInfoList.Add(new SaveInfo(id, Int(r["chapter_id"]), Int(r["scene_id"]), Int(r["command_id"]),
				Int(r["char_id"]), Int(r["voice_flg"]), Int(r["prologue_flg"])));
			c.A.SaveIntimacy[id] = Int(r["intimate"]);
			Progress(c);
			c.Changed = true;
		}

		static void SaveSetAuto(Call c)
		{
			JsonObject r = c.Req;
			c.A.AutoSave = new[] { Int(r["char_id"]), Int(r["chapter_id"]), Int(r["scene_id"]), Int(r["command_id"]), Int(r["voice_flg"]), Int(r["prologue_flg"]) };
			Progress(c);
			c.Changed = true;
		}

		// What a save or auto-save carries besides the position: a movie, a clear of the saving
		// character and the stills opened since the last save.
		static void Progress(Call c)
		{
			JsonObject r = c.Req;
			if (r["movie_id"] != null)
			{
				AddMovie(c, Int(r["movie_id"]));
			}
			AlbumInfo album = AlbumOf(Int(r["char_id"]));
			if (r["clear_id"] != null && album != null && album.m_Clear.TryAdd(Int(r["clear_id"]), 1))
			{
				c.A.AlbumNew = true;
			}
			foreach (JsonNode still in Arr(r["still"]))
			{
				AlbumInfo owner = AlbumOf(Int(still["char_id"]));
				foreach (int id in IntList(still["still_id"]))
				{
					if (owner != null && owner.m_StillDict.TryAdd(id, 1))
					{
						c.A.AlbumNew = true;
					}
				}
			}
		}

		static void AddMovie(Call c, int id)
		{
			if (!c.A.Movies.Contains(id))
			{
				c.A.Movies.Add(id);
				c.A.AlbumNew = true;
			}
		}

		static void StillSet(Call c)
		{
			AlbumInfo album = AlbumOf(Int(c.Req["char_id"]));
			if (album != null && album.m_StillDict.TryAdd(Int(c.Req["still_id"]), 1))
			{
				c.A.AlbumNew = true;
			}
			c.Changed = true;
		}

		static void MovieSet(Call c)
		{
			AddMovie(c, Int(c.Req["movie_id"]));
			c.Changed = true;
		}

		static void AlbumGetIntimate(Call c)
		{
			int id = Int(c.Req["user_save_id"]);
			JsonArray present = new JsonArray();
			SaveInfo save = Kari.m_SaveInfoList.FirstOrDefault(s => s.m_iId == id);
			if (save != null && c.A.SaveIntimacy.TryGetValue(id, out int intimate))
			{
				present.Add(new JsonObject { ["char_id"] = save.m_iCharId + Offset, ["intimate"] = intimate });
			}
			c.Reply["present"] = present;
		}

		static void AlbumGet(Call c)
		{
			JsonArray chars = new JsonArray();
			foreach (AlbumInfo album in Kari.m_AlbumInfo)
			{
				chars.Add(new JsonObject
				{
					["pay_voice_id"] = IntArray(album.m_VoiceDict.Where(v => v.Value == 1).Select(v => v.Key).OrderBy(v => v)),
					["none_voice_id"] = IntArray(album.m_VoiceDict.Where(v => v.Value != 1).Select(v => v.Key).OrderBy(v => v)),
					["still_id"] = IntArray(album.m_StillDict.Keys.OrderBy(v => v)),
					["clear_id"] = IntArray(album.m_Clear.Keys.OrderBy(v => v)),
				});
			}
			c.Reply["char"] = chars;
			c.Reply["movie_id"] = IntArray(c.A.Movies);
			JsonArray scenarios = new JsonArray();
			foreach (JsonNode d in Arr(c.Content["serial_codes"]))
			{
				if (Int(d["type"]) == 2 && Claimed(Int(d["scerial_id"])))
				{
					scenarios.Add(new JsonObject
					{
						["scene_id"] = Int(d["scene_id"]),
						["chapter_id"] = Int(d["chapter_id"]),
						["title_texture_name"] = Str(d["title_texture_name"]),
						["banner_texture_name"] = Str(d["banner_texture_name"]),
						["album_texture_name"] = Str(d["album_texture_name"]),
						["text"] = Str(d["detail"]),
						["scerial_id"] = Int(d["scerial_id"]),
					});
				}
			}
			c.Reply["sp_scenario"] = scenarios;
			c.Reply["item"] = Items(c.A);
		}

		// Clear ids per character; 4 is the special (harem) clear.
		static void UserGetSaveData(Call c)
		{
			c.Reply["clear"] = new JsonArray(Kari.m_AlbumInfo.Select((album, i) => (JsonNode)new JsonObject
			{
				["char_id"] = i + Offset,
				["clear_id"] = IntArray(album.m_Clear.Keys.OrderBy(v => v)),
			}).ToArray());
		}

		// ---- user, names, takeover ----

		static void UserGetInfo(Call c)
		{
			c.Reply["user_id"] = c.A.UserId;
			c.Reply["sur_name"] = c.A.SurName;
			c.Reply["first_name"] = c.A.FirstName;
			c.Reply["pet_name"] = c.A.PetName;
		}

		static void UpdateName(Call c)
		{
			c.A.SurName = Str(c.Req["sur_name"]);
			c.A.FirstName = Str(c.Req["first_name"]);
			c.A.PetName = Str(c.Req["pet_name"]);
			c.Changed = true;
		}

		static void TransferCreate(Call c)
		{
			Account a = c.A;
			UpdateName(c);
			a.BgmVol = Int(c.Req["bgm_vol"]);
			a.SeVol = Int(c.Req["se_vol"]);
			a.VoiceVol = Int(c.Req["voice_vol"]);
			a.TextSpeed = Int(c.Req["text_speed"]);
			string code;
			do
			{
				code = RandomNumberGenerator.GetString("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", 10);
			}
			while (s_State.Accounts.Values.Any(o => o.TransferCode == code));
			a.TransferCode = code;
			// DataTakeoverInputCheckReceiver sends this hash of code + password, never the pair.
			a.TransferHash = Hmac("", code + Str(c.Req["transfer_pass"]));
			a.TransferUntil = DateTime.Now.AddDays(Int(c.Content["transfer_valid_days"]));
			c.Reply["transfer_code"] = code;
			c.Reply["transfer_date"] = a.TransferUntil.ToString(DATE_FORMAT, CultureInfo.InvariantCulture);
			c.Changed = true;
		}

		// 7003 wrong code or password, 7002 locked after five wrong tries in a row, 7001 a code that ran
		// out or belongs to the asking account. On success the account moves to the asking key: the
		// asking key's own account is dropped and the keys that held the account answer 50000 from now on.
		static void TransferAuth(Call c)
		{
			Account me = c.A;
			DateTime now = DateTime.Now;
			c.Changed = true;
			if (me.TransferLockUntil > now)
			{
				c.Reply["error_code"] = TAKEOVER_CODE_5_ERROR;
				return;
			}
			string hash = Str(c.Req["transfer_hash"]);
			Account target = string.IsNullOrEmpty(hash) ? null : s_State.Accounts.Values.FirstOrDefault(o => o.TransferHash == hash);
			if (target == null)
			{
				me.TransferFails++;
				if (me.TransferFails >= TRANSFER_TRIES)
				{
					me.TransferFails = 0;
					me.TransferLockUntil = now.AddMinutes(TRANSFER_LOCK_MINUTES);
					c.Reply["error_code"] = TAKEOVER_CODE_5_ERROR;
					return;
				}
				c.Reply["error_code"] = TAKEOVER_CODE_ERROR;
				return;
			}
			me.TransferFails = 0;
			if (target == me || target.TransferUntil < now)
			{
				c.Reply["error_code"] = TAKEOVER_CODE_GET_ERROR;
				return;
			}
			foreach (string key in s_State.Keys.Where(k => k.Value == target.UserId).Select(k => k.Key).ToList())
			{
				s_State.Keys[key] = 0;
			}
			s_State.Keys[c.Key] = target.UserId;
			if (!s_State.Keys.ContainsValue(me.UserId))
			{
				s_State.Accounts.Remove(me.UserId);
			}
			target.TransferCode = null;
			target.TransferHash = null;
			Bind(target);
			c.Reply["sur_name"] = target.SurName;
			c.Reply["first_name"] = target.FirstName;
			c.Reply["pet_name"] = target.PetName;
			c.Reply["bgm_vol"] = target.BgmVol;
			c.Reply["se_vol"] = target.SeVol;
			c.Reply["voice_vol"] = target.VoiceVol;
			c.Reply["text_speed"] = target.TextSpeed;
		}

		// ---- serial codes ----

		static SerialCodeInfo SerialInfo(int id)
		{
			SerialCodeInfo info = Kari.m_SerialCodeInfoList.FirstOrDefault(s => s.iId == id);
			if (info == null)
			{
				info = new SerialCodeInfo(id);
				Kari.m_SerialCodeInfoList.Add(info);
			}
			return info;
		}

		static bool Claimed(int id)
		{
			return Kari.m_SerialCodeInfoList.Any(s => s.iId == id && s.bAcquiredFlag);
		}

		static JsonNode Delivery(Call c, int id)
		{
			return Arr(c.Content["serial_codes"]).FirstOrDefault(d => Int(d["scerial_id"]) == id);
		}

		// Deliveries are listed from start_date on; codes can be entered from open_date to close_date.
		static void SerialGet(Call c)
		{
			DateTime now = DateTime.Now;
			JsonArray list = new JsonArray();
			foreach (JsonNode d in Arr(c.Content["serial_codes"]).Where(d => Date(d["start_date"]) <= now))
			{
				JsonObject item = new JsonObject();
				foreach (string field in new[] { "detail", "open_date", "close_date", "title", "detail_comment", "link_title", "link_url",
					"title_texture_name", "banner_texture_name", "album_texture_name", "start_date" })
				{
					item[field] = Str(d[field]);
				}
				item["scerial_id"] = Int(d["scerial_id"]);
				list.Add(item);
			}
			c.Reply["scerial"] = list;
		}

		// 8004 no such delivery, 8003 outside its entry period, 8001 not one of its codes, 8002 a code
		// already used (by this account, or by another when the delivery's codes are single_use),
		// 8006 this delivery already claimed with another code. Type 1 puts its reward in the present
		// box; type 2 opens its scenario in the album.
		static void SerialAuth(Call c)
		{
			int id = Int(c.Req["scerial_id"]);
			string code = Str(c.Req["scerial_code"]).Trim();
			JsonNode d = Delivery(c, id);
			DateTime now = DateTime.Now;
			if (d == null)
			{
				c.Reply["error_code"] = SERIAL_CODE_NONE_ERROR;
				return;
			}
			if (now < Date(d["open_date"]) || now > Date(d["close_date"]))
			{
				c.Reply["error_code"] = SERIAL_CODE_EXPIRATION_ERROR;
				return;
			}
			if (code.Length == 0 || !Arr(d["codes"]).Any(x => string.Equals(Str(x), code, StringComparison.OrdinalIgnoreCase)))
			{
				c.Reply["error_code"] = SERIAL_CODE_MISTAKE_ERROR;
				return;
			}
			string usedKey = id + ":" + code.ToUpperInvariant();
			if (!s_State.UsedCodes.TryGetValue(usedKey, out List<int> users))
			{
				users = new List<int>();
			}
			SerialCodeInfo info = SerialInfo(id);
			if (users.Contains(c.A.UserId))
			{
				c.Reply["error_code"] = SERIAL_CODE_ACQUIRED_ERROR;
				return;
			}
			if (info.bAcquiredFlag)
			{
				c.Reply["error_code"] = SERIAL_CODE_OBTAINED_ERROR;
				return;
			}
			if (Bool(d["single_use"]) && users.Count > 0)
			{
				c.Reply["error_code"] = SERIAL_CODE_ACQUIRED_ERROR;
				return;
			}
			users.Add(c.A.UserId);
			s_State.UsedCodes[usedKey] = users;
			info.bAcquiredFlag = true;
			int type = Int(d["type"]);
			if (type == 1)
			{
				Kari.m_PresentsInfoList.Add(new PresentsInfo(c.A.NextPresentId++, Int(d["reward"]), 1));
				c.A.PresentNew = true;
			}
			else
			{
				c.A.AlbumNew = true;
			}
			c.Reply["type"] = type;
			c.Reply["scene_id"] = Int(d["scene_id"]);
			c.Reply["chapter_id"] = Int(d["chapter_id"]);
			c.Reply["title_texture_name"] = Str(d["title_texture_name"]);
			c.Reply["banner_texture_name"] = Str(d["banner_texture_name"]);
			c.Reply["album_texture_name"] = Str(d["album_texture_name"]);
			c.Reply["accept_comment"] = Str(d["accept_comment"]);
			c.Changed = true;
		}

		// The text shown at the end of a serial-code scenario; 8005 unless this account opened it.
		static void SerialClearInfo(Call c)
		{
			int id = Int(c.Req["scerial_id"]);
			JsonNode d = Delivery(c, id);
			if (d == null || Int(d["type"]) != 2 || !Claimed(id))
			{
				c.Reply["error_code"] = SERIAL_CLEAR_ERROR;
				return;
			}
			c.Reply["scerial_detail"] = Str(d["clear_detail"]);
		}

		// ---- notices, events, banners ----

		static IEnumerable<JsonNode> CurrentNotices(Call c)
		{
			DateTime now = DateTime.Now;
			return Arr(c.Content["notices"]).Where(n => Date(n["start_date"]) <= now && now <= Date(n["close_date"]));
		}

		static JsonNode Event(Call c, int id)
		{
			return Arr(c.Content["events"]).FirstOrDefault(e => Int(e["event_id"]) == id);
		}

		static IEnumerable<JsonNode> OpenEvents(Call c)
		{
			DateTime now = DateTime.Now;
			return Arr(c.Content["events"]).Where(e => Date(e["open_date"]) <= now && now <= Date(e["close_date"]));
		}

		// The event's save position as EventReceiver and NoticeReceiver read it, or null.
		static JsonObject EventSave(Call c, int eventId)
		{
			if (!c.A.EventSaves.TryGetValue(eventId, out int[] s))
			{
				return null;
			}
			return new JsonObject { ["char_id"] = s[0], ["chapter_id"] = s[1], ["scene_id"] = s[2], ["command_id"] = s[3], ["voice_flg"] = s[4] };
		}

		// A notice with an event_id is an event notice (type 2): its event part comes from that event.
		static void InformationGet(Call c)
		{
			JsonArray list = new JsonArray();
			foreach (JsonNode n in CurrentNotices(c))
			{
				int eventId = Int(n["event_id"]);
				JsonNode e = eventId > 0 ? Event(c, eventId) : null;
				int type = e != null ? 2 : 1;
				JsonObject item = new JsonObject
				{
					["title"] = Str(n["title"]),
					["type"] = type,
					["event_id"] = e != null ? eventId : 0,
					["information_type"] = type,
					["first_chapter_id"] = Int(e?["first_chapter_id"]),
					["first_scene_id"] = Int(e?["first_scene_id"]),
					["start_date"] = Str(n["start_date"]),
					["open_date"] = Str(n["open_date"]),
					["close_date"] = Str(n["close_date"]),
					["information_file_name"] = Str(n["information_file_name"]),
					["information_text"] = Str(n["information_text"]),
					["information_link_title"] = Str(n["information_link_title"]),
					["information_link_url"] = Str(n["information_link_url"]),
					["event_file_name"] = Str(e?["event_file_name"]),
					["event_text"] = Str(e?["event_text"]),
					["event_link_title"] = Str(e?["event_link_title"]),
					["event_link_url"] = Str(e?["event_link_url"]),
				};
				if (e != null && EventSave(c, eventId) is JsonObject save)
				{
					item["save"] = save;
				}
				list.Add(item);
			}
			c.Reply["infomartion"] = list;
		}

		// Topics group by title; entries with a sub_title fold out; button_flg 1 = support button,
		// 2 = mail button.
		static void HelpGet(Call c)
		{
			c.Reply["help"] = new JsonArray(Arr(c.Content["help"]).Select(h => (JsonNode)new JsonObject
			{
				["title"] = Str(h["title"]),
				["sub_title"] = Str(h["sub_title"]),
				["text"] = Str(h["text"]),
				["banner_file_name"] = Str(h["banner_file_name"]),
				["link_title"] = Str(h["link_title"]),
				["link_url"] = Str(h["link_url"]),
				["button_flg"] = Int(h["button_flg"]),
			}).ToArray());
		}

		static void NoticeSeen(Call c)
		{
			foreach (JsonNode n in CurrentNotices(c))
			{
				int id = Int(n["id"]);
				if (!c.A.SeenNotices.Contains(id))
				{
					c.A.SeenNotices.Add(id);
				}
			}
			c.Changed = true;
		}

		static void EventGetSave(Call c)
		{
			JsonArray list = new JsonArray();
			JsonNode e = Event(c, Int(c.Req["event_id"]));
			if (e != null)
			{
				JsonObject item = new JsonObject
				{
					["event_id"] = Int(e["event_id"]),
					["event_file_name"] = Str(e["event_file_name"]),
					["first_chapter_id"] = Int(e["first_chapter_id"]),
					["first_scene_id"] = Int(e["first_scene_id"]),
					["event_text"] = Str(e["event_text"]),
					["start_date"] = Str(e["start_date"]),
					["open_date"] = Str(e["open_date"]),
					["close_date"] = Str(e["close_date"]),
				};
				if (EventSave(c, Int(e["event_id"])) is JsonObject save)
				{
					item["save"] = save;
				}
				list.Add(item);
			}
			c.Reply["event"] = list;
		}

		static void EventSetSave(Call c)
		{
			JsonObject r = c.Req;
			c.A.EventSaves[Int(r["event_id"])] = new[] { Int(r["char_id"]), Int(r["chapter_id"]), Int(r["scene_id"]), Int(r["command_id"]), Int(r["voice_flg"]) };
			c.Changed = true;
		}

		// char_detail holds one text per character.
		static void EventClearInfo(Call c)
		{
			JsonNode e = Event(c, Int(c.Req["event_id"]));
			if (e == null)
			{
				c.Reply["error_code"] = EVENT_CLEAR_ERROR;
				return;
			}
			JsonArray details = Arr(e["char_detail"]);
			int chara = Int(c.Req["char_id"]) - Offset;
			c.Reply["event_detail"] = Str(e["clear_detail"]);
			c.Reply["char_detail"] = chara >= 0 && chara < details.Count ? Str(details[chara]) : "";
		}

		static void TopGet(Call c)
		{
			JsonArray banners = Arr(c.Content["banners"]);
			c.Reply["present_new_icon"] = c.A.PresentNew && Kari.m_PresentsInfoList.Count > 0 ? 1 : 0;
			c.Reply["album_new_icon"] = c.A.AlbumNew ? 1 : 0;
			c.Reply["information_new_icon"] = CurrentNotices(c).Any(n => !c.A.SeenNotices.Contains(Int(n["id"]))) ? 1 : 0;
			c.Reply["save_flg"] = Kari.m_SaveInfoList.Count > 0 ? 1 : 0;
			c.Reply["event_id"] = IntArray(banners.Select(b => Int(b["event_id"])));
			c.Reply["top_file_name"] = new JsonArray(banners.Select(b => (JsonNode)Str(b["top_file_name"])).ToArray());
			c.Reply["information_type"] = IntArray(banners.Select(b => Int(b["information_type"])));
			c.Reply["information_link_url"] = new JsonArray(banners.Select(b => (JsonNode)Str(b["information_link_url"])).ToArray());
			c.Reply["direct_link_flg"] = new JsonArray(banners.Select(b => (JsonNode)Str(b["direct_link_flg"])).ToArray());
		}

		// ---- helpers ----

		static JsonObject LoadContent()
		{
			return JsonNode.Parse(File.ReadAllText(Path.Combine(s_DataFolder, "server", "content.json"))).AsObject();
		}

		static JsonObject Error(int code)
		{
			return new JsonObject { ["error_code"] = code };
		}

		// HMAC-SHA256 in lower-case hex, as BaseReceiver.HashSha256 computes it.
		static string Hmac(string key, string text)
		{
			return Convert.ToHexStringLower(HMACSHA256.HashData(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(text)));
		}

		static string Str(JsonNode node)
		{
			if (node is JsonValue v)
			{
				return v.TryGetValue(out string s) ? s : v.ToJsonString();
			}
			return "";
		}

		static int Int(JsonNode node)
		{
			if (node is JsonValue v)
			{
				if (v.TryGetValue(out double d))
				{
					return (int)d;
				}
				if (v.TryGetValue(out string s) && int.TryParse(s, out int i))
				{
					return i;
				}
			}
			return 0;
		}

		static bool Bool(JsonNode node)
		{
			return node is JsonValue v && v.TryGetValue(out bool b) && b;
		}

		static JsonArray Arr(JsonNode node)
		{
			return node as JsonArray ?? new JsonArray();
		}

		// An array of numbers, one number, or a comma-separated string ("1,2") as a list.
		static List<int> IntList(JsonNode node)
		{
			if (node is JsonArray a)
			{
				return a.Select(Int).ToList();
			}
			if (node is JsonValue v && v.TryGetValue(out string s))
			{
				return s.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x.Trim(), CultureInfo.InvariantCulture)).ToList();
			}
			return node == null ? new List<int>() : new List<int> { Int(node) };
		}

		static JsonArray IntArray(IEnumerable<int> values)
		{
			return new JsonArray(values.Select(v => (JsonNode)v).ToArray());
		}

		static DateTime Date(JsonNode node)
		{
			return DateTime.ParseExact(Str(node), DATE_FORMAT, CultureInfo.InvariantCulture);
		}
	}
}
