// Stand-in for Unity's value types and maths (Vector3, Quaternion, Color, Rect, Mathf, Random): only the members
// that the game's scripts and the example call. Unity itself can't run here.
using System.Globalization;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		
		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
		
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		
		public float magnitude { get { return (float)System.Math.Sqrt(x * x + y * y + z * z); } }
		
		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}
		
		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}
		
		public static Vector3 operator *(Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}
		
		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}
	
	public struct Quaternion {
		public float x, y, z, w;
		
		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}
		
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
		
		public static Quaternion AngleAxis(float angle, Vector3 axis) {
			double half = angle * System.Math.PI / 360;
			float s = (float)System.Math.Sin(half) / axis.magnitude;
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)System.Math.Cos(half));
		}
		
		// Unity's order: z first, then x, then y.
		public static Quaternion Euler(float x, float y, float z) {
			return AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, new Vector3(0, 0, 1));
		}
		
		public static Quaternion Inverse(Quaternion q) {
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}
		
		// Each angle in degrees, in [0, 360).
		public Vector3 eulerAngles {
			get {
				double sinX = System.Math.Max(-1, System.Math.Min(1, 2 * (w * x - y * z)));
				return new Vector3(Degrees(System.Math.Asin(sinX)), Degrees(System.Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
					Degrees(System.Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
			}
		}
		
		static float Degrees(double radians) {
			float degrees = (float)(radians * 180 / System.Math.PI);
			return degrees < 0 ? degrees + 360 : degrees + 0;
		}
		
		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		
		public static Vector3 operator *(Quaternion q, Vector3 v) {
			float tx = 2 * (q.y * v.z - q.z * v.y), ty = 2 * (q.z * v.x - q.x * v.z), tz = 2 * (q.x * v.y - q.y * v.x);
			return new Vector3(v.x + q.w * tx + q.y * tz - q.z * ty, v.y + q.w * ty + q.z * tx - q.x * tz, v.z + q.w * tz + q.x * ty - q.y * tx);
		}
	}
	
	public struct Color {
		public float r, g, b, a;
		
		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
		
		public Color(float r, float g, float b) : this(r, g, b, 1f) {
		}
		
		public static Color white { get { return new Color(1, 1, 1); } }
		
		public static Color black { get { return new Color(0, 0, 0); } }
		
		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}
	
	public struct Rect {
		public float x, y, width, height;
		
		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
		
		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
		}
	}
	
	public static class Mathf {
		public const float Deg2Rad = (float)(System.Math.PI / 180);
		public const float Rad2Deg = (float)(180 / System.Math.PI);
		
		public static float Sin(float f) {
			return (float)System.Math.Sin(f);
		}
		
		public static float Cos(float f) {
			return (float)System.Math.Cos(f);
		}
		
		public static float Abs(float f) {
			return System.Math.Abs(f);
		}
		
		public static float Atan2(float y, float x) {
			return (float)System.Math.Atan2(y, x);
		}
		
		public static int FloorToInt(float f) {
			return (int)System.Math.Floor(f);
		}
		
		public static int RoundToInt(float f) {
			return (int)System.Math.Round(f);
		}
		
		// The shortest turn from current to target, in (-180, 180].
		public static float DeltaAngle(float current, float target) {
			float delta = ((target - current) % 360 + 360) % 360;
			return delta > 180 ? delta - 360 : delta;
		}
		
		// Interpolates along the shortest way round the circle.
		public static float LerpAngle(float a, float b, float t) {
			return a + DeltaAngle(a, b) * System.Math.Max(0, System.Math.Min(1, t));
		}
	}
	
	public static class Random {
		/// <summary>
		/// Numbers come from System.Random, so a given seed yields a different sequence than in
		/// Unity, whose generator differs. Also, value here lies in [0, 1), while Unity's can also
		/// return 1.
		/// </summary>
		static System.Random generator = new System.Random();
		
		public static int seed { set { generator = new System.Random(value); } }
		
		public static float value { get { return (float)generator.NextDouble(); } }
		
		// The maximum is excluded.
		public static int Range(int min, int max) {
			return generator.Next(min, max);
		}
	}
}
