// Stand-in for the Unity engine: plain physics (velocity, gravity, landing, sphere and box overlaps, enter messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;

		internal override void CopyFrom (Component source)
		{
			Rigidbody r = (Rigidbody)source;
			velocity = r.velocity;
			isKinematic = r.isKinematic;
			useGravity = r.useGravity;
		}
	}

	public abstract class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;

		/// <summary>
		/// Only this collider's own game object is searched here; in Unity a Rigidbody on a parent
		/// object also counts as attached.
		/// </summary>
		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody> (); } }

		// ワールドでの中心と半分の大きさ（球は半径）
		internal abstract Vector3 WorldCenter ();
		internal abstract Vector3 WorldExtents ();
		internal abstract bool IsSphere { get; }

		internal float Bottom { get { return WorldCenter ().y - WorldExtents ().y; } }
		internal float Top { get { return WorldCenter ().y + WorldExtents ().y; } }

		internal override void CopyFrom (Component source)
		{
			Collider c = (Collider)source;
			isTrigger = c.isTrigger;
			enabled = c.enabled;
		}
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override bool IsSphere { get { return true; } }
		internal override Vector3 WorldCenter () { return transform.TransformPoint (center); }

		internal override Vector3 WorldExtents ()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max (Math.Abs (s.x), Math.Max (Math.Abs (s.y), Math.Abs (s.z)));
			return new Vector3 (r, r, r);
		}

		internal override void CopyFrom (Component source)
		{
			base.CopyFrom (source);
			center = ((SphereCollider)source).center;
			radius = ((SphereCollider)source).radius;
		}
	}

	// 軸に沿った箱（回転は無視）
	public sealed class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override bool IsSphere { get { return false; } }
		internal override Vector3 WorldCenter () { return transform.TransformPoint (center); }

		internal override Vector3 WorldExtents ()
		{
			Vector3 s = transform.lossyScale;
			return new Vector3 (Math.Abs (size.x * s.x), Math.Abs (size.y * s.y), Math.Abs (size.z * s.z)) * 0.5f;
		}

		internal override void CopyFrom (Component source)
		{
			base.CopyFrom (source);
			center = ((BoxCollider)source).center;
			size = ((BoxCollider)source).size;
		}
	}

	/// <summary>
	/// Carries only the other collider and its game object; Unity's Collision also gives contact
	/// points, impulse and relative velocity.
	/// </summary>
	public sealed class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public static class Physics
	{
		/// <summary>
		/// Gravity is fixed on y here, with no Physics.gravity to change it as in Unity, where it
		/// defaults to (0, -9.81, 0).
		/// </summary>
		const float GRAVITY = -9.81f;
		const float CONTACT = 0.01f;

		static HashSet<long> sContacts = new HashSet<long> ();

		internal static void Reset ()
		{
			sContacts = new HashSet<long> ();
		}

		static List<Collider> Colliders ()
		{
			List<Collider> list = new List<Collider> ();
			foreach (Collider c in Object.FindObjectsOfType (typeof(Collider))) {
				if (c.enabled) {
					list.Add (c);
				}
			}
			return list;
		}

		static bool Overlap (Collider a, Collider b, float margin)
		{
			if (!a.IsSphere && b.IsSphere) {
				return Overlap (b, a, margin);
			}
			Vector3 ca = a.WorldCenter (), ea = a.WorldExtents ();
			Vector3 cb = b.WorldCenter (), eb = b.WorldExtents ();
			if (a.IsSphere && b.IsSphere) {
				float r = ea.x + eb.x + margin;
				return (ca - cb).sqrMagnitude <= r * r;
			}
			if (a.IsSphere) {
				// 箱の中で球の中心に一番近い点
				Vector3 p = new Vector3 (
					Mathf.Clamp (ca.x, cb.x - eb.x, cb.x + eb.x),
					Mathf.Clamp (ca.y, cb.y - eb.y, cb.y + eb.y),
					Mathf.Clamp (ca.z, cb.z - eb.z, cb.z + eb.z));
				float r = ea.x + margin;
				return (ca - p).sqrMagnitude <= r * r;
			}
			return Math.Abs (ca.x - cb.x) <= ea.x + eb.x + margin
				&& Math.Abs (ca.y - cb.y) <= ea.y + eb.y + margin
				&& Math.Abs (ca.z - cb.z) <= ea.z + eb.z + margin;
		}

		// 水平方向に重なっているか
		static bool OverHorizontally (Collider body, Collider ground)
		{
			Vector3 cb = body.WorldCenter (), eb = body.WorldExtents ();
			Vector3 cg = ground.WorldCenter (), eg = ground.WorldExtents ();
			return Math.Abs (cb.x - cg.x) < eb.x + eg.x && Math.Abs (cb.z - cg.z) < eb.z + eg.z;
		}

		public static Collider[] OverlapSphere (Vector3 position, float radius)
		{
			Engine.sAsset++;
			GameObject probe = new GameObject ("OverlapSphere");
			Engine.sAsset--;
			SphereCollider sphere = (SphereCollider)Engine.Attach (probe, typeof(SphereCollider));
			sphere.radius = radius;
			probe.transform.localPosition = position;
			List<Collider> found = new List<Collider> ();
			foreach (Collider c in Colliders ()) {
				if (Overlap (sphere, c, 0f)) {
					found.Add (c);
				}
			}
			return found.ToArray ();
		}

		internal static void Simulate ()
		{
			float dt = Time.deltaTime;
			List<Collider> colliders = Colliders ();
			foreach (Rigidbody body in Object.FindObjectsOfType (typeof(Rigidbody))) {
				if (body.isKinematic) {
					continue;
				}
				if (body.useGravity) {
					body.velocity.y += GRAVITY * dt;
				}
				body.transform.position = body.transform.position + body.velocity * dt;
				// Only falling bodies are moved, and only straight up onto colliders without a
				// Rigidbody; Unity's solver also pushes bodies apart sideways and from other
				// rigidbodies.
				if (body.velocity.y <= 0f) {
					Land (body, colliders, dt);
				}
			}
			HashSet<long> contacts = new HashSet<long> ();
			List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>> ();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders [i], b = colliders [j];
					if (a.gameObject == b.gameObject || (a.attachedRigidbody == null && b.attachedRigidbody == null)) {
						continue;
					}
					if (!Overlap (a, b, CONTACT)) {
						continue;
					}
					long key = Math.Min (a.GetInstanceID (), b.GetInstanceID ()) * 100000000L + Math.Max (a.GetInstanceID (), b.GetInstanceID ());
					contacts.Add (key);
					if (!sContacts.Contains (key)) {
						entered.Add (new KeyValuePair<Collider, Collider> (a, b));
					}
				}
			}
			sContacts = contacts;
			foreach (KeyValuePair<Collider, Collider> pair in entered) {
				Enter (pair.Key, pair.Value);
			}
		}

		// 静止した固い当たりの上で止まる
		static void Land (Rigidbody body, List<Collider> colliders, float dt)
		{
			foreach (Collider own in body.GetComponents<Collider> ()) {
				if (own.isTrigger || !own.enabled) {
					continue;
				}
				foreach (Collider ground in colliders) {
					if (ground.isTrigger || ground.attachedRigidbody != null || ground.gameObject == body.gameObject) {
						continue;
					}
					float top = ground.Top;
					float bottom = own.Bottom;
					float fell = -body.velocity.y * dt;
					// 中心がまだ上にあれば上に乗せる
					if (bottom < top && own.WorldCenter ().y + fell >= top && OverHorizontally (own, ground)) {
						body.transform.position = body.transform.position + new Vector3 (0, top - bottom, 0);
						body.velocity.y = 0f;
					}
				}
			}
		}

		static void Enter (Collider a, Collider b)
		{
			if (!a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) {
				return;
			}
			if (a.isTrigger || b.isTrigger) {
				Engine.Send (a.gameObject, "OnTriggerEnter", b, true, SendMessageOptions.DontRequireReceiver);
				if (b.gameObject.activeInHierarchy) {
					Engine.Send (b.gameObject, "OnTriggerEnter", a, true, SendMessageOptions.DontRequireReceiver);
				}
			} else {
				Engine.Send (a.gameObject, "OnCollisionEnter", new Collision { collider = b }, true, SendMessageOptions.DontRequireReceiver);
				if (b.gameObject.activeInHierarchy) {
					Engine.Send (b.gameObject, "OnCollisionEnter", new Collision { collider = a }, true, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
