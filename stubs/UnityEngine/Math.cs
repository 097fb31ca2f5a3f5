// Stand-in for the Unity engine: vectors, rotations, colours, Mathf and Random.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }
		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }
		public static Vector3 up { get { return new Vector3 (0, 1, 0); } }
		public static Vector3 right { get { return new Vector3 (1, 0, 0); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt (sqrMagnitude); } }

		public Vector3 normalized {
			get {
				float m = magnitude;
				return m > 1e-5f ? this / m : zero;
			}
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }

		public static float Dot (Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		public static Vector3 Cross (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z); }

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01 (t);
			return a + (b - a) * t;
		}

		// 二つのベクトルの角度（度）
		public static float Angle (Vector3 from, Vector3 to)
		{
			float d = from.magnitude * to.magnitude;
			if (d < 1e-10f) {
				return 0f;
			}
			return (float)(Math.Acos (Mathf.Clamp (Dot (from, to) / d, -1f, 1f)) * Mathf.Rad2Deg);
		}

		public override string ToString ()
		{
			return string.Format (System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

		public static Quaternion AngleAxis (float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			double h = angle * Mathf.Deg2Rad * 0.5;
			float s = (float)Math.Sin (h);
			return new Quaternion (n.x * s, n.y * s, n.z * s, (float)Math.Cos (h));
		}

		// Unity の順番: z, x, y の順で回転
		public static Quaternion Euler (float x, float y, float z)
		{
			return AngleAxis (y, Vector3.up) * AngleAxis (x, Vector3.right) * AngleAxis (z, Vector3.forward);
		}

		public static Quaternion Euler (Vector3 euler)
		{
			return Euler (euler.x, euler.y, euler.z);
		}

		public static Quaternion Inverse (Quaternion q)
		{
			return new Quaternion (-q.x, -q.y, -q.z, q.w);
		}

		public static Quaternion operator * (Quaternion a, Quaternion b)
		{
			return new Quaternion (
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			// v + 2w(q×v) + 2q×(q×v)
			Vector3 u = new Vector3 (q.x, q.y, q.z);
			Vector3 t = Vector3.Cross (u, v) * 2f;
			return v + t * q.w + Vector3.Cross (u, t);
		}

		public static Quaternion LookRotation (Vector3 forward)
		{
			Vector3 f = forward.normalized;
			if (f.sqrMagnitude < 1e-10f) {
				return identity;
			}
			Vector3 r = Vector3.Cross (Vector3.up, f);
			r = r.sqrMagnitude < 1e-10f ? Vector3.right : r.normalized;
			Vector3 u = Vector3.Cross (f, r);
			return FromBasis (r, u, f);
		}

		static Quaternion FromBasis (Vector3 r, Vector3 u, Vector3 f)
		{
			// 列が r, u, f の回転行列から
			float m00 = r.x, m01 = u.x, m02 = f.x;
			float m10 = r.y, m11 = u.y, m12 = f.y;
			float m20 = r.z, m21 = u.z, m22 = f.z;
			float trace = m00 + m11 + m22;
			Quaternion q;
			if (trace > 0) {
				float s = (float)Math.Sqrt (trace + 1f) * 2f;
				q = new Quaternion ((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			} else if (m00 > m11 && m00 > m22) {
				float s = (float)Math.Sqrt (1f + m00 - m11 - m22) * 2f;
				q = new Quaternion (0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			} else if (m11 > m22) {
				float s = (float)Math.Sqrt (1f + m11 - m00 - m22) * 2f;
				q = new Quaternion ((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			} else {
				float s = (float)Math.Sqrt (1f + m22 - m00 - m11) * 2f;
				q = new Quaternion ((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return q;
		}

		public Vector3 eulerAngles {
			get {
				float m02 = 2f * (x * z + w * y);
				float m12 = 2f * (y * z - w * x);
				float m22 = 1f - 2f * (x * x + y * y);
				float m10 = 2f * (x * y + w * z);
				float m11 = 1f - 2f * (x * x + z * z);
				float m00 = 1f - 2f * (y * y + z * z);
				float m20 = 2f * (x * z - w * y);
				float ex = (float)Math.Asin (Mathf.Clamp (-m12, -1f, 1f));
				float ey, ez;
				if (Math.Abs (m12) < 0.9999f) {
					ey = (float)Math.Atan2 (m02, m22);
					ez = (float)Math.Atan2 (m10, m11);
				} else {
					ey = (float)Math.Atan2 (-m20, m00);
					ez = 0f;
				}
				return new Vector3 (Mathf.Repeat (ex * Mathf.Rad2Deg, 360f), Mathf.Repeat (ey * Mathf.Rad2Deg, 360f), Mathf.Repeat (ez * Mathf.Rad2Deg, 360f));
			}
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color (1, 1, 1, 1); } }
		public static Color gray { get { return new Color (0.5f, 0.5f, 0.5f, 1); } }
		public static Color red { get { return new Color (1, 0, 0, 1); } }

		public static Color operator * (Color c, float d) { return new Color (c.r * d, c.g * d, c.b * d, c.a * d); }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs (float f) { return Math.Abs (f); }
		public static float Sin (float f) { return (float)Math.Sin (f); }
		public static float Min (float a, float b) { return a < b ? a : b; }
		public static float Max (float a, float b) { return a > b ? a : b; }

		public static float Clamp (float value, float min, float max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		public static float Clamp01 (float value) { return Clamp (value, 0f, 1f); }

		public static float Repeat (float t, float length)
		{
			// Unlike Unity, which clamps this result into 0 to length, the stub returns it
			// unclamped, so float rounding can leave a value slightly outside that range.
			return t - (float)Math.Floor (t / length) * length;
		}

		public static float DeltaAngle (float current, float target)
		{
			float d = Repeat (target - current, 360f);
			return d > 180f ? d - 360f : d;
		}

		// 臨界減衰ばねで目標に近づける
		public static float SmoothDamp (float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed)
		{
			float dt = Time.deltaTime;
			smoothTime = Max (0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float x = omega * dt;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target;
			float originalTo = target;
			float maxChange = maxSpeed * smoothTime;
			change = Clamp (change, -maxChange, maxChange);
			target = current - change;
			float temp = (currentVelocity + omega * change) * dt;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			float output = target + (change + temp) * exp;
			if (originalTo - current > 0f == output > originalTo) {
				output = originalTo;
				currentVelocity = dt > 0f ? (output - originalTo) / dt : 0f;
			}
			return output;
		}

		public static float SmoothDampAngle (float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed)
		{
			target = current + DeltaAngle (current, target);
			return SmoothDamp (current, target, ref currentVelocity, smoothTime, maxSpeed);
		}
	}

	public static class Random
	{
		/// <summary>
		/// The generator starts from seed 0, so every run gives the same sequence until seed is
		/// set. Unity seeds its generator differently on each start.
		/// </summary>
		static System.Random sRandom = new System.Random (0);

		// テストや起動設定で固定できる
		public static int seed {
			set { sRandom = new System.Random (value); }
		}

		// int: max は含まない
		public static int Range (int min, int max)
		{
			return min >= max ? min : sRandom.Next (min, max);
		}

		// float: max を含む
		public static float Range (float min, float max)
		{
			// NextDouble stays below 1, so max itself is never returned here, although Unity's
			// float Range includes max.
			return min + (float)sRandom.NextDouble () * (max - min);
		}
	}
}
