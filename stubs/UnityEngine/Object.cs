// Stand-in for the Unity engine: objects, components, behaviours and messages.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public class Object
	{
		static int sNextId;

		internal bool mDestroyed;
		readonly int mId = ++sNextId;

		public string name { get; set; }

		public int GetInstanceID ()
		{
			return mId;
		}

		// 破棄済みのオブジェクトは null と等しい
		public static bool operator == (Object a, Object b)
		{
			bool aNull = (object)a == null || a.mDestroyed;
			bool bNull = (object)b == null || b.mDestroyed;
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool (Object o)
		{
			return o != null;
		}

		public override bool Equals (object o)
		{
			return o is Object other ? this == other : (o == null && mDestroyed);
		}

		public override int GetHashCode ()
		{
			return mId;
		}

		public override string ToString ()
		{
			return name + " (" + GetType ().Name + ")";
		}

		public static void Destroy (Object obj)
		{
			Engine.Destroy (obj);
		}

		public static void DontDestroyOnLoad (Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) {
				// This marks the whole root object to be kept even when target is a child. Unity
				// only honours DontDestroyOnLoad for root objects and warns when it is called on a
				// child.
				go.transform.root.gameObject.mKeep = true;
			}
		}

		public static Object Instantiate (Object original)
		{
			return Engine.Instantiate (original, null, null);
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Instantiate (original, position, rotation);
		}

		public static Object FindObjectOfType (Type type)
		{
			Object[] found = FindObjectsOfType (type);
			return found.Length == 0 ? null : found [0];
		}

		// 有効なシーンオブジェクトだけ（生成順）
		public static Object[] FindObjectsOfType (Type type)
		{
			List<Object> found = new List<Object> ();
			foreach (GameObject go in Engine.Objects ()) {
				if (!go.activeInHierarchy) {
					continue;
				}
				if (type.IsInstanceOfType (go)) {
					found.Add (go);
				}
				foreach (Component c in go.mComponents) {
					if (!c.mDestroyed && type.IsInstanceOfType (c)) {
						found.Add (c);
					}
				}
			}
			return found.ToArray ();
		}
	}

	public class Component : Object
	{
		internal GameObject mGameObject;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }

		public string tag {
			get { return mGameObject.tag; }
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody> (); } }
		public Animation animation { get { return GetComponent<Animation> (); } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }

		public T GetComponent<T> () where T : Component { return mGameObject.GetComponent<T> (); }
		public T[] GetComponents<T> () where T : Component { return mGameObject.GetComponents<T> (); }
		public T GetComponentInChildren<T> () where T : Component { return mGameObject.GetComponentInChildren<T> (); }
		public T[] GetComponentsInChildren<T> () where T : Component { return mGameObject.GetComponentsInChildren<T> (); }

		public void SendMessage (string methodName, SendMessageOptions options) { mGameObject.SendMessage (methodName, options); }
		public void SendMessage (string methodName, object value, SendMessageOptions options) { mGameObject.SendMessage (methodName, value, options); }
		public void BroadcastMessage (string methodName, object value) { mGameObject.BroadcastMessage (methodName, value); }

		// 複製時に組み込みコンポーネントの状態を写す
		internal virtual void CopyFrom (Component source)
		{
		}
	}

	public class Behaviour : Component
	{
		bool mEnabled = true;

		public bool enabled {
			get { return mEnabled; }
			set {
				if (mEnabled == value) {
					return;
				}
				mEnabled = value;
				Engine.EnabledChanged (this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mAwoken;
		internal bool mOn;
		internal bool mStarted;

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			return Engine.StartCoroutine (this, routine, null);
		}

		public Coroutine StartCoroutine (string methodName)
		{
			return StartCoroutine (methodName, null);
		}

		public Coroutine StartCoroutine (string methodName, object value)
		{
			object r = Engine.Call (this, methodName, value, value != null);
			return r is IEnumerator e ? Engine.StartCoroutine (this, e, methodName) : null;
		}

		public void StopCoroutine (string methodName)
		{
			Engine.StopCoroutines (this, methodName);
		}

		public void Invoke (string methodName, float time)
		{
			Engine.Invoke (this, methodName, time);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component> ();
		internal bool mActiveSelf = true;
		internal bool mKeep;
		internal bool mAsset;

		readonly Transform mTransform;

		public string tag = "Untagged";

		public GameObject (string name)
		{
			this.name = name;
			mTransform = new Transform ();
			mTransform.mGameObject = this;
			mTransform.name = name;
			mComponents.Add (mTransform);
			Engine.Created (this);
		}

		public Transform transform { get { return mTransform; } }

		public bool activeInHierarchy {
			get {
				if (mDestroyed || !mActiveSelf) {
					return false;
				}
				Transform p = mTransform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive (bool value)
		{
			if (mActiveSelf == value) {
				return;
			}
			bool was = activeInHierarchy;
			mActiveSelf = value;
			Engine.ActiveChanged (this, was);
		}

		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof(T));
		}

		public Component AddComponent (Type type)
		{
			Component c = Engine.Attach (this, type);
			Engine.Added (c);
			return c;
		}

		public T GetComponent<T> () where T : Component
		{
			foreach (Component c in mComponents) {
				if (c is T t && !c.mDestroyed) {
					return t;
				}
			}
			return null;
		}

		public T[] GetComponents<T> () where T : Component
		{
			List<T> found = new List<T> ();
			foreach (Component c in mComponents) {
				if (c is T t && !c.mDestroyed) {
					found.Add (t);
				}
			}
			return found.ToArray ();
		}

		public T GetComponentInChildren<T> () where T : Component
		{
			T[] all = GetComponentsInChildren<T> ();
			return all.Length == 0 ? null : all [0];
		}

		// 自身を含む有効な子孫から
		public T[] GetComponentsInChildren<T> () where T : Component
		{
			List<T> found = new List<T> ();
			foreach (GameObject go in Engine.Tree (this)) {
				if (go.activeInHierarchy) {
					found.AddRange (go.GetComponents<T> ());
				}
			}
			return found.ToArray ();
		}

		public void SendMessage (string methodName, object value)
		{
			Engine.Send (this, methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage (string methodName, SendMessageOptions options)
		{
			Engine.Send (this, methodName, null, false, options);
		}

		public void SendMessage (string methodName, object value, SendMessageOptions options)
		{
			Engine.Send (this, methodName, value, true, options);
		}

		public void BroadcastMessage (string methodName, object value)
		{
			bool found = false;
			foreach (GameObject go in Engine.Tree (this)) {
				found |= Engine.Send (go, methodName, value, true, SendMessageOptions.DontRequireReceiver);
			}
			if (!found) {
				Debug.LogError ("BroadcastMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject Find (string name)
		{
			foreach (GameObject go in Engine.Objects ()) {
				// Only an exact name match is found here. Unity also treats a name containing '/'
				// as a path through the hierarchy.
				if (go.name == name && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}

		public static GameObject FindWithTag (string tag)
		{
			foreach (GameObject go in Engine.Objects ()) {
				// Tags are free strings in this stub, so an unknown tag simply gives null, unlike
				// Unity, which throws a UnityException for a tag that is not defined.
				if (go.tag == tag && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag (string tag)
		{
			return FindWithTag (tag);
		}
	}

	public sealed class Transform : Component
	{
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform> ();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// 親を変えてもワールド座標は保つ
		public Transform parent {
			get { return mParent; }
			set {
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				mParent?.mChildren.Remove (this);
				mParent = value;
				mParent?.mChildren.Add (this);
				position = pos;
				rotation = rot;
				Vector3 ps = mParent == null ? Vector3.one : mParent.lossyScale;
				localScale = new Vector3 (scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
		}

		public Transform root { get { return mParent == null ? this : mParent.root; } }

		public Vector3 position {
			get { return mParent == null ? localPosition : mParent.TransformPoint (localPosition); }
			set { localPosition = mParent == null ? value : mParent.InverseTransformPoint (value); }
		}

		public Quaternion rotation {
			get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
			set { localRotation = mParent == null ? value : Quaternion.Inverse (mParent.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler (value); }
		}

		public Vector3 lossyScale {
			get { return mParent == null ? localScale : Vector3.Scale (mParent.lossyScale, localScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint (Vector3 p)
		{
			Vector3 local = localPosition + localRotation * Vector3.Scale (localScale, p);
			return mParent == null ? local : mParent.TransformPoint (local);
		}

		public Vector3 TransformPoint (float x, float y, float z)
		{
			return TransformPoint (new Vector3 (x, y, z));
		}

		public Vector3 InverseTransformPoint (Vector3 p)
		{
			Vector3 local = mParent == null ? p : mParent.InverseTransformPoint (p);
			Vector3 v = Quaternion.Inverse (localRotation) * (local - localPosition);
			return new Vector3 (v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}

		// 自分の向きの軸で移動
		public void Translate (float x, float y, float z)
		{
			Translate (new Vector3 (x, y, z));
		}

		public void Translate (Vector3 translation)
		{
			position = position + rotation * translation;
		}

		public void Rotate (Vector3 eulerAngles)
		{
			localRotation = localRotation * Quaternion.Euler (eulerAngles);
		}

		public void LookAt (Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 1e-10f) {
				rotation = Quaternion.LookRotation (dir);
			}
		}

		internal override void CopyFrom (Component source)
		{
			Transform t = (Transform)source;
			localPosition = t.localPosition;
			localRotation = t.localRotation;
			localScale = t.localScale;
		}
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The type argument is dropped, so nothing is added automatically in this stub. In Unity,
		/// adding a component with this attribute also adds the required component.
		/// </summary>
		public RequireComponent (Type type)
		{
		}
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
