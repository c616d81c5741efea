// Stand-in for the game server's database: the accounts (keyed by app_key) and what they own, kept in
// one JSON state file that is written after every change and read back at start.
// The serial-code deliveries, presents, album info and save infos of an account are the project's own
// KariServer types (src/KariServer/KariServerManager.cs, see KariLink.cs); while a request is served they
// are the lists of KariServerManager.Instance (see GameServer.Bind).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Server
{
	internal sealed class Account
	{
		public int UserId;

		// Names as the client sent them (URL-escaped); the client's setters unescape what it gets back.
		public string SurName = "";
		public string FirstName = "";
		public string PetName = "";

		// Settings as last sent with transfer/create/.
		public int BgmVol;
		public int SeVol;
		public int VoiceVol;
		public int TextSpeed;

		public int FreeTickets;
		public int PaidTickets;

		public List<int> Movies = new List<int>();

		// Save slot id -> intimacy sent with that save.
		public Dictionary<int, int> SaveIntimacy = new Dictionary<int, int>();

		// Last save/set_auto/ as sent: char_id, chapter_id, scene_id, command_id, voice_flg, prologue_flg.
		public int[] AutoSave;

		// Event id -> event/set_save/ as sent: char_id, chapter_id, scene_id, command_id, voice_flg.
		public Dictionary<int, int[]> EventSaves = new Dictionary<int, int[]>();

		// New-icon flags of the home footer.
		public bool PresentNew;
		public bool AlbumNew;
		public List<int> SeenNotices = new List<int>();

		// Next user_present_id; the starter presents use 10..29.
		public int NextPresentId = 30;

		// Takeover code issued by transfer/create/ (hash = HMAC-SHA256 with empty key of code+password).
		public string TransferCode;
		public string TransferHash;
		public DateTime TransferUntil;

		// Wrong transfer/auth/ tries made from this account, and the lock they led to.
		public int TransferFails;
		public DateTime TransferLockUntil;

		[JsonIgnore] public List<SerialCodeInfo> Serial;
		[JsonIgnore] public List<PresentsInfo> Presents;
		[JsonIgnore] public List<AlbumInfo> Album;
		[JsonIgnore] public List<SaveInfo> Saves;

		// Stored forms of the KariServer lists.
		public List<int[]> SerialState
		{
			get { return Serial.Select(s => new[] { s.iId, s.bAcquiredFlag ? 1 : 0 }).ToList(); }
			set { Serial = value.Select(a => new SerialCodeInfo(a[0], a[1] != 0)).ToList(); }
		}

		public List<int[]> PresentState
		{
			get { return Presents.Select(p => new[] { p.iId, p.iItemId, p.iNum }).ToList(); }
			set { Presents = value.Select(a => new PresentsInfo(a[0], a[2], a[1])).ToList(); }
		}

		public List<AlbumInfo> AlbumState
		{
			get { return Album; }
			set { Album = value; }
		}

		// m_iCharId is kept as the client-side id the SaveInfo constructor makes.
		public List<int[]> SaveState
		{
			get
			{
				return Saves.Select(s => new[] { s.m_iId, s.m_iChapterId, s.m_iSectionId, s.m_iCommandId, s.m_iCharId, s.m_iVoiceFlag, s.m_iPrologueFlag }).ToList();
			}
			set
			{
				Saves = value.Select(a =>
				{
					SaveInfo s = new SaveInfo(a[0], a[1], a[2], a[3], 0, a[5], a[6]);
					s.m_iCharId = a[4];
					return s;
				}).ToList();
			}
		}
	}

	internal sealed class State
	{
		public int NextUserId = 1;

		// app_key -> user id; 0 marks a key whose account was taken over by another device.
		public Dictionary<string, int> Keys = new Dictionary<string, int>();

		public Dictionary<int, Account> Accounts = new Dictionary<int, Account>();

		// "<scerial_id>:<code>" -> the users who entered it.
		public Dictionary<string, List<int>> UsedCodes = new Dictionary<string, List<int>>();

		// Purchase order ids already credited.
		public List<string> UsedOrders = new List<string>();

		static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

		public static State Load(string file)
		{
			if (!File.Exists(file))
			{
				return new State();
			}
			return JsonSerializer.Deserialize<State>(File.ReadAllText(file), Options);
		}

		public void Save(string file)
		{
			string folder = Path.GetDirectoryName(Path.GetFullPath(file));
			Directory.CreateDirectory(folder);
			string temp = file + ".tmp";
			File.WriteAllText(temp, JsonSerializer.Serialize(this, Options));
			File.Move(temp, file, true);
		}
	}
}
