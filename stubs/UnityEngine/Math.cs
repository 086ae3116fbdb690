// Engine stand-in: the math types that the game's scripts use, handing on to System.Numerics.
// Not the engine itself; see README.
using System;
using N = System.Numerics;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		internal N.Vector3 n => new N.Vector3(x, y, z);
		internal static Vector3 From(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);

		public float magnitude => n.Length();
		// Too short a vector normalizes to zero.
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

		public static float Magnitude(Vector3 v) => v.magnitude;
		public static float SqrMagnitude(Vector3 v) => v.n.LengthSquared();
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => From(N.Vector3.Lerp(a.n, b.n, Mathf.Clamp01(t)));

		public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.n + b.n);
		public static Vector3 operator -(Vector3 a, Vector3 b) => From(a.n - b.n);
		public static Vector3 operator -(Vector3 a) => From(-a.n);
		public static Vector3 operator *(Vector3 a, float f) => From(a.n * f);
		public static Vector3 operator *(float f, Vector3 a) => From(a.n * f);
		public static Vector3 operator /(Vector3 a, float f) => From(a.n / f);

		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	// Unity's order: Quaternion a * b turns by b, then by a.
	public struct Quaternion
	{
		N.Quaternion q;

		public static Quaternion identity => new Quaternion { q = N.Quaternion.Identity };

		// Angles in degrees about z, then x, then y.
		public static Quaternion Euler(Vector3 e)
		{
			const float rad = MathF.PI / 180;
			return new Quaternion { q = N.Quaternion.CreateFromYawPitchRoll(e.y * rad, e.x * rad, e.z * rad) };
		}

		// Turns +z to forward and +y towards up.
		public static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			N.Vector3 z = forward.normalized.n;
			N.Vector3 x = N.Vector3.Normalize(N.Vector3.Cross(up.n, z));
			N.Vector3 y = N.Vector3.Cross(z, x);
			N.Matrix4x4 m = new N.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1);
			return new Quaternion { q = N.Quaternion.CreateFromRotationMatrix(m) };
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			return new Quaternion { q = N.Quaternion.Lerp(a.q, b.q, Mathf.Clamp01(t)) };
		}

		internal static Quaternion Inverse(Quaternion a) => new Quaternion { q = N.Quaternion.Inverse(a.q) };

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { q = a.q * b.q };
		public static Vector3 operator *(Quaternion a, Vector3 v) => Vector3.From(N.Vector3.Transform(v.n, a.q));
	}

	public static class Mathf
	{
		public const float PI = MathF.PI;

		public static float Clamp(float v, float min, float max) => Math.Clamp(v, min, max);
		public static float Clamp01(float v) => Math.Clamp(v, 0, 1);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float Min(float a, float b) => Math.Min(a, b);
		public static float Max(float a, float b) => Math.Max(a, b);
		public static float Pow(float f, float p) => MathF.Pow(f, p);
		public static float Sin(float f) => MathF.Sin(f);
	}

	public static class Random
	{
		static System.Random rng = new System.Random();

		// The upper bound is left out for whole numbers and kept for floats.
		public static int Range(int min, int max) => rng.Next(min, max);
		public static float Range(float min, float max) => min + (max - min) * rng.NextSingle();
		public static float value => rng.NextSingle();

		public static Vector3 insideUnitSphere
		{
			get {
				Vector3 v;
				do
					v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				while (v.magnitude > 1);
				return v;
			}
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red => new Color(1, 0, 0);
	}

	// A box along the axes.
	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		internal Vector3 min => center - size / 2;
		internal Vector3 max => center + size / 2;

		internal bool Intersects(Bounds o)
		{
			return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
	}
}
