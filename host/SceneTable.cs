// The host's scene table: what each of the 17 build indices holds (no scene file exists). Each
// scene is its scene class on a blank placeholder object; the engine stand-in gives the children and
// components the code asks for. Only what a placeholder can't give is set here.
using System;
using System.Linq;
using UnityEngine;

public partial class GameHost
{
	public static readonly string[] SceneNames = {
		"InitializationLogo", "Album", "CharaIntroduction", "DataTakeOver", "EntryName", "Event",
		"GameToADV", "GameToVoiceDrama", "LoadingToDL", "SelectStart", "TicketsBuy", "Title",
		"TopToHome", "Notice", "Help", "CharaSelect", "VoicePartStartSelect",
	};

	static readonly Type[] s_SceneClasses = {
		typeof(InitLogoScene), typeof(AlbumScene), typeof(CharaIntroductionScene), typeof(DataTakeOverScene),
		typeof(EntryNameScene), typeof(EventScene), typeof(GameToADVScene), typeof(GameToVoiceDramaScene),
		typeof(LoadingToDLScene), typeof(SelectStartScene), typeof(TicketBuyScene), typeof(TitleScene),
		typeof(TopToHomeScene), typeof(NoticeScene), typeof(HelpScene), typeof(CharaSelectScene),
		typeof(VoicePartStartSelectScene),
	};

	static GameObject Placeholder(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.placeholder = true;
		foreach (Type t in components) {
			go.AddComponent(t);
		}
		return go;
	}

	// A prefab the code instantiates: an inactive placeholder holding its window class.
	static void Prefab(GameObject go, Type component)
	{
		go.AddComponent(component);
		go.SetActive(false);
	}

	// The scenes loaded since the boot, in order.
	public static readonly System.Collections.Generic.List<string> Visited = new System.Collections.Generic.List<string>();

	static void Build(int index)
	{
		Visited.Add(SceneNames[index]);
		if (UnityEngine.Object.FindObjectOfType(typeof(Applications)) == null) {
			BuildPersistent();
		}
		GameObject root = Placeholder(SceneNames[index], s_SceneClasses[index]);
		// Wire<SceneName> and Wire<SceneName>_<part> (one per area of the table), in name order.
		string wire = "Wire" + SceneNames[index];
		foreach (System.Reflection.MethodInfo m in typeof(GameHost).GetMethods(System.Reflection.BindingFlags.Static
			| System.Reflection.BindingFlags.NonPublic).Where(m => m.Name == wire || m.Name.StartsWith(wire + "_")).OrderBy(m => m.Name)) {
			m.Invoke(null, new object[] { root });
		}
	}

	// The first scene's persistent objects: Applications and the singletons that send to it.
	static void BuildPersistent()
	{
		GameObject app = Placeholder("Applications", typeof(Applications), typeof(GpsManager),
			typeof(TableData.TebleManager), typeof(ServerManager), typeof(AssetbundleVerManager),
			typeof(SoundManager), typeof(MovieManager));
		DialogManager dialogs = app.transform.FindChild("SystemRoot/Camera/SystemDialogWindows").gameObject.AddComponent<DialogManager>();
		Prefab(dialogs.yesNoDialogSet, typeof(YesNoDialogSetWindow));
		Prefab(dialogs.yesNoDialog, typeof(YesNoDialogSetWindow));
		Prefab(dialogs.OkDialogSet, typeof(OkDialogSetWindow));
		CustomGoogleIABEventListener listener = Placeholder("CustomGoogleIABEventListener").AddComponent<CustomGoogleIABEventListener>();
		Set(listener, "m_SendObj", app);
		listener.transform.parent = app.transform;
	}

	// An array field the code doesn't size: n placeholders, filled like any other field.
	static Array Sized(Component c, string field, int n)
	{
		Array a = Array.CreateInstance(FieldOf(c, field).FieldType.GetElementType(), n);
		Set(c, field, a);
		Engine.Fill(c);
		return a;
	}

	static T Get<T>(object target, string field)
	{
		return (T)FieldOf(target, field).GetValue(target);
	}

	static void Set(object target, string field, object value)
	{
		FieldOf(target, field).SetValue(target, value);
	}

	// Points a reference field at an object of the scene; the placeholder made for it goes.
	static void Link(Component owner, string field, object target)
	{
		object old = FieldOf(owner, field).GetValue(owner);
		GameObject made = old is Component ? ((Component)old).gameObject : old as GameObject;
		if (made != null && made.transform.parent == owner.transform && !ReferenceEquals(old, target)) {
			made.SetActive(false);
			UnityEngine.Object.Destroy(made);
		}
		Set(owner, field, target);
	}

	static System.Reflection.FieldInfo FieldOf(object target, string field)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType) {
			System.Reflection.FieldInfo f = t.GetField(field, System.Reflection.BindingFlags.Instance
				| System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
			if (f != null) {
				return f;
			}
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}
}
