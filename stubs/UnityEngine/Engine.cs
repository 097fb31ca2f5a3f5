// Stand-in for the Unity engine: the runtime (scenes, lifecycle, messages, coroutines, invokes, frames).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float mSeconds;

		public WaitForSeconds (float seconds)
		{
			mSeconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal IEnumerator mRoutine;
		internal string mName;
		internal bool mDone;
		internal bool mAtEndOfFrame;
		internal int mFrame;
		internal float mTime;
	}

	internal static class Engine
	{
		const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
		}

		static List<GameObject> sObjects = new List<GameObject> ();
		static List<GameObject> sPending = new List<GameObject> ();
		static List<Coroutine> sCoroutines = new List<Coroutine> ();
		static List<Invocation> sInvokes = new List<Invocation> ();
		static List<Object> sDestroyQueue = new List<Object> ();
		static List<KeyValuePair<string, bool>> sLoadQueue = new List<KeyValuePair<string, bool>> ();
		static readonly Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo> ();

		internal static readonly Dictionary<string, Action> sScenes = new Dictionary<string, Action> ();
		internal static int sBuilding;
		internal static int sAsset;
		internal static int sFrame;
		internal static bool sEndOfFrame;

		internal static void Reset ()
		{
			// 前の実行の終わり: 終了時のように OnDisable を送る
			foreach (GameObject go in sObjects.ToArray ()) {
				DestroyNow (go, true);
			}
			sObjects = new List<GameObject> ();
			sPending = new List<GameObject> ();
			sCoroutines = new List<Coroutine> ();
			sInvokes = new List<Invocation> ();
			sDestroyQueue = new List<Object> ();
			sLoadQueue = new List<KeyValuePair<string, bool>> ();
			sFrame = 0;
			Time.Reset ();
			Input.Reset ();
			Physics.Reset ();
			Application.loadedLevelName = "";
		}

		internal static IEnumerable<GameObject> Objects ()
		{
			return sObjects.ToArray ();
		}

		// 自身と子孫（深さ優先）
		internal static List<GameObject> Tree (GameObject root)
		{
			List<GameObject> list = new List<GameObject> ();
			AddTree (root, list);
			return list;
		}

		static void AddTree (GameObject go, List<GameObject> list)
		{
			list.Add (go);
			foreach (Transform child in go.transform.mChildren.ToArray ()) {
				AddTree (child.gameObject, list);
			}
		}

		//------------------------------------------------------------
		// Lifecycle
		//------------------------------------------------------------
		internal static void Created (GameObject go)
		{
			if (sAsset > 0) {
				go.mAsset = true;
				return;
			}
			sObjects.Add (go);
			if (sBuilding > 0) {
				sPending.Add (go);
			}
		}

		internal static Component Attach (GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance (type, true);
			c.mGameObject = go;
			c.name = go.name;
			go.mComponents.Add (c);
			return c;
		}

		// シーン構築中と素材は起こさない
		internal static void Added (Component c)
		{
			GameObject go = c.gameObject;
			if (go.mAsset || sBuilding > 0 || !go.activeInHierarchy) {
				return;
			}
			Wake (c);
		}

		static void Wake (Component c)
		{
			if (!(c is MonoBehaviour mb) || c.mDestroyed || !c.gameObject.activeInHierarchy) {
				return;
			}
			if (!mb.mAwoken) {
				mb.mAwoken = true;
				Call (mb, "Awake", null, false);
			}
			if (mb.enabled && !mb.mOn && !mb.mDestroyed && mb.gameObject.activeInHierarchy) {
				mb.mOn = true;
				Call (mb, "OnEnable", null, false);
			}
		}

		static void Sleep (Component c)
		{
			if (!(c is MonoBehaviour mb) || !mb.mOn) {
				return;
			}
			mb.mOn = false;
			StopCoroutines (mb, null);
			Call (mb, "OnDisable", null, false);
		}

		internal static void ActiveChanged (GameObject go, bool wasActive)
		{
			if (go.mAsset || sBuilding > 0 || wasActive == go.activeInHierarchy) {
				return;
			}
			List<Component> comps = new List<Component> ();
			foreach (GameObject g in Tree (go)) {
				comps.AddRange (g.mComponents);
			}
			foreach (Component c in comps) {
				if (wasActive) {
					Sleep (c);
				} else {
					Wake (c);
				}
			}
		}

		internal static void EnabledChanged (Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || !mb.mAwoken) {
				return;
			}
			if (mb.enabled) {
				Wake (mb);
			} else {
				if (mb.mOn) {
					mb.mOn = false;
					Call (mb, "OnDisable", null, false);
				}
			}
		}

		//------------------------------------------------------------
		// Instantiate / Destroy
		//------------------------------------------------------------
		internal static Object Instantiate (Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) {
				throw new ArgumentException ("The Object you want to instantiate is null.");
			}
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			GameObject clone = CloneTree (src, null, map);
			clone.name = src.name + "(Clone)";
			if (position.HasValue) {
				clone.transform.localPosition = position.Value;
				clone.transform.localRotation = rotation.Value;
			}
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component c && !(c is Transform)) {
					CopyFields ((Component)pair.Key, (Component)pair.Value, map);
				}
			}
			if (sAsset == 0 && sBuilding == 0) {
				List<Component> comps = new List<Component> ();
				foreach (GameObject g in Tree (clone)) {
					comps.AddRange (g.mComponents);
				}
				foreach (Component c in comps) {
					Wake (c);
				}
			}
			return original is GameObject ? clone : map [original];
		}

		static GameObject CloneTree (GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject (src.name);
			go.tag = src.tag;
			go.mActiveSelf = src.mActiveSelf;
			map [src] = go;
			map [src.transform] = go.transform;
			go.transform.mParent = parent;
			parent?.mChildren.Add (go.transform);
			go.transform.CopyFrom (src.transform);
			foreach (Component c in src.mComponents) {
				if (!(c is Transform) && !c.mDestroyed) {
					map [c] = Attach (go, c.GetType ());
				}
			}
			foreach (Transform child in src.transform.mChildren) {
				CloneTree (child.gameObject, go.transform, map);
			}
			return go;
		}

		// 組み込みは CopyFrom、スクリプトは public フィールド（ツリー内の参照は複製へ）
		static void CopyFields (Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (!(src is MonoBehaviour)) {
				dst.CopyFrom (src);
				return;
			}
			((Behaviour)dst).enabled = ((Behaviour)src).enabled;
			// Only public fields that are not readonly are copied here, and lists and other plain
			// objects are shared with the original. Unity also copies private SerializeField
			// fields and gives the clone its own copies of serializable lists and classes.
			foreach (FieldInfo f in src.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public)) {
				if (f.IsInitOnly) {
					continue;
				}
				f.SetValue (dst, Remap (f.GetValue (src), map));
			}
		}

		static object Remap (object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) {
				return map.TryGetValue (o, out Object mapped) ? mapped : o;
			}
			if (value is Array array) {
				Array copy = (Array)array.Clone ();
				for (int i = 0; i < copy.Length; i++) {
					copy.SetValue (Remap (copy.GetValue (i), map), i);
				}
				return copy;
			}
			return value;
		}

		internal static void Destroy (Object obj)
		{
			if (obj != null) {
				sDestroyQueue.Add (obj);
			}
		}

		internal static void DestroyNow (Object obj, bool notify)
		{
			if ((object)obj == null || obj.mDestroyed) {
				return;
			}
			if (obj is Component c) {
				if (notify) {
					Sleep (c);
				}
				// No OnDestroy is sent here for a component, nor below for a GameObject's scripts,
				// whereas Unity calls OnDestroy on each destroyed script that had been awoken.
				c.mDestroyed = true;
				c.gameObject.mComponents.Remove (c);
				return;
			}
			GameObject go = (GameObject)obj;
			if (notify && go.activeInHierarchy) {
				go.mActiveSelf = false;
				ActiveChanged (go, true);
			}
			foreach (GameObject g in Tree (go)) {
				foreach (Component comp in g.mComponents) {
					comp.mDestroyed = true;
				}
				g.mDestroyed = true;
			}
			go.transform.mParent?.mChildren.Remove (go.transform);
			go.transform.mParent = null;
			sObjects.RemoveAll (g => g.mDestroyed);
		}

		//------------------------------------------------------------
		// Scenes
		//------------------------------------------------------------
		internal static void QueueLoad (string name, bool additive)
		{
			sLoadQueue.Add (new KeyValuePair<string, bool> (name, additive));
		}

		internal static void Load (string name, bool additive)
		{
			if (!sScenes.TryGetValue (name, out Action build)) {
				Debug.LogError ("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive) {
				foreach (GameObject go in sObjects.ToArray ()) {
					if (!go.mDestroyed && go.transform.parent == null && !go.mKeep) {
						DestroyNow (go, true);
					}
				}
				Application.loadedLevelName = name;
			}
			sBuilding++;
			try {
				build ();
			} finally {
				sBuilding--;
			}
			List<GameObject> pending = sPending;
			sPending = new List<GameObject> ();
			foreach (GameObject go in pending) {
				foreach (Component c in go.mComponents.ToArray ()) {
					Wake (c);
				}
			}
		}

		//------------------------------------------------------------
		// Messages
		//------------------------------------------------------------
		static MethodInfo FindMethod (Type type, string name)
		{
			string key = type.FullName + ":" + name;
			if (sMethods.TryGetValue (key, out MethodInfo found)) {
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods (ALL | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && m.GetParameters ().Length <= 1) {
						found = m;
						break;
					}
				}
				if (found != null) {
					break;
				}
			}
			sMethods [key] = found;
			return found;
		}

		internal static bool Has (MonoBehaviour mb, string name)
		{
			return FindMethod (mb.GetType (), name) != null;
		}

		// 引数あり・なしのどちらのメソッドも呼べる
		internal static object Call (MonoBehaviour mb, string name, object arg, bool hasArg)
		{
			MethodInfo m = FindMethod (mb.GetType (), name);
			if (m == null) {
				return null;
			}
			ParameterInfo[] ps = m.GetParameters ();
			object[] args = null;
			if (ps.Length == 1) {
				Type pt = ps [0].ParameterType;
				args = new object[] { hasArg && arg != null ? arg : (pt.IsValueType ? Activator.CreateInstance (pt) : null) };
			}
			try {
				return m.Invoke (mb, args);
			} catch (TargetInvocationException e) {
				Debug.LogException (e.InnerException);
				return null;
			}
		}

		internal static bool Send (GameObject go, string name, object arg, bool hasArg, SendMessageOptions options)
		{
			bool found = false;
			if (go.activeInHierarchy) {
				foreach (Component c in go.mComponents.ToArray ()) {
					if (!(c is MonoBehaviour mb) || c.mDestroyed || !Has (mb, name)) {
						continue;
					}
					found = true;
					object r = Call (mb, name, arg, hasArg);
					if (r is IEnumerator e) {
						StartCoroutine (mb, e, null);
					}
				}
			}
			if (!found && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError ("SendMessage " + name + " has no receiver!");
			}
			return found;
		}

		//------------------------------------------------------------
		// Coroutines / Invoke
		//------------------------------------------------------------
		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine { mOwner = owner, mRoutine = routine, mName = name };
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError ("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.mDone = true;
				return co;
			}
			sCoroutines.Add (co);
			Step (co);
			return co;
		}

		static void Step (Coroutine co)
		{
			bool more;
			try {
				more = co.mRoutine.MoveNext ();
			} catch (Exception e) {
				Debug.LogException (e);
				more = false;
			}
			if (!more) {
				co.mDone = true;
				return;
			}
			object y = co.mRoutine.Current;
			co.mAtEndOfFrame = y is WaitForEndOfFrame;
			co.mFrame = sFrame + (co.mAtEndOfFrame && !sEndOfFrame ? 0 : 1);
			// Only WaitForEndOfFrame and WaitForSeconds change the wait here. A yielded Coroutine
			// resumes on the next frame, as null does, whereas Unity resumes only once that
			// coroutine has finished.
			co.mTime = y is WaitForSeconds w ? Time.time + w.mSeconds : 0f;
		}

		internal static void StopCoroutines (MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in sCoroutines) {
				if (co.mOwner == owner && (name == null || co.mName == name)) {
					co.mDone = true;
				}
			}
		}

		static void RunCoroutines (bool endOfFrame)
		{
			foreach (Coroutine co in sCoroutines.ToArray ()) {
				if (co.mDone || co.mOwner.mDestroyed) {
					co.mDone = true;
					continue;
				}
				if (co.mAtEndOfFrame != endOfFrame || co.mFrame > sFrame || Time.time < co.mTime) {
					continue;
				}
				Step (co);
			}
			sCoroutines.RemoveAll (co => co.mDone);
		}

		internal static void Invoke (MonoBehaviour owner, string name, float time)
		{
			sInvokes.Add (new Invocation { owner = owner, method = name, time = Time.time + time });
		}

		static void RunInvokes ()
		{
			foreach (Invocation inv in sInvokes.ToArray ()) {
				if (inv.owner.mDestroyed) {
					sInvokes.Remove (inv);
				} else if (inv.time <= Time.time) {
					sInvokes.Remove (inv);
					Call (inv.owner, inv.method, null, false);
				}
			}
		}

		//------------------------------------------------------------
		// Frame
		//------------------------------------------------------------
		static List<MonoBehaviour> Running ()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour> ();
			foreach (GameObject go in sObjects.ToArray ()) {
				if (!go.activeInHierarchy) {
					continue;
				}
				foreach (Component c in go.mComponents) {
					if (c is MonoBehaviour mb && mb.mAwoken && mb.enabled) {
						list.Add (mb);
					}
				}
			}
			return list;
		}

		static bool Runs (MonoBehaviour mb)
		{
			return !mb.mDestroyed && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		internal static void Frame (float length)
		{
			sFrame++;
			Time.Advance (length);
			Input.BeginFrame ();
			Physics.Simulate ();
			foreach (MonoBehaviour mb in Running ()) {
				if (!mb.mStarted && Runs (mb)) {
					mb.mStarted = true;
					object r = Call (mb, "Start", null, false);
					if (r is IEnumerator e) {
						StartCoroutine (mb, e, null);
					}
				}
			}
			// This loop sends only Update, and no LateUpdate pass follows it, unlike Unity's
			// frame, which calls LateUpdate after every Update.
			foreach (MonoBehaviour mb in Running ()) {
				if (mb.mStarted && Runs (mb)) {
					Call (mb, "Update", null, false);
				}
			}
			RunCoroutines (false);
			RunInvokes ();
			foreach (Animation a in Object.FindObjectsOfType (typeof(Animation))) {
				a.Advance (Time.deltaTime);
			}
			sEndOfFrame = true;
			RunCoroutines (true);
			sEndOfFrame = false;
			List<Object> destroy = sDestroyQueue;
			sDestroyQueue = new List<Object> ();
			foreach (Object o in destroy) {
				DestroyNow (o, true);
			}
			List<KeyValuePair<string, bool>> loads = sLoadQueue;
			sLoadQueue = new List<KeyValuePair<string, bool>> ();
			foreach (KeyValuePair<string, bool> load in loads) {
				Load (load.Key, load.Value);
			}
			Input.EndFrame ();
		}
	}

	public static class Time
	{
		static double sTime;
		static double sRealtime;

		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float time { get { return (float)sTime; } }
		public static float realtimeSinceStartup { get { return (float)sRealtime; } }

		internal static void Reset ()
		{
			timeScale = 1f;
			deltaTime = 0f;
			sTime = 0;
			sRealtime = 0;
		}

		internal static void Advance (float length)
		{
			// Real time advances by the given frame length here, not by the wall clock as
			// realtimeSinceStartup does in Unity, so real-time tweens and delays follow the
			// simulated frames.
			sRealtime += length;
			deltaTime = length * timeScale;
			sTime += deltaTime;
		}
	}

	public enum RuntimePlatform
	{
		IPhonePlayer,
		Android,
		LinuxPlayer
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// Fixed at LinuxPlayer unless set internally, whereas Unity reports the platform the
		/// player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;

		// フレームの終わりに読み込む
		public static void LoadLevel (string name)
		{
			Engine.QueueLoad (name, false);
		}

		public static void LoadLevelAdditive (string name)
		{
			Engine.QueueLoad (name, true);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// These are plain fields with fixed defaults here; in Unity, Screen.width and height are
		/// properties that give the actual window size.
		/// </summary>
		public static int width = 960;
		public static int height = 640;
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			// Written to standard error here rather than to Unity's console and log file.
			Console.Error.WriteLine (message);
		}

		public static void LogError (object message)
		{
			Host.errors.Add (message + "");
			Console.Error.WriteLine ("Error: " + message);
		}

		public static void LogException (Exception e)
		{
			LogError (e);
		}
	}
}
