// Stand-in for the Unity engine (the host): its vector, rotation and number helpers, with Unity's
// conventions; System.Numerics does the work.
using N = System.Numerics;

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

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 back => new Vector3(0, 0, -1);

		public float magnitude => ((N.Vector3)this).Length();
		public Vector3 normalized => magnitude < 1e-5f ? zero : this * (1 / magnitude);

		public static implicit operator N.Vector3 (Vector3 v) => new N.Vector3(v.x, v.y, v.z);
		public static implicit operator Vector3 (N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		/// <summary>Approximate, as Unity's: closer than 1e-5.</summary>
		public static bool operator == (Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
		public static bool operator != (Vector3 a, Vector3 b) => !(a == b);

		public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Cross (Vector3 a, Vector3 b) => N.Vector3.Cross(a, b);

		/// <summary>
		/// Zero-length vectors give 90 degrees here, since each normalizes to zero and acos(0) is
		/// 90; Unity's Angle returns 0 for near-zero vectors.
		/// </summary>
		public static float Angle (Vector3 from, Vector3 to)
		{
			float cos = N.Vector3.Dot(from.normalized, to.normalized);
			return System.MathF.Acos(System.Math.Clamp(cos, -1, 1)) * 180 / System.MathF.PI;
		}

		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			float distance = Distance(current, target);
			return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
		}

		public override string ToString () => string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
	}

	public struct Quaternion
	{
		N.Quaternion q;

		Quaternion (N.Quaternion q)
		{
			this.q = q;
		}

		public static Quaternion identity => new Quaternion(N.Quaternion.Identity);

		public static Quaternion AngleAxis (float angle, Vector3 axis)
		{
			return new Quaternion(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis), angle * System.MathF.PI / 180));
		}

		/// <summary>Turns z degrees about z, then x about x, then y about y.</summary>
		public static Quaternion Euler (float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);
		}

		/// <summary>Keeps world up; a zero vector gives identity.</summary>
		public static Quaternion LookRotation (Vector3 forward)
		{
			Vector3 f = forward.normalized;
			return f == Vector3.zero ? identity : Euler(-System.MathF.Asin(f.y) * 180 / System.MathF.PI, System.MathF.Atan2(f.x, f.z) * 180 / System.MathF.PI, 0);
		}

		/// <summary>
		/// Internal here; Unity's Quaternion.Inverse is public.
		/// </summary>
		internal static Quaternion Inverse (Quaternion rotation) => new Quaternion(N.Quaternion.Inverse(rotation.q));

		public static Quaternion operator * (Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
		public static Vector3 operator * (Quaternion rotation, Vector3 point) => N.Vector3.Transform(point, rotation.q);
	}

	public static class Mathf
	{
		/// <summary>Halves round to even.</summary>
		public static int RoundToInt (float f) => (int)System.Math.Round(f);
		public static float Round (float f) => (float)System.Math.Round(f);
		public static float Lerp (float a, float b, float t) => a + (b - a) * System.Math.Clamp(t, 0, 1);
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		/// <summary>Leaves out max.</summary>
		public static int Range (int min, int max) => generator.Next(min, max);
		/// <summary>
		/// Max is left out here, since NextDouble stays below 1; Unity's float Range includes max.
		/// </summary>
		public static float Range (float min, float max) => min + (float)generator.NextDouble() * (max - min);
	}
}
