// A plain stand-in for the Unity engine's textures (the screen is blank: nothing is rendered) and for its
// bridge to the phone, which prints what it would share.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine {
	public enum TextureFormat { RGB24 = 3 }

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public class Texture2D : Object {
		int width, height;
		byte[] pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipChain) {
			this.width = width;
			this.height = height;
			pixels = new byte[width * height * 3];
		}

		/// <summary>
		/// The stand-in renders nothing, so the screen's pixels are all black.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }

		public void Apply() { }

		public byte[] EncodeToPNG() {
			MemoryStream png = new MemoryStream();
			new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlue, png);
			return png.ToArray();
		}
	}

	/// <summary>
	/// A Java object of the phone: it keeps what its calls set (an Intent its action, type and extras).
	/// </summary>
	public class AndroidJavaObject {
		protected string text;
		Dictionary<string, object> kept = new Dictionary<string, object>();

		/// <summary>
		/// It reads as its first argument where it has one, as a java.io.File reads as its path.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args) { text = args.Length > 0 ? args[0].ToString() : className; }

		public T Call<T>(string methodName, params object[] args) {
			Call(methodName, args);
			return (T)(object)this;
		}

		public void Call(string methodName, params object[] args) {
			if (methodName == "startActivity") {
				Console.WriteLine("share: " + args[0]);
				foreach (KeyValuePair<string, object> e in ((AndroidJavaObject)args[0]).kept) Console.WriteLine("  " + e.Key + ": " + e.Value);
			} else if (methodName == "putExtra") {
				kept[(string)args[0]] = args[1];
			} else {
				kept[methodName.Substring(3).ToLowerInvariant()] = args[0];
			}
		}

		public override string ToString() { return text; }
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }

		/// <summary>
		/// A static field: its name where a string is asked for, 1 (FLAG_GRANT_READ_URI_PERMISSION) where an int is,
		/// else an object (currentActivity).
		/// </summary>
		public T GetStatic<T>(string fieldName) {
			return (T)(typeof(T) == typeof(string) ? fieldName : typeof(T) == typeof(int) ? 1 : (object)new AndroidJavaObject(fieldName));
		}

		/// <summary>
		/// FileProvider.getUriForFile: a content URI under the provider's authority that names the file.
		/// </summary>
		public T CallStatic<T>(string methodName, params object[] args) {
			return (T)(object)new AndroidJavaObject("content://" + args[1] + "/" + Path.GetFileName(args[2].ToString()));
		}
	}
}
