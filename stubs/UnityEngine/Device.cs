// Stands in for Unity's device services: Application (data folder, platform, OpenURL, Quit and
// the frame-rate settings; the scene half is in core's file), Screen, SleepTimeout, SystemInfo,
// Handheld and their enums. The device is a portrait Android phone of 750x1334 pixels.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5,
	}

	public enum FullScreenMovieControlMode
	{
		Full = 0,
		Minimal = 1,
		CancelOnInput = 2,
		Hidden = 3,
	}

	public static partial class Application
	{
		static string s_PersistentDataPath;

		// The folder from the environment setting UNITY_DATA_PATH, or "savedata" under the current
		// directory; tests set their own. Created when missing.
		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
				{
					string env = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
					s_PersistentDataPath = Path.GetFullPath(string.IsNullOrEmpty(env) ? "savedata" : env);
				}
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
			set
			{
				s_PersistentDataPath = value == null ? null : Path.GetFullPath(value);
			}
		}

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static int targetFrameRate { get; set; } = -1;

		public static bool runInBackground { get; set; }

		// The last URL given to OpenURL, for tests.
		public static string lastOpenedURL;

		// Set by Quit; the host ends its frame loop when it sees it.
		public static bool quitRequested;

		public static void OpenURL(string url)
		{
			lastOpenedURL = url;
			Console.WriteLine("OpenURL " + url);
		}

		public static void Quit()
		{
			quitRequested = true;
		}
	}

	public static class Screen
	{
		static ScreenOrientation s_Orientation = ScreenOrientation.Portrait;

		public static int width { get { return 750; } }

		public static int height { get { return 1334; } }

		// The requested orientation; under AutoRotation the device, held upright, is in portrait.
		public static ScreenOrientation orientation
		{
			get { return s_Orientation == ScreenOrientation.AutoRotation ? ScreenOrientation.Portrait : s_Orientation; }
			set { s_Orientation = value; }
		}

		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Stand-in Android device"; } }

		public static string operatingSystem { get { return "Android OS (stand-in)"; } }
	}

	public static class Handheld
	{
		// No movie player here: prints what it was asked to play and returns at once.
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			Console.WriteLine("PlayFullScreenMovie " + path + " " + bgColor + " " + controlMode);
			return true;
		}
	}
}
