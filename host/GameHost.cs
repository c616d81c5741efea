// The host: plays Unity's part for the game's code and no more. It starts the server stand-in,
// points the code's URLs at it (WWW.Proxy), creates the persistent objects of the first scene,
// builds each scene from its table (SceneTable.cs), runs frames and carries out the player's typed
// commands. Tests drive the same class in-process.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using UnityEngine;

public partial class GameHost
{
	static readonly Assembly s_Game = typeof(Applications).Assembly;

	public string DataFolder { get; private set; }

	// The game's data folder (persistentDataPath): the setting UNITY_DATA_PATH, else "savedata";
	// a fresh folder is a first launch. The server keeps its accounts in a file beside it.
	public void Boot(string persistentPath)
	{
		Engine.Reset();
		if (persistentPath != null) {
			Application.persistentDataPath = persistentPath;
		}
		string device = Application.persistentDataPath;
		PlayerPrefs.Reset();
		DataFolder = FindDataFolder();
		Server.GameServer.Stop();
		string url = Server.GameServer.Start(DataFolder, device.TrimEnd('/', '\\') + ".server.json");
		WWW.Proxy = new WebProxy(url);

		Visited.Clear();
		Engine.SceneNames = SceneNames;
		Engine.SceneBuilder = Build;
		Engine.BuildScene(0);
	}

	public void Shutdown()
	{
		Engine.ApplicationQuit();
		PlayerPrefs.Save();
		Server.GameServer.Stop();
	}

	public bool QuitRequested
	{
		get { return Application.quitRequested; }
	}

	public string SceneName
	{
		get { return SceneNames[Application.loadedLevel]; }
	}

	public void Frame()
	{
		Engine.Step();
	}

	// Runs frames for this much game time; frames run while a web request is under way don't count.
	public void Wait(float seconds)
	{
		for (int frames = (int)(seconds * 60f); frames > 0 && !QuitRequested; ) {
			if (WWW.InFlight > 0) {
				System.Threading.Thread.Sleep(1);
			}
			else {
				frames--;
			}
			Frame();
		}
	}

	// Runs frames until the condition holds or the game time runs out (frames run while a web request
	// is under way don't count); says whether it held.
	public bool RunUntil(Func<bool> done, float seconds = 120f)
	{
		DateTime realEnd = DateTime.Now.AddSeconds(60);
		for (int frames = (int)(seconds * 60f); !done(); ) {
			if (frames <= 0 || DateTime.Now > realEnd || QuitRequested) {
				return false;
			}
			if (WWW.InFlight > 0) {
				System.Threading.Thread.Sleep(1);
			}
			else {
				frames--;
			}
			Frame();
		}
		return true;
	}

	// One typed line: tap Class.Method [arg] | type Object text (or slider value) | show | wait seconds | quit
	public string Exec(string line)
	{
		string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) {
			return "";
		}
		string rest = parts.Length > 1 ? parts[1] : "";
		try {
			switch (parts[0]) {
			case "tap":
				return Tap(rest);
			case "type":
				string[] t = rest.Split(new[] { ' ' }, 2);
				return Type(t[0], t.Length > 1 ? t[1] : "");
			case "show":
				return Show();
			case "wait":
				Wait(float.Parse(rest, CultureInfo.InvariantCulture));
				return "";
			case "quit":
				Application.Quit();
				return "";
			}
		}
		catch (Exception e) {
			return "error: " + e.Message;
		}
		return "unknown command: " + parts[0];
	}

	// What the button wired to that handler does: the handler on the active component.
	public string Tap(string target)
	{
		string[] parts = target.Split(new[] { ' ' }, 2);
		int dot = parts[0].LastIndexOf('.');
		string className = parts[0].Substring(0, dot);
		string methodName = parts[0].Substring(dot + 1);
		Component c = ActiveComponent(className);
		MonoBehaviour starter = c as MonoBehaviour;
		// A hidden window's OpenWindow: a button of the scene starts it (as the scenes start their windows).
		if (c == null && methodName == "OpenWindow") {
			c = Engine.Objects.Where(o => !o.activeInHierarchy).SelectMany(Engine.ComponentsOf).LastOrDefault(x => x.GetType().Name == className);
			starter = (MonoBehaviour)ActiveComponent(s_SceneClasses[Application.loadedLevel].Name);
		}
		if (c == null) {
			return "no active " + className;
		}
		MethodInfo m = null;
		for (System.Type t = c.GetType(); t != null && m == null; t = t.BaseType) {
			m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == (parts.Length > 1 ? 1 : 0));
		}
		if (m == null) {
			return "no method " + parts[0];
		}
		// A button the scene table wired to the handler is pressed as a finger presses it.
		UIButton button = parts.Length > 1 ? null : Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(Engine.ComponentsOf)
			.OfType<UIButton>().FirstOrDefault(b => b.onClick.Any(d => d.target == (object)c && d.methodName == methodName));
		if (button != null) {
			button.gameObject.SendMessage("OnPress", true);
			button.gameObject.SendMessage("OnPress", false);
			button.gameObject.SendMessage("OnClick");
			return "";
		}
		object[] args = parts.Length > 1 ? new[] { Convert(parts[1], m.GetParameters()[0].ParameterType) } : new object[0];
		object result = m.Invoke(c, args);
		if (result is IEnumerator) {
			starter.StartCoroutine((IEnumerator)result);
		}
		return "";
	}

	// Typing into the UIInput of that object, or dragging its slider to the value (0 to 1).
	public string Type(string objectName, string text)
	{
		Component[] found = Engine.Objects.Where(o => o.activeInHierarchy && o.name == objectName)
			.SelectMany(Engine.ComponentsOf).ToArray();
		UIInput input = found.OfType<UIInput>().FirstOrDefault();
		UIProgressBar slider = found.OfType<UIProgressBar>().FirstOrDefault();
		if (input != null) {
			input.value = text;
		}
		else if (slider != null) {
			slider.value = float.Parse(text, CultureInfo.InvariantCulture);
		}
		else {
			return "no input " + objectName;
		}
		return "";
	}

	// The screen as text: the active scene and the active labels' texts.
	public string Show()
	{
		StringBuilder sb = new StringBuilder("[" + SceneName + "]");
		foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy)) {
			foreach (UILabel label in Engine.ComponentsOf(go).OfType<UILabel>()) {
				if (label.enabled && !string.IsNullOrWhiteSpace(label.text) && !FadedOut(go)) {
					sb.Append('\n').Append(go.name).Append(": ").Append(label.text);
				}
			}
		}
		return sb.ToString();
	}

	// A window faded out: alpha 0 on the object or a parent, through a widget, a panel or a tween.
	static bool FadedOut(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent) {
			if (Engine.ComponentsOf(t.gameObject).Any(c => (c is UIRect r && r.alpha <= 0f) || (c is TweenAlpha a && a.value <= 0f))) {
				return true;
			}
		}
		return false;
	}

	public static Component ActiveComponent(string className)
	{
		foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy).Reverse()) {
			foreach (Component c in Engine.ComponentsOf(go)) {
				Behaviour b = c as Behaviour;
				if ((c.GetType().Name == className || c.GetType().FullName == className) && (b == null || b.enabled)) {
					return c;
				}
			}
		}
		return null;
	}

	static object Convert(string text, System.Type type)
	{
		if (type == typeof(string)) {
			return text;
		}
		if (type.IsEnum) {
			return Enum.Parse(type, text);
		}
		if (type == typeof(object)) {
			int i;
			return int.TryParse(text, out i) ? (object)i : text;
		}
		return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	// The repository's data/ folder: the setting GAME_DATA, else found above the program's folder.
	static string FindDataFolder()
	{
		string env = Environment.GetEnvironmentVariable("GAME_DATA");
		if (!string.IsNullOrEmpty(env)) {
			return Path.GetFullPath(env);
		}
		for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent) {
			if (File.Exists(Path.Combine(d.FullName, "data", "server", "content.json"))) {
				return Path.Combine(d.FullName, "data");
			}
		}
		throw new DirectoryNotFoundException("data/ not found; set GAME_DATA");
	}
}
