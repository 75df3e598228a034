// The start: the host's part. It builds the scenes Menu, Main and Second as their scene files would, takes
// typed commands and prints what the screen shows.
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game {
	static Game() {
		SceneManager.Register("Menu", Menu);
		SceneManager.Register("Main", Play);
		SceneManager.Register("Second", Play);
	}

	static void Main() {
		Application.quitting += () => System.Environment.Exit(0);
		System.Console.Write(Start());
		for (string line; (line = System.Console.ReadLine()) != null;) System.Console.Write(Do(line));
	}

	/// <summary>
	/// Opens the menu, as the game does on the phone, and gives the screen.
	/// </summary>
	public static string Start() {
		SceneManager.LoadScene("Menu");
		Host.Frame();
		return Show();
	}

	static T Add<T>(string name, string tag = "Untagged", GameObject parent = null) where T : Component, new() {
		GameObject g = new GameObject(name);
		g.tag = tag;
		if (parent) g.transform.parent = parent.transform;
		return g.AddComponent<T>();
	}

	static void Menu() {
		MenuController m = Add<MenuController>("MenuController");
		m.highScoreText = Add<Text>("highScoreText");
		m.starsText = Add<Text>("starsText");
		m.play = Add<Image>("play").gameObject;
		m.i = Add<Image>("i Info");
		m.i2 = Add<Image>("i2 Exit?");
		m.i3 = Add<Image>("i3 Help");
		m.i4 = Add<Image>("i4 Settings");
		m.i5 = Add<Image>("i5 Modes");
		m.i6 = Add<Image>("i6 Scores");
		m.menuMusic = Add<AudioSource>("menuMusic");
		m.sound = Add<Toggle>("sound");
		Add<Button>("Button");
		BallMenuMover ball = Add<BallMenuMover>("ball");
		ball.ball = ball.gameObject.AddComponent<Rigidbody>();
		ball.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
		ball.transform.position = new Vector3(0f, 2f, 0f);
		Add<BoxCollider2D>("Box", "Box").transform.position = new Vector3(0f, -1f, 0f);
	}

	/// <summary>
	/// Main (box mode) and Second (star mode) are built alike; GameController tells them apart.
	/// </summary>
	static void Play() {
		GameController gc = Add<GameController>("GameController", "GameController");
		gc.gameObject.AddComponent<DestroybyBoundaries>();
		BallMover ball = Add<BallMover>("ball", "Player");
		Body(ball.gameObject);
		ball.transform.position = new Vector3(0f, 1f, 0f);
		ball.boundary = new Boundary();
		ball.gc = gc;
		gc.player = ball.gameObject;
		gc.ballIndicate = ball;
		gc.obj = Body(Host.Prefab("box"));
		gc.obj.tag = "Box";
		gc.boxIndicate = gc.obj.GetComponent<BoxMover>();
		gc.sobj = Body(Host.Prefab("star"));
		gc.sobj.tag = "Star";
		gc.liner = Add<DrawPhysicsLine>("liner").gameObject;
		gc.liner.GetComponent<DrawPhysicsLine>().lineMaterial = new Material();
		gc.scoreText = Add<Text>("scoreText");
		gc.gameOver = Add<Image>("gameOver").gameObject;
		gc.gameOverText = Add<Text>("gameOverText", parent: gc.gameOver);
		gc.rButton = Add<Image>("rButton").gameObject;
		gc.bButton = Add<Image>("bButton").gameObject;
		gc.sButton = Add<Image>("sButton").gameObject;
		gc.playMusic = Add<AudioSource>("playMusic");
		gc.gameOverMusic = Add<AudioSource>("gameOverMusic");
		Add<Button>("Button");
		Add<ShareScript>("ShareScript").gc = gc;
	}

	/// <summary>
	/// The ball, a box and a star: a body that no gravity pulls, a box collider and, but for the ball,
	/// BoxMover.
	/// </summary>
	static GameObject Body(GameObject g) {
		g.AddComponent<Rigidbody2D>().gravityScale = 0f;
		g.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
		if (g.tag != "Player") g.AddComponent<BoxMover>();
		return g;
	}

	/// <summary>
	/// Carries out one command and gives the screen after it.
	/// </summary>
	public static string Do(string line) {
		string[] w = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (w.Length > 0 ? w[0] : "") {
			case "click":
				if (!Click(w[1], w.Length > 2 ? bool.Parse(w[2]) : (bool?)null)) return "no control here calls " + w[1] + "\n";
				Host.Frame();
				break;
			case "drag":
				Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0f);
				Input.mouseHeld = true;
				Host.Frame();
				Input.mousePosition = new Vector3(Number(w[3]), Number(w[4]), 0f);
				Host.Frame();
				Input.mouseHeld = false;
				Host.Frame();
				break;
			case "key":
				Input.key = (KeyCode)System.Enum.Parse(typeof(KeyCode), w[1]);
				Host.Frame();
				break;
			case "wait":
				for (int n = (int)System.Math.Round(Number(w[1]) * 60); n > 0; n--) Host.Frame();
				break;
			default:
				return "unknown command: " + line + "\n";
			}
		} catch (System.SystemException) {
			return "cannot read: " + line + "\n";
		}
		return Show();
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>
	/// The UI control wired to the method is pressed: the scene's script that has it gets the call; a
	/// toggle's bool is shown on the toggle too.
	/// </summary>
	static bool Click(string method, bool? on) {
		foreach (MonoBehaviour s in Object.FindObjectsOfType<MonoBehaviour>()) {
			MethodInfo m = s.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (m == null || m.GetParameters().Length != (on == null ? 0 : 1)) continue;
			if (on != null) Object.FindObjectsOfType<Toggle>()[0].isOn = on.Value;
			m.Invoke(s, on == null ? null : new object[] { on.Value });
			return true;
		}
		return false;
	}

	/// <summary>
	/// What the screen shows: texts, panels and buttons, the sound, the ball, boxes, stars and lines.
	/// </summary>
	public static string Show() {
		StringBuilder s = new StringBuilder("== " + SceneManager.GetActiveScene().name + "\n");
		foreach (Text t in Object.FindObjectsOfType<Text>()) s.Append("text: " + t.text + "\n");
		s.Append("shown: " + string.Join(", ", Object.FindObjectsOfType<Image>().Select(i => i.gameObject.name)) + "\n");
		foreach (Toggle t in Object.FindObjectsOfType<Toggle>()) s.Append(t.gameObject.name + " toggle: " + (t.isOn ? "on" : "off") + "\n");
		foreach (AudioSource a in Object.FindObjectsOfType<AudioSource>()) s.Append(a.gameObject.name + ": " + (a.mute ? "muted" : "playing") + "\n");
		foreach (Transform t in Object.FindObjectsOfType<Transform>()) {
			Vector3 p = t.position;
			string what = t.GetComponent<BallMover>() != null || t.GetComponent<BallMenuMover>() != null ? "ball" : t.CompareTag("Box") ? "box" : t.CompareTag("Star") ? "star" : null;
			if (what == "ball" || what != null && p.y >= -5f && p.y <= 5f) s.Append(what + " " + At(p) + "\n");
		}
		foreach (LineRenderer l in Object.FindObjectsOfType<LineRenderer>()) {
			Vector3 from = l.GetPosition(0), to = l.GetPosition(1);
			if (!l.useWorldSpace) {
				from += l.transform.position;
				to += l.transform.position;
			}
			if (from.y <= 5f || to.y <= 5f) s.Append("line " + At(from) + " to " + At(to) + "\n");
		}
		return s.ToString();
	}

	static string At(Vector3 p) { return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", p.x, p.y); }
}
