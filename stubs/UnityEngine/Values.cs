// Stand-in for Unity's value types and static services (Vector2/3, Color, Rect, Mathf, Random, Time, Input, Screen,
// LayerMask, Debug): only what the game's code calls. Debug.isDebugBuild comes from the setting GAME_DEBUG_BUILD=1.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Value structs keep public fields and work component by component, while the static classes
	/// answer from a seedless generator, a stopwatch, fixed tables and environment settings.
	/// </summary>
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public override string ToString() { return "(" + x + ", " + y + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		/// <summary>
		/// Exact comparison, unlike Unity, which treats nearly equal vectors as equal.
		/// </summary>
		public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 v && v == this; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Min(int a, int b) { return Math.Min(a, b); }
	}

	public static class Random
	{
		static readonly System.Random rng = new System.Random();
		/// <summary>min inclusive, max exclusive, as Unity's int form.</summary>
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		/// <summary>
		/// Never returns max, unlike Unity's inclusive float form.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}

	public static class Time
	{
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		internal static float realtimeOffset;
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds + realtimeOffset; } }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		public static bool GetKeyUp(KeyCode key) { return EngineLoop.KeyUp(key); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed, assignable size, unlike Unity's read-only real screen size.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
	}

	public struct LayerMask
	{
		static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "GUI" };
		public static int NameToLayer(string name) { return Array.IndexOf(layers, name); }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get; set; } = Environment.GetEnvironmentVariable("GAME_DEBUG_BUILD") == "1";
		/// <summary>Where the log goes (standard error by default).</summary>
		public static Action<string> Sink = s => Console.Error.WriteLine(s);
		public static void Log(object message) { Sink("[log] " + message); }
		public static void LogWarning(object message) { Sink("[warning] " + message); }
		public static void LogError(object message) { Sink("[error] " + message); }
		public static void LogException(Exception e) { Sink("[exception] " + e); }
	}
}

namespace UnityEngine
{
	public static class SystemInfo
	{
		/// <summary>The device's id: the setting DEVICE_ID, else the machine's name.</summary>
		public static string deviceUniqueIdentifier = System.Environment.GetEnvironmentVariable("DEVICE_ID") ?? System.Environment.MachineName;
	}
}
