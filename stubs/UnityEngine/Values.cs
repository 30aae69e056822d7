// Stand-in for the Unity engine, not the engine itself: the value types and maths that scripts use.
namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y)
		{
			this.x = x; this.y = y;
		}

		public float magnitude => Mathf.Sqrt(x * x + y * y);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x; this.y = y; this.z = z;
		}

		public float magnitude => Mathf.Sqrt(x * x + y * y + z * z);

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r; this.g = g; this.b = b; this.a = a;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray (Vector3 origin, Vector3 direction)
		{
			this.origin = origin; this.direction = direction;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public enum ForceMode { VelocityChange }
	public enum RigidbodyConstraints { None }
	public enum WrapMode { Loop }

	public static class Mathf
	{
		public const float PI = (float)System.Math.PI;
		public const float Deg2Rad = PI / 180;

		public static float Abs (float f) => System.Math.Abs(f);
		public static float Sqrt (float f) => (float)System.Math.Sqrt(f);
		public static float Sin (float f) => (float)System.Math.Sin(f);
		public static float Cos (float f) => (float)System.Math.Cos(f);
		public static float Atan2 (float y, float x) => (float)System.Math.Atan2(y, x);
		/// <summary>
		/// With min above max this throws, as System.Math.Clamp does, where Unity returns a bound
		/// instead.
		/// </summary>
		public static float Clamp (float value, float min, float max) => System.Math.Clamp(value, min, max);
		public static float Clamp01 (float value) => Clamp(value, 0, 1);
		public static float Lerp (float a, float b, float t) => a + (b - a) * Clamp01(t);
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		/// <summary>
		/// Never returns max, since NextDouble stays below 1; Unity's float Range can return max.
		/// </summary>
		public static float Range (float min, float max) => min + (float)generator.NextDouble() * (max - min);
	}
}
