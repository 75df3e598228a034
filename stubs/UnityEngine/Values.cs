// A plain stand-in for the Unity engine: vectors, maths, screen, camera, input, settings, sound, lines and UI.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static float Distance(Vector3 a, Vector3 b) { Vector3 d = a - b; return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
	}

	public struct Quaternion {
		public static Quaternion identity;
	}

	public static class Mathf {
		public const float Rad2Deg = (float)(180.0 / Math.PI);
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Atan(float f) { return (float)Math.Atan(f); }
		public static float Clamp(float value, float min, float max) { return Math.Min(Math.Max(value, min), max); }
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static float value { get { return (float)random.NextDouble(); } }
		/// <summary>
		/// Never reaches max, since NextDouble is below 1; Unity's float Range includes max.
		/// </summary>
		public static float Range(float min, float max) { return min + value * (max - min); }
		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	/// <summary>
	/// The phone's screen: 480 x 800 pixels.
	/// </summary>
	public static class Screen {
		public static int width { get { return 480; } }
		public static int height { get { return 800; } }
	}

	/// <summary>
	/// The main camera: orthographic, centred on the origin, half-height 5.
	/// </summary>
	public class Camera {
		public static Camera main = new Camera();

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			float pixels = Screen.height / 10f;
			return new Vector3((p.x - Screen.width / 2f) / pixels, (p.y - Screen.height / 2f) / pixels, p.z);
		}
	}

	public enum KeyCode { None = 0, Escape = 27 }

	/// <summary>
	/// The host sets the mouse and the key; the button's changes are seen in the frame they happen.
	/// </summary>
	public static class Input {
		public static Vector3 mousePosition;
		public static bool mouseHeld;
		public static KeyCode key;
		static bool heldBefore;

		/// <summary>
		/// The button number is ignored here; Unity reads the given button (0 left, 1 right, 2
		/// middle).
		/// </summary>
		public static bool GetMouseButton(int button) { return mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return mouseHeld && !heldBefore; }
		public static bool GetMouseButtonUp(int button) { return !mouseHeld && heldBefore; }
		public static bool GetKeyDown(KeyCode k) { return key == k; }

		internal static void EndFrame() {
			heldBefore = mouseHeld;
			key = KeyCode.None;
		}
	}

	/// <summary>
	/// Kept in memory while the program runs.
	/// </summary>
	public static class PlayerPrefs {
		static Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue = 0) { return ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { ints[key] = value; }
		public static void DeleteKey(string key) { ints.Remove(key); }
	}

	public static class Application {
		public static readonly string persistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-data")).FullName;
		public static bool isEditor { get { return false; } }
		public static readonly string identifier = "com.example.game";

		/// <summary>
		/// Quit tells this to the host, which ends the program.
		/// </summary>
		public static event Action quitting;
		public static void Quit() { quitting?.Invoke(); }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public class Material { }

	public class AudioSource : Component {
		public bool mute;
	}

	/// <summary>
	/// Keeps its points; the stand-in draws nothing.
	/// </summary>
	public class LineRenderer : Component {
		public Material material;
		public bool useWorldSpace;
		Vector3[] points = new Vector3[0];

		public void SetVertexCount(int count) { Array.Resize(ref points, count); }
		/// <summary>
		/// The widths are dropped in this stub; Unity's LineRenderer sets its start and end width.
		/// </summary>
		public void SetWidth(float start, float end) { }
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
		public Vector3 GetPosition(int index) { return points[index]; }
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
	}

	public class Image : Component { }

	public class Toggle : Component {
		public bool isOn;
	}
}
