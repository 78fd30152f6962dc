// Engine stand-in: the player loop. Not part of the engine's API: the host drives it (scenes, frames,
// prefabs it registers) and the object model calls it for lifecycle messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// Builds the named scene's objects (one of SceneNames).
		public static Func<string, bool> SceneBuilder;
		/// The host's scene list, in build order (gives Application.loadedLevel).
		public static string[] SceneNames = new string[0];
		/// Where Debug.Log and the stand-ins' notices go.
		public static TextWriter Out = Console.Out;
		public const float FrameTime = 1f / 40f;
		public static int frame { get; private set; }
		public static bool quitRequested { get; internal set; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static readonly List<Action> later = new List<Action>();
		static string pendingLevel;
		static int loading;

		/// A fresh engine: no objects, no assets, time at zero, the given PlayerPrefs file.
		public static void Reset(string prefsFile = null)
		{
			foreach (GameObject go in objects.ToArray()) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			objects.Clear(); pendingDestroy.Clear(); assets.Clear();
			pendingLevel = null; loading = 0; later.Clear(); frame = 0; quitRequested = false;
			Time.Reset();
			Random.InitState(0);
			Input.Reset();
			Application.loadedLevelName = ""; Application.loadedLevel = -1;
			PlayerPrefs.Load(prefsFile);
			GoogleIAB.Reset();
			EtceteraAndroidManager.Reset();
		}

		#region Objects
		internal static void Register(GameObject go) { objects.Add(go); }
		internal static IEnumerable<GameObject> AllObjects() { return objects.Where(o => !o.destroyed).ToArray(); }
		internal static bool InScene(GameObject go) { return !go.transform.root.gameObject.isPrefab; }
		/// Every object of the loaded scenes, inactive ones too (the host's lookup by name).
		public static IEnumerable<GameObject> SceneObjects() { return AllObjects().Where(InScene); }

		/// A prefab asset: an object outside the scene, with no lifecycle, that Instantiate copies.
		public static GameObject NewPrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.isPrefab = true;
			return go;
		}
		/// Registers an asset that Resources.Load returns for this path.
		public static void RegisterAsset(string path, Object asset) { assets[path] = asset; }
		internal static Object Asset(string path) { Object o; return assets.TryGetValue(path, out o) ? o : null; }
		#endregion

		#region Messages
		/// The method a message of this name runs: the most derived declaration, private ones included.
		/// args: 0 = no parameter, 1 = one parameter (or none), -1 = none (or one).
		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			string key = type.FullName + ":" + name + ":" + args;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			foreach (int want in args == 1 ? new[] { 1, 0 } : args == 0 ? new[] { 0 } : new[] { 0, 1 })
			{
				for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == want && !m.IsGenericMethod);
				if (found != null) break;
			}
			methods[key] = found;
			return found;
		}
		/// Runs a method as the engine does: exceptions are logged, a returned IEnumerator runs as a coroutine.
		internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				object result = m.Invoke(mb, args);
				if (result is IEnumerator routine) return StartCoroutine(mb, routine, m.Name);
				return result;
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}
		/// Sends a lifecycle message to one behaviour when it has that method.
		internal static void Send(Behaviour b, string message, params object[] args)
		{
			if (!(b is MonoBehaviour mb) || b.destroyed) return;
			MethodInfo m = FindMethod(b.GetType(), message, args.Length);
			if (m != null) Call(mb, m, m.GetParameters().Length == 0 ? null : args);
		}
		static IEnumerable<Behaviour> Behaviours(IEnumerable<GameObject> gos)
		{
			return gos.SelectMany(g => g.components.OfType<Behaviour>()).ToArray();
		}
		/// Sends a message to every live behaviour (OnApplicationPause, OnApplicationQuit).
		public static void SendToAll(string message, params object[] args)
		{
			foreach (Behaviour b in Behaviours(AllObjects().Where(g => g.activeInHierarchy)))
				if (b.awoken && !b.destroyed) Send(b, message, args);
		}
		#endregion

		#region Lifecycle
		internal static void Awaken(Behaviour b)
		{
			if (loading > 0 || !InScene(b.gameObject)) return;
			if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) { b.enableSent = true; Send(b, "OnEnable"); }
		}
		internal static void Activated(GameObject go)
		{
			if (loading > 0 || !InScene(go)) return;
			foreach (Behaviour b in Behaviours(go.Hierarchy(false))) Awaken(b);
		}
		/// The objects below go (go included) that were active until go was switched off.
		static IEnumerable<GameObject> WasActive(GameObject go)
		{
			yield return go;
			foreach (Transform c in go.transform.children.ToArray())
				if (c.gameObject.activeSelf)
					foreach (GameObject g in WasActive(c.gameObject)) yield return g;
		}
		internal static void Deactivated(GameObject go)
		{
			if (!InScene(go)) return;
			foreach (Behaviour b in Behaviours(WasActive(go)))
			{
				// As the engine: no OnDisable for one switched off before its OnEnable came (a parent's
				// OnEnable switching a child off while the hierarchy is being switched on).
				if (b.awoken && b.enabled && b.enableSent) { b.enableSent = false; Send(b, "OnDisable"); }
				if (b is MonoBehaviour mb) mb.StopAllCoroutines();
			}
		}
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			Coroutine c = new Coroutine(owner, routine, name);
			owner.coroutines.Add(c);
			c.Step();
			return c;
		}
		#endregion

		#region Instantiate and Destroy
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return CloneAsset(original);
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject clone = CloneHierarchy(source, map);
			Func<object, object> remap = o => { object c; return o != null && map.TryGetValue(o, out c) ? c : o; };
			foreach (KeyValuePair<object, object> pair in map.ToArray())
				if (pair.Key is Component src) ((Component)pair.Value).CopyFrom(src, remap);
			clone.name = source.name + "(Clone)";
			if (position.HasValue) clone.transform.position = position.Value;
			if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			foreach (object o in map.Values) if (o is GameObject g) Register(g);
			if (clone.activeInHierarchy) Activated(clone);
			return original is Component ? (Object)map[original] : clone;
		}
		static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
		{
			GameObject clone = new GameObject(source.name, false);
			clone.layer = source.layer; clone.tag = source.tag;
			if (!source.activeSelf) clone.SetActive(false);
			map[source] = clone;
			map[source.transform] = clone.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go = clone;
				clone.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childClone = CloneHierarchy(child.gameObject, map);
				childClone.transform.parentInternal(clone.transform);
			}
			return clone;
		}
		/// Copies an asset (a material, a mesh): every field, as the engine copies its own objects.
		static Object CloneAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, o => o);
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static readonly Assembly engineAssembly = typeof(Engine).Assembly;

		/// Copies what the engine serializes: every field of the engine's own types; of the game's types
		/// the public and [SerializeField] fields. References into the copied hierarchy point at the copies.
		internal static void CopyFields(object source, object target, Func<object, object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				bool own = t.Assembly == engineAssembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (t == typeof(Behaviour) && f.Name != "isEnabled") continue;
					if (!own && (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) continue;
					f.SetValue(target, CopyValue(f.GetValue(source), map, own));
				}
			}
		}
		static object CopyValue(object value, Func<object, object> map, bool shallow)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
			if (value is Object) return map(value);
			if (value is Array a)
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, shallow), i);
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) copy.Add(CopyValue(item, map, shallow));
				return copy;
			}
			if (shallow || type.IsValueType || !type.IsDefined(typeof(SerializableAttribute), false) || value is Delegate) return value;
			object clone = memberwiseClone.Invoke(value, null);
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
				f.SetValue(clone, CopyValue(f.GetValue(value), map, false));
			return clone;
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}
		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) Deactivated(go);
				foreach (GameObject g in go.Hierarchy(true).ToArray())
				{
					foreach (Behaviour b in g.components.OfType<Behaviour>())
						if (b.awoken) Send(b, "OnDestroy");
					foreach (Component c in g.components) c.destroyed = true;
					g.destroyed = true;
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				objects.RemoveAll(o => o.destroyed);
			}
			else if (obj is Component c)
			{
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c is Behaviour b && b.awoken)
				{
					if (b.enabled && c.gameObject.activeInHierarchy) Send(b, "OnDisable");
					Send(b, "OnDestroy");
				}
				if (c is MonoBehaviour mb) mb.StopAllCoroutines();
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}
		#endregion

		#region Frames and scenes
		internal static void RequestLevel(string name) { pendingLevel = name; }
		/// Runs an action at the start of the next frame (a plugin's callback after its call returns).
		internal static void Later(Action action) { later.Add(action); }

		/// Loads a scene now: every object not kept with DontDestroyOnLoad goes, the host builds the
		/// scene, then its objects wake (Awake, OnEnable) as a loaded scene's do.
		public static void LoadScene(string name)
		{
			pendingLevel = null;
			if (Array.IndexOf(SceneNames, name) < 0) { Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings."); return; }
			foreach (GameObject go in AllObjects().Where(g => g.transform.parent == null && !g.keepOnLoad && !g.isPrefab).ToArray())
				DestroyNow(go);
			List<GameObject> before = AllObjects().ToList();
			loading++;
			try { SceneBuilder(name); }
			finally { loading--; }
			Application.loadedLevelName = name;
			Application.loadedLevel = Array.IndexOf(SceneNames, name);
			Debug.Log("Loaded scene " + name);
			foreach (GameObject go in AllObjects().Except(before).Where(g => g.transform.parent == null && g.activeInHierarchy).ToArray())
				Activated(go);
		}

		/// One frame: Start, Update, Invoke, coroutines, animators, LateUpdate, OnGUI, end-of-frame coroutines,
		/// destroys due, and a level load asked for during the frame.
		public static void Step()
		{
			frame++;
			Time.Advance(FrameTime);
			foreach (Action a in later.ToArray()) { later.Remove(a); a(); }
			GameObject[] live = AllObjects().Where(g => g.activeInHierarchy).ToArray();
			MonoBehaviour[] running = Behaviours(live).OfType<MonoBehaviour>().Where(b => b.awoken).ToArray();
			foreach (MonoBehaviour b in running)
				if (!b.started && b.isActiveAndEnabled && !b.destroyed) { b.started = true; Send(b, "Start"); }
			RunMessage(running, "Update");
			foreach (MonoBehaviour b in running)
			{
				foreach (KeyValuePair<string, float> due in b.invokes.Where(i => i.Value <= Time.time).ToArray())
				{
					b.invokes.Remove(due);
					if (!b.destroyed) { MethodInfo m = FindMethod(b.GetType(), due.Key, 0); if (m != null) Call(b, m, null); }
				}
			}
			RunCoroutines(false);
			foreach (Animator a in (Animator[])Object.FindObjectsOfType(typeof(Animator))) a.Advance(Time.deltaTime);
			RunMessage(running, "LateUpdate");
			RunMessage(running, "OnGUI");
			GUI.EndFrame();
			RunCoroutines(true);
			Input.EndFrame();
			foreach (KeyValuePair<Object, float> d in pendingDestroy.Where(d => d.Value <= Time.time).ToArray())
			{
				pendingDestroy.Remove(d);
				DestroyNow(d.Key);
			}
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
		}
		static void RunMessage(MonoBehaviour[] behaviours, string message)
		{
			foreach (MonoBehaviour b in behaviours)
				if (b.started && b.isActiveAndEnabled && !b.destroyed) Send(b, message);
		}
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (GameObject go in AllObjects().Where(g => g.activeInHierarchy).ToArray())
				foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
					foreach (Coroutine c in b.coroutines.ToArray())
						if (!b.destroyed && c.Ready(endOfFrame)) c.Step();
		}
		#endregion
	}
}
