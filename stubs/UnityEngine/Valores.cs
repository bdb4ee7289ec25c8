// Part of the stand-in for the Unity engine (see README.md): the value types (vectors,
// quaternions, colours, rects, curves, rays) and Mathf and Random, with real math.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Provides value types with real math: vectors, quaternions with the Hamilton product and
	/// vector rotation, colours, rects, an AnimationCurve that keeps its keys sorted and uses cubic
	/// Hermite between them, rays that normalise their direction, and Mathf and Random over
	/// System.Random.
	/// </summary>
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero => new Vector2(0, 0);
		public float magnitude => MathF.Sqrt(x * x + y * y);
		public void Normalize() { float m = magnitude; this = m > 1e-5f ? new Vector2(x / m, y / m) : zero; }

		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		// Unity compares vectors approximately.
		public static bool operator ==(Vector2 a, Vector2 b) { var d = a - b; return d.x * d.x + d.y * d.y < 1e-10f; }
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
		public override bool Equals(object o) => o is Vector2 v && x == v.x && y == v.y;
		public override int GetHashCode() => HashCode.Combine(x, y);
		public override string ToString() => $"({x:F2}, {y:F2})";

		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) : this(x, y, 0) { }

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 back => new Vector3(0, 0, -1);
		public static Vector3 right => new Vector3(1, 0, 0);

		public float sqrMagnitude => x * x + y * y + z * z;
		public float magnitude => MathF.Sqrt(sqrMagnitude);
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		// Degrees between the two directions, 0..180.
		public static float Angle(Vector3 from, Vector3 to)
		{
			float m = MathF.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			if (m < 1e-15f) return 0;
			return MathF.Acos(Mathf.Clamp(Dot(from, to) / m, -1, 1)) * Mathf.Rad2Deg;
		}
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		// Rotates a towards b and interpolates their lengths.
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			float ma = a.magnitude, mb = b.magnitude;
			if (ma < 1e-5f || mb < 1e-5f) return Lerp(a, b, t);
			Vector3 na = a / ma, nb = b / mb;
			float ang = MathF.Acos(Mathf.Clamp(Dot(na, nb), -1, 1));
			float m = ma + (mb - ma) * t;
			if (ang < 1e-5f) return Lerp(na, nb, t).normalized * m;
			Vector3 eje = Cross(na, nb);
			if (eje.sqrMagnitude < 1e-10f)
			{
				// Opposite directions: turn about any axis at right angles to a.
				eje = Cross(na, MathF.Abs(na.x) < 0.9f ? right : up);
			}
			return Quaternion.AngleAxis(ang * t * Mathf.Rad2Deg, eje) * na * m;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		/// <summary>
		/// Only Equals compares Vector3 values here, and it needs an exact match; this stub has no
		/// == or != for Vector3, unlike Unity, where == is approximate.
		/// </summary>
		public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
		public override int GetHashCode() => HashCode.Combine(x, y, z);
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			// v + 2w(u x v) + 2u x (u x v), with u the vector part.
			var u = new Vector3(q.x, q.y, q.z);
			var t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			var n = axis.normalized;
			float m = angle * Mathf.Deg2Rad / 2, s = MathF.Sin(m);
			return new Quaternion(n.x * s, n.y * s, n.z * s, MathF.Cos(m));
		}

		// Degrees; Unity turns about z, then x, then y.
		public static Quaternion Euler(float x, float y, float z) =>
			AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);

		public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			var f = forward.normalized;
			if (f.sqrMagnitude < 1e-10f) return identity;
			var r = Vector3.Cross(upwards, f);
			if (r.sqrMagnitude < 1e-10f) r = Vector3.Cross(MathF.Abs(f.y) < 0.9f ? Vector3.up : Vector3.right, f);
			r = r.normalized;
			var u = Vector3.Cross(f, r);
			// Rotation matrix with columns r, u, f, to a quaternion.
			float tr = r.x + u.y + f.z;
			if (tr > 0)
			{
				float s = MathF.Sqrt(tr + 1) * 2;
				return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
			}
			if (r.x > u.y && r.x > f.z)
			{
				float s = MathF.Sqrt(1 + r.x - u.y - f.z) * 2;
				return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			if (u.y > f.z)
			{
				float s = MathF.Sqrt(1 + u.y - r.x - f.z) * 2;
				return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			float s2 = MathF.Sqrt(1 + f.z - r.x - u.y) * 2;
			return new Quaternion((f.x + r.z) / s2, (f.y + u.z) / s2, s2 / 4, (r.y - u.x) / s2);
		}
		public void SetLookRotation(Vector3 view, Vector3 up) => this = LookRotation(view, up);

		static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		Quaternion Normalizado()
		{
			float m = MathF.Sqrt(Dot(this, this));
			return m < 1e-10f ? identity : new Quaternion(x / m, y / m, z / m, w / m);
		}

		// Both take the shorter way and clamp t to 0..1.
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float sg = Dot(a, b) < 0 ? -1 : 1;
			return new Quaternion(a.x + (sg * b.x - a.x) * t, a.y + (sg * b.y - a.y) * t, a.z + (sg * b.z - a.z) * t, a.w + (sg * b.w - a.w) * t).Normalizado();
		}
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float d = Dot(a, b), sg = 1;
			if (d < 0) { d = -d; sg = -1; }
			if (d > 0.9995f) return Lerp(a, b, t);
			float ang = MathF.Acos(d), s = MathF.Sin(ang);
			float ka = MathF.Sin((1 - t) * ang) / s, kb = sg * MathF.Sin(t * ang) / s;
			return new Quaternion(ka * a.x + kb * b.x, ka * a.y + kb * b.y, ka * a.z + kb * b.z, ka * a.w + kb * b.w);
		}

		/// <summary>
		/// This stub has no == or != for Quaternion, unlike Unity, where == compares through the
		/// dot product with a tolerance.
		/// </summary>
		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1}, {w:F1})";
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1) { }

		public static Color white => new Color(1, 1, 1);
		public static Color black => new Color(0, 0, 0);
		public static Color red => new Color(1, 0, 0);
		public static Color green => new Color(0, 1, 0);
		public static Color yellow => new Color(1, 0.92156863f, 0.015686275f);
		public static Color cyan => new Color(0, 1, 1);
		public static Color magenta => new Color(1, 0, 1);

		public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		static byte B(float f) => (byte)MathF.Round(Mathf.Clamp01(f) * 255);
		public static implicit operator Color32(Color c) => new Color32(B(c.r), B(c.g), B(c.b), B(c.a));
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public override string ToString() => $"(x:{x:F2}, y:{y:F2}, width:{width:F2}, height:{height:F2})";
	}

	public struct Mathf
	{
		public const float PI = MathF.PI, Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;
		public static float Abs(float f) => MathF.Abs(f);
		public static float Sign(float f) => f >= 0 ? 1 : -1;
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => Clamp(v, 0, 1);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static int FloorToInt(float f) => (int)MathF.Floor(f);
		public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
	}

	public static class Random
	{
		static readonly System.Random azar = new System.Random();

		// 0..1, both ends included.
		public static float value => (float)(azar.Next(0x1000001) / (double)0x1000000);
		public static float Range(float min, float max) => min + (max - min) * value;
		// max is excluded; an empty range gives min.
		public static int Range(int min, int max) => max <= min ? min : azar.Next(min, max);

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1);
				return v;
			}
		}
		// Uniform over all rotations (Shoemake's method).
		public static Quaternion rotation
		{
			get
			{
				double u1 = azar.NextDouble(), u2 = azar.NextDouble() * 2 * Math.PI, u3 = azar.NextDouble() * 2 * Math.PI;
				double a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
				return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
			}
		}
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) : this(time, value, 0, 0) { }
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{ this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	[System.Serializable]
	public class AnimationCurve
	{
		readonly List<Keyframe> claves = new List<Keyframe>();

		public AnimationCurve(params Keyframe[] keys) { foreach (var k in keys) Inserta(k); }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float t = timeEnd == timeStart ? 0 : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, t), new Keyframe(timeEnd, valueEnd, t, 0));
		}

		public Keyframe[] keys => claves.ToArray();
		public int length => claves.Count;
		public Keyframe this[int index] => claves[index];

		int Inserta(Keyframe k)
		{
			int i = 0;
			while (i < claves.Count && claves[i].time <= k.time) i++;
			claves.Insert(i, k);
			return i;
		}
		// Replaces the key and keeps the keys sorted by time; returns its new index.
		public int MoveKey(int index, Keyframe key) { claves.RemoveAt(index); return Inserta(key); }

		// Cubic Hermite between the two keys around time, with their tangents; outside the
		// keys, the first or last value.
		public float Evaluate(float time)
		{
			if (claves.Count == 0) return 0;
			if (time <= claves[0].time) return claves[0].value;
			var ultima = claves[claves.Count - 1];
			if (time >= ultima.time) return ultima.value;
			int i = 1;
			while (claves[i].time < time) i++;
			Keyframe k0 = claves[i - 1], k1 = claves[i];
			float dt = k1.time - k0.time;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
			float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * k0.value + (s3 - 2 * s2 + s) * dt * k0.outTangent
				+ (-2 * s3 + 3 * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
		}
	}

	public struct Ray
	{
		public Vector3 origin { get; set; }
		Vector3 dir;
		public Vector3 direction { get => dir; set => dir = value.normalized; }
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Collider collider { get; set; }
	}
}
