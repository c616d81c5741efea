// Stand-in for Unity's player loop, driven by host/ and tests: the frame (Step), the engine messages
// (Awake, OnEnable, Start, Update, OnDisable, OnDestroy, OnApplicationPause/Quit, SendMessage), coroutines,
// deferred Destroy, Instantiate, scene loading, and the placeholder content of scenes (Fill).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Engine
	{
		// Set by the host: creates the objects of the scene with this build index (called in building mode).
		public static Action<int> SceneBuilder;

		// Scene names by build index, for Application.LoadLevel(string).
		public static string[] SceneNames;

		// Exceptions thrown by messages and coroutines (and failed scene loads), with their stacks.
		public static readonly List<string> Errors = new List<string>();

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<Component> built = new List<Component>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		internal static int pendingLevel = -1;
		static bool building;
		static int fillDepth;

		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const int FillDepthLimit = 4;

		// All live GameObjects, in creation order.
		public static IEnumerable<GameObject> Objects
		{
			get { return objects.FindAll(o => !o.destroyed); }
		}

		// The components an object holds now (unlike GetComponents, never adds to a placeholder).
		public static Component[] ComponentsOf(GameObject go)
		{
			return go.components.ToArray();
		}

		// One frame: time, Start of new behaviours, Update, coroutine resumes, end-of-frame waits,
		// pending destroys, pending level load.
		public static void Step()
		{
			Time.frameCount++;
			Time.deltaTime = Time.FrameSeconds * Time.timeScale;
			Time.time += Time.deltaTime;

			RunStarts();

			foreach (GameObject go in objects.ToArray())
			{
				foreach (Component c in go.components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b != null && b.started && b.m_enabled && !b.destroyed && go.activeInHierarchy)
					{
						Call(b, "Update");
					}
				}
			}

			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!co.stopped && !co.finished && co.yieldFrame < Time.frameCount && Ready(co))
				{
					Advance(co);
				}
			}

			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!co.stopped && !co.finished && co.waitFor is WaitForEndOfFrame)
				{
					Advance(co);
				}
			}

			ProcessDestroys();

			if (pendingLevel >= 0)
			{
				BuildScene(pendingLevel);
			}
		}

		// Loads a scene now: destroys every object not kept by DontDestroyOnLoad, sets loadedLevel, runs
		// SceneBuilder in building mode, then Awake and OnEnable for the active components it built.
		public static void BuildScene(int index)
		{
			pendingLevel = -1;
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad)
				{
					DestroyNow(go);
				}
			}
			ProcessDestroys();

			Application.loadedLevel = index;
			building = true;
			built.Clear();
			try
			{
				if (SceneBuilder != null)
				{
					SceneBuilder(index);
				}
			}
			catch (Exception e)
			{
				Error("scene " + index, e);
			}
			finally
			{
				building = false;
			}
			Component[] made = built.ToArray();
			built.Clear();
			foreach (Component c in made)
			{
				if (!c.destroyed && !c.awoken && c.gameObject.activeInHierarchy)
				{
					Awaken(c);
				}
			}
		}

		// Destroys everything and clears all state (time back to 0); SceneBuilder and SceneNames stay.
		public static void Reset()
		{
			pendingLevel = -1;
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && go.transform.parent == null)
				{
					DestroyNow(go);
				}
			}
			ProcessDestroys();
			objects.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			built.Clear();
			building = false;
			fillDepth = 0;
			Application.quitRequested = false;
			Time.time = 0f;
			Time.deltaTime = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Application.loadedLevel = 0;
			Errors.Clear();
		}

		// OnApplicationPause(bool) to every awake component.
		public static void ApplicationPause(bool paused)
		{
			foreach (Component c in AwakeComponents())
			{
				MethodInfo m = FindMethod(c.GetType(), "OnApplicationPause", true, paused);
				if (m != null)
				{
					Invoke(c, m, m.GetParameters().Length == 1 ? new object[] { paused } : new object[0]);
				}
			}
		}

		// OnApplicationQuit to every awake component (the host calls it when it ends the program).
		public static void ApplicationQuit()
		{
			foreach (Component c in AwakeComponents())
			{
				Call(c, "OnApplicationQuit");
			}
		}

		static List<Component> AwakeComponents()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in objects.ToArray())
			{
				foreach (Component c in go.components)
				{
					if (c.awoken && !c.destroyed)
					{
						list.Add(c);
					}
				}
			}
			return list;
		}

		internal static void Error(string where, Exception e)
		{
			string text = e == null ? where : where + ": " + e;
			Console.Error.WriteLine(text);
			Errors.Add(text);
		}

		// ---- objects and components

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static bool IsConcreteComponent(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters
				&& t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (!IsConcreteComponent(type) || type == typeof(Transform))
			{
				throw new ArgumentException("AddComponent: cannot add " + type);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = go;
			go.components.Add(c);
			if (building)
			{
				built.Add(c);
			}
			if (go.placeholder)
			{
				Fill(c);
			}
			if (!building && go.activeInHierarchy)
			{
				Awaken(c);
			}
			return c;
		}

		static void Awaken(Component c)
		{
			c.awoken = true;
			Call(c, "Awake");
			Behaviour b = c as Behaviour;
			if (b != null && b.m_enabled && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				Call(b, "OnEnable");
			}
		}

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (GameObject go in objects.ToArray())
				{
					foreach (Component c in go.components.ToArray())
					{
						Behaviour b = c as Behaviour;
						if (b != null && !b.started && b.awoken && b.m_enabled && !b.destroyed && go.activeInHierarchy)
						{
							b.started = true;
							any = true;
							Call(b, "Start");
						}
					}
				}
			}
		}

		static void Collect(GameObject go, List<GameObject> into, bool onlyActiveSelf)
		{
			into.Add(go);
			foreach (Transform child in go.transform.children)
			{
				if (!onlyActiveSelf || child.gameObject.m_active)
				{
					Collect(child.gameObject, into, onlyActiveSelf);
				}
			}
		}

		// Called after go's own active flag or parent changed; before = its activeInHierarchy before that.
		internal static void ActiveChanged(GameObject go, bool before)
		{
			bool after = go.activeInHierarchy;
			if (before == after || go.destroyed)
			{
				return;
			}
			List<GameObject> list = new List<GameObject>();
			Collect(go, list, true);
			foreach (GameObject o in list)
			{
				foreach (Component c in o.components.ToArray())
				{
					if (c.destroyed)
					{
						continue;
					}
					Behaviour b = c as Behaviour;
					if (after)
					{
						if (!o.activeInHierarchy)
						{
							continue;
						}
						if (!c.awoken)
						{
							if (!building)
							{
								Awaken(c);
							}
							else if (!built.Contains(c))
							{
								built.Add(c);
							}
						}
						else if (b != null && b.m_enabled)
						{
							Call(b, "OnEnable");
						}
					}
					else
					{
						if (c.awoken && b != null && b.m_enabled)
						{
							Call(b, "OnDisable");
						}
						if (c is MonoBehaviour)
						{
							StopCoroutines((MonoBehaviour)c, null, true);
						}
					}
				}
			}
		}

		internal static Object[] FindObjects(Type type, bool firstOnly)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in objects)
			{
				if (go.destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.components)
				{
					if (!c.destroyed && type.IsInstanceOfType(c))
					{
						found.Add(c);
					}
				}
				if (firstOnly && found.Count > 0)
				{
					break;
				}
			}
			return found.ToArray();
		}

		// ---- destroy

		internal static void Destroy(Object obj)
		{
			if ((object)obj != null && !obj.destroyed && !pendingDestroy.Contains(obj))
			{
				pendingDestroy.Add(obj);
			}
		}

		static void ProcessDestroys()
		{
			while (pendingDestroy.Count > 0)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list)
				{
					DestroyNow(o);
				}
			}
			objects.RemoveAll(o => o.destroyed);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				List<GameObject> list = new List<GameObject>();
				Collect(go, list, false);
				List<bool> active = list.ConvertAll(o => o.activeInHierarchy);
				for (int i = 0; i < list.Count; i++)
				{
					foreach (Component c in list[i].components.ToArray())
					{
						if (active[i] && c.awoken && c is Behaviour && ((Behaviour)c).m_enabled)
						{
							Call(c, "OnDisable");
						}
					}
				}
				foreach (GameObject o in list)
				{
					foreach (Component c in o.components.ToArray())
					{
						if (c.awoken)
						{
							Call(c, "OnDestroy");
						}
						if (c is MonoBehaviour)
						{
							StopCoroutines((MonoBehaviour)c, null, true);
						}
						c.destroyed = true;
					}
					o.destroyed = true;
				}
				Transform p = go.transform.m_parent;
				if (p != null)
				{
					p.children.Remove(go.transform);
					go.transform.m_parent = null;
				}
			}
			else if (comp != null)
			{
				// Destroying a Transform is ignored here without any message; Unity instead logs
				// an error that the Transform can't be destroyed and that Destroy should be called
				// on the GameObject.
				if (comp is Transform)
				{
					return;
				}
				Behaviour b = comp as Behaviour;
				if (b != null && b.awoken && b.m_enabled && comp.gameObject.activeInHierarchy)
				{
					Call(b, "OnDisable");
				}
				if (comp.awoken)
				{
					Call(comp, "OnDestroy");
				}
				if (comp is MonoBehaviour)
				{
					StopCoroutines((MonoBehaviour)comp, null, true);
				}
				comp.gameObject.components.Remove(comp);
				comp.destroyed = true;
			}
			else
			{
				obj.destroyed = true;
			}
		}

		// ---- messages

		static readonly object[] NoArgs = new object[0];

		// Methods of that name on the type and its bases (any visibility), most derived first.
		static MethodInfo[] Candidates(Type type, string name)
		{
			MethodInfo[] found;
			if (!methodCache.TryGetValue((type, name), out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(Declared))
					{
						if (m.Name == name && !m.IsGenericMethodDefinition)
						{
							list.Add(m);
						}
					}
				}
				found = list.ToArray();
				methodCache[(type, name)] = found;
			}
			return found;
		}

		// With an argument: a one-parameter method that takes it, else a parameterless one. Without: parameterless only.
		static MethodInfo FindMethod(Type type, string name, bool hasArg, object arg)
		{
			MethodInfo zero = null;
			foreach (MethodInfo m in Candidates(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
				{
					if (!hasArg)
					{
						return m;
					}
					if (zero == null)
					{
						zero = m;
					}
				}
				else if (hasArg && ps.Length == 1
					&& (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
				{
					return m;
				}
			}
			return zero;
		}

		static void Invoke(Component c, MethodInfo m, object[] args)
		{
			object result;
			try
			{
				result = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Error(c.GetType().Name + "." + m.Name, e);
				return;
			}
			IEnumerator routine = result as IEnumerator;
			if (routine != null && c is MonoBehaviour)
			{
				StartCoroutine((MonoBehaviour)c, routine);
			}
		}

		// An engine message without argument; a method returning IEnumerator (IEnumerator Start) runs as a coroutine.
		internal static void Call(Component c, string name)
		{
			MethodInfo m = FindMethod(c.GetType(), name, false, null);
			if (m != null)
			{
				Invoke(c, m, NoArgs);
			}
		}

		internal static void SendMessage(GameObject go, string name, bool hasArg, object arg)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MethodInfo m = FindMethod(c.GetType(), name, hasArg, arg);
				if (m != null)
				{
					received = true;
					Invoke(c, m, m.GetParameters().Length == 1 ? new object[] { arg } : NoArgs);
				}
			}
			if (!received)
			{
				Console.Error.WriteLine("SendMessage " + name + " has no receiver on " + go.name);
			}
		}

		// ---- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				Error("StartCoroutine: routine is null", null);
				return null;
			}
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + owner.gameObject.name + "' is inactive");
				return null;
			}
			Coroutine co = new Coroutine();
			co.owner = owner;
			co.routine = routine;
			co.methodName = MethodNameOf(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		// The iterator class of "IEnumerator Foo()" is named "<Foo>d__N".
		static string MethodNameOf(IEnumerator routine)
		{
			string n = routine.GetType().Name;
			int open = n.IndexOf('<');
			int close = n.IndexOf('>');
			return open >= 0 && close > open ? n.Substring(open + 1, close - open - 1) : n;
		}

		// Runs the enumerator up to its next yield and records what it waits for.
		static void Advance(Coroutine co)
		{
			while (true)
			{
				bool more;
				try
				{
					more = co.routine.MoveNext();
				}
				catch (Exception e)
				{
					Error("coroutine " + co.owner.GetType().Name + "." + co.methodName, e);
					co.stopped = true;
					coroutines.Remove(co);
					return;
				}
				if (co.stopped)
				{
					return;
				}
				if (!more)
				{
					Finish(co);
					return;
				}
				object y = co.routine.Current;
				co.waitFor = y;
				co.yieldFrame = Time.frameCount;
				if (y is WaitForSeconds)
				{
					co.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
				}
				Coroutine inner = y as Coroutine;
				if (inner != null)
				{
					if (inner.finished)
					{
						continue;
					}
					inner.waiters.Add(co);
				}
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.finished = true;
			coroutines.Remove(co);
			Coroutine[] waiters = co.waiters.ToArray();
			co.waiters.Clear();
			foreach (Coroutine w in waiters)
			{
				if (!w.stopped && !w.finished && w.waitFor == co)
				{
					Advance(w);
				}
			}
		}

		static bool Ready(Coroutine co)
		{
			object y = co.waitFor;
			if (y is WaitForSeconds)
			{
				return Time.time >= co.waitUntil;
			}
			if (y is WaitForEndOfFrame || y is Coroutine)
			{
				return false;
			}
			if (y is WWW)
			{
				return ((WWW)y).isDone;
			}
			if (y is AsyncOperation)
			{
				return ((AsyncOperation)y).isDone;
			}
			return true;
		}

		// what: the IEnumerator, the Coroutine or the method name; all: every coroutine of the owner.
		internal static void StopCoroutines(MonoBehaviour owner, object what, bool all)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				// A string matches any of the owner's coroutines whose iterator method has that
				// name, whichever way it was started; Unity's StopCoroutine(string) stops only
				// coroutines that were started by name.
				if (co.owner == (object)owner
					&& (all || co.routine == what || co == (object)what || (what is string && co.methodName == (string)what)))
				{
					co.stopped = true;
					coroutines.Remove(co);
				}
			}
		}

		// ---- Instantiate

		// The copy is a root object at the original's world position (or at the position given).
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject;
			if (src == null && original is Component)
			{
				src = ((Component)original).gameObject;
			}
			if (src == null)
			{
				throw new ArgumentException("Instantiate: only GameObjects and components can be copied");
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(src, null, map);
			copy.name = src.name + "(Clone)";
			copy.transform.localPosition = position ?? src.transform.position;
			copy.transform.localRotation = rotation ?? src.transform.rotation;
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map, true);
				}
			}
			List<GameObject> list = new List<GameObject>();
			Collect(copy, list, false);
			foreach (GameObject o in list)
			{
				foreach (Component c in o.components.ToArray())
				{
					if (building)
					{
						built.Add(c);
					}
					else if (!c.destroyed && !c.awoken && o.activeInHierarchy)
					{
						Awaken(c);
					}
				}
			}
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name);
			go.m_active = src.m_active;
			go.placeholder = src.placeholder;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localScale = src.transform.localScale;
			go.transform.localRotation = src.transform.localRotation;
			if (parent != null)
			{
				go.transform.m_parent = parent;
				parent.children.Add(go.transform);
			}
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_gameObject = go;
				go.components.Add(nc);
				map[c] = nc;
				if (c is Behaviour)
				{
					((Behaviour)nc).m_enabled = ((Behaviour)c).m_enabled;
				}
			}
			foreach (Transform child in src.transform.children)
			{
				CloneTree(child.gameObject, go.transform, map);
			}
			return go;
		}

		// Copies the fields below the engine's own base types. For a component, readonly fields keep the value
		// its constructor gave (as Unity, which does not serialize them); [NonSerialized] fields are skipped.
		static void CopyFields(object src, object dst, Dictionary<object, object> map, bool component)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					// Unity's Instantiate copies only serialized fields. There, private fields
					// without [SerializeField], delegates and dictionaries get the values their
					// initializers give. This stub copies every non-readonly, non-[NonSerialized]
					// field whatever its visibility. Delegates are rebound to the copy, and other
					// reference types, such as dictionaries, stay shared with the original.
					if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || (component && f.IsInitOnly))
					{
						continue;
					}
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		// Engine objects inside the copy are mapped to their copies, others kept; arrays, lists and the
		// project's [Serializable] classes are copied deeply; delegates bound to copied objects are rebound.
		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null)
			{
				return null;
			}
			object mapped;
			if (map.TryGetValue(v, out mapped))
			{
				return mapped;
			}
			Type t = v.GetType();
			if (v is Object || v is string || t.IsValueType)
			{
				return v;
			}
			Array a = v as Array;
			if (a != null)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++)
				{
					na.SetValue(CopyValue(a.GetValue(i), map), i);
				}
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (object item in (IList)v)
				{
					nl.Add(CopyValue(item, map));
				}
				return nl;
			}
			Delegate d = v as Delegate;
			if (d != null)
			{
				Delegate result = null;
				foreach (Delegate part in d.GetInvocationList())
				{
					object target;
					if (part.Target != null && map.TryGetValue(part.Target, out target))
					{
						result = Delegate.Combine(result, Delegate.CreateDelegate(t, target, part.Method));
					}
					else
					{
						result = Delegate.Combine(result, part);
					}
				}
				return result;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System")))
			{
				object n = RuntimeHelpers.GetUninitializedObject(t);
				map[v] = n;
				CopyFields(v, n, map, false);
				return n;
			}
			return v;
		}

		// ---- placeholders

		// Gives each null serialized reference field of c (public or [SerializeField], declared below
		// MonoBehaviour) of type GameObject, a concrete Component type, or an array of them that is already
		// sized, a new active placeholder child named after the field (array: name + index) holding that component.
		public static void Fill(Component c)
		{
			// Unity has no counterpart to this. An unassigned serialized reference there compares
			// equal to null and no object is ever created for it.
			if (fillDepth >= FillDepthLimit)
			{
				return;
			}
			fillDepth++;
			try
			{
				for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(Declared))
					{
						if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)))
						{
							continue;
						}
						Type ft = f.FieldType;
						if (ft.IsArray && Fillable(ft.GetElementType()))
						{
							Array a = (Array)f.GetValue(c);
							if (a == null)
							{
								continue;
							}
							for (int i = 0; i < a.Length; i++)
							{
								if (a.GetValue(i) == null)
								{
									a.SetValue(MakeChild(c, f.Name + i, ft.GetElementType()), i);
								}
							}
						}
						else if (Fillable(ft) && f.GetValue(c) == null)
						{
							f.SetValue(c, MakeChild(c, f.Name, ft));
						}
					}
				}
			}
			finally
			{
				fillDepth--;
			}
		}

		static bool Fillable(Type t)
		{
			return t == typeof(GameObject) || IsConcreteComponent(t);
		}

		static object MakeChild(Component owner, string name, Type type)
		{
			GameObject go = new GameObject(name);
			go.placeholder = true;
			go.transform.SetParent(owner.transform, false);
			if (type == typeof(GameObject))
			{
				return go;
			}
			if (type == typeof(Transform))
			{
				return go.transform;
			}
			return go.AddComponent(type);
		}
	}
}
