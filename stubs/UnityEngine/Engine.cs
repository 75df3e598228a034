// A plain stand-in for the Unity engine: objects, components, messages, coroutines, time and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

		/// <summary>
		/// Takes effect at the end of the frame.
		/// </summary>
		public static void Destroy(Object o) { if (o) Host.doomed.Add(o); }

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			GameObject g = new GameObject(original.name);
			g.tag = original.tag;
			foreach (Component c in original.components.Skip(1)) g.components.Add(c.CopyTo(g));
			g.transform.position = position;
			return g;
		}

		/// <summary>
		/// The components of type T on the scene's active objects.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object {
			return Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(c => c).ToArray();
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		bool active = true;
		public string tag = "Untagged";

		public GameObject(string name) {
			this.name = name;
			AddComponent<Transform>();
			Host.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeInHierarchy { get { return active && !destroyed && (!transform.parent || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) { active = value; }
		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)components.FirstOrDefault(c => c is T && !c.destroyed); }

		public static GameObject FindGameObjectWithTag(string t) { return Host.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == t); }
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public bool CompareTag(string t) { return gameObject.CompareTag(t); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		internal Component CopyTo(GameObject g) {
			Component c = (Component)MemberwiseClone();
			c.gameObject = g;
			return c;
		}
	}

	/// <summary>
	/// A child keeps its place relative to its parent; only the turn about z is kept.
	/// </summary>
	public class Transform : Component {
		Vector3 local;
		Transform up;
		public Vector3 eulerAngles;

		public Transform parent {
			get { return up; }
			set { Vector3 p = position; up = value; position = p; }
		}

		public Vector3 position {
			get { return up ? up.position + local : local; }
			set { local = up ? value - up.position : value; }
		}

		public void Rotate(float x, float y, float z) { eulerAngles = eulerAngles + new Vector3(x, y, z); }
	}

	public class MonoBehaviour : Component {
		internal bool started;

		public void StartCoroutine(IEnumerator routine) { Host.Resume(this, routine); }
		public void Invoke(string methodName, float time) { Host.waits.Add(new Host.Wait { owner = this, method = methodName, due = Host.now + time }); }
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	public static class Time {
		public static float timeSinceLevelLoad { get { return (float)Host.now; } }
	}

	/// <summary>
	/// Not a Unity type: the host's side of the stand-in, which runs the frames.
	/// </summary>
	public static class Host {
		internal class Wait {
			public MonoBehaviour owner;
			public IEnumerator routine;
			public string method;
			public double due;
			public bool endOfFrame;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> doomed = new List<Object>();
		internal static List<Wait> waits = new List<Wait>();
		internal static int frame, levelStart;
		internal static double now { get { return (frame - levelStart) / 60.0; } }

		/// <summary>
		/// An object kept outside the scene, for Instantiate to copy.
		/// </summary>
		public static GameObject Prefab(string name) {
			GameObject g = new GameObject(name);
			objects.Remove(g);
			return g;
		}

		/// <summary>
		/// One frame of 1/60 s: Starts, physics, Updates, Invokes and coroutines, then the frame's end.
		/// </summary>
		public static void Frame() {
			frame++;
			foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>()) {
				if (!b.started && b.gameObject.activeInHierarchy) {
					b.started = true;
					Send(b, "Start");
				}
			}
			Physics2D.Step();
			foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>()) {
				if (b.started && b.gameObject.activeInHierarchy) Send(b, "Update");
			}
			Due(w => !w.endOfFrame && w.due <= now + 1e-6);
			Due(w => w.endOfFrame);
			foreach (Object o in doomed) {
				o.destroyed = true;
				if (o is Component c) c.gameObject.components.Remove(c);
			}
			doomed.Clear();
			foreach (GameObject g in objects.FindAll(g => Gone(g.transform))) {
				End(g);
				objects.Remove(g);
			}
			Input.EndFrame();
		}

		/// <summary>
		/// The object and its components are gone: their coroutines and invokes stop.
		/// </summary>
		internal static void End(GameObject g) {
			g.destroyed = true;
			g.components.ForEach(c => c.destroyed = true);
		}

		static bool Gone(Transform t) { return t.gameObject.destroyed || t.parent != null && Gone(t.parent); }

		static void Due(Predicate<Wait> ready) {
			foreach (Wait w in waits.FindAll(ready)) {
				waits.Remove(w);
				if (w.owner.destroyed) continue;
				if (w.method != null) Send(w.owner, w.method);
				else Resume(w.owner, w.routine);
			}
		}

		internal static void Resume(MonoBehaviour owner, IEnumerator routine) {
			if (!routine.MoveNext()) return;
			WaitForSeconds s = routine.Current as WaitForSeconds;
			waits.Add(new Wait { owner = owner, routine = routine, endOfFrame = routine.Current is WaitForEndOfFrame, due = now + (s != null ? s.seconds : 0.001) });
		}

		/// <summary>
		/// Calls the script's method of that name, private ones too, where it has one.
		/// </summary>
		internal static void Send(Component c, string method, object arg = null) {
			MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null) m.Invoke(c, arg == null ? null : new[] { arg });
		}
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name;
		public int buildIndex;
	}

	public static class SceneManager {
		static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static Scene active;

		/// <summary>
		/// Not a Unity member: the host adds each scene's builder, in build order.
		/// </summary>
		public static void Register(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

		public static Scene GetActiveScene() { return active; }

		public static void LoadScene(string name) {
			Host.objects.ForEach(Host.End);
			Host.objects.Clear();
			Host.waits.Clear();
			Host.doomed.Clear();
			Host.levelStart = Host.frame;
			active = new Scene { name = name, buildIndex = scenes.FindIndex(s => s.Key == name) };
			scenes[active.buildIndex].Value();
		}
	}
}
