// Stand-in for the scene part of UnityEngine.Application: LoadLevel takes effect at the end of the frame
// (Engine.Step); the other Application members are in another file.
using System;

namespace UnityEngine
{
	public static partial class Application
	{
		// Build index of the current scene.
		public static int loadedLevel { get; internal set; }

		public static void LoadLevel(int index)
		{
			if (Engine.SceneNames == null || index < 0 || index >= Engine.SceneNames.Length)
			{
				Engine.Error("Application.LoadLevel: no scene at index " + index, null);
				return;
			}
			Engine.pendingLevel = index;
		}

		public static void LoadLevel(string name)
		{
			int index = Engine.SceneNames == null ? -1 : Array.IndexOf(Engine.SceneNames, name);
			if (index < 0)
			{
				Engine.Error("Application.LoadLevel: no scene named " + name, null);
				return;
			}
			Engine.pendingLevel = index;
		}
	}
}
