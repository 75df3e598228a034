/*
 * Xunit tests play the game through Game.Start and Game.Do, checking the screen text that Show
 * returns, and reach into scene objects through Object.FindObjectsOfType for state the screen does
 * not print. PlayerPrefs, the Host's lists and the input are static and shared by every test, so
 * each test begins by loading the menu, which clears the scene, waits and pending destroys. A
 * command's time is counted in frames of 1/60 s, so "wait 0.1" runs 6 frames.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The game's jobs, played through the scenes and the commands of the start, then the rules they rest on.
/// </summary>
public class GameTests {
	/// <summary>
	/// Opens the menu with nothing stored, then carries out the commands.
	/// </summary>
	static string Open(params string[] commands) {
		// Deleting rather than zeroing lets each GetInt fall back to its own default, as on a
		// first run.
		foreach (string key in new[] { "highscore", "star", "audio" }) PlayerPrefs.DeleteKey(key);
		string screen = Game.Start();
		foreach (string c in commands) screen = Game.Do(c);
		return screen;
	}

	/// <summary>
	/// Opens the menu with these bests and this sound setting stored.
	/// </summary>
	static string OpenWith(int highscore, int star, int audio) {
		PlayerPrefs.SetInt("highscore", highscore);
		PlayerPrefs.SetInt("star", star);
		PlayerPrefs.SetInt("audio", audio);
		return Game.Start();
	}

	/// <summary>
	/// Gives the first active match in scene order and throws IndexOutOfRangeException when there
	/// is none.
	/// </summary>
	static T Find<T>() where T : Object { return Object.FindObjectsOfType<T>()[0]; }

	/// <summary>
	/// A copy of the scene's prefab where the ball is: it touches the ball in the next frame.
	/// </summary>
	static void AtBall(Func<GameController, GameObject> prefab) {
		// Prefabs sit outside Host.objects, so only this copy is found; it lands on the ball's
		// centre, and in the next Physics2D.Step their colliders overlap and each side's scripts
		// get the collision message.
		Object.Instantiate(prefab(Find<GameController>()), Find<BallMover>().transform.position, Quaternion.identity);
	}

	[Fact]
	public void MenuOpensWithTheStoredBestsAndSound() {
		string screen = OpenWith(12, 4, 0);
		foreach (string shown in new[] { "High Score : 12\n", "Stars Collected : 4\n", "shown: play\n", "sound toggle: off", "menuMusic: muted" }) Assert.Contains(shown, screen);
	}

	[Fact]
	public void MenuButtonsShowAndHideThePanels() {
		Open();
		// Each expected line ends in "\n", so at every step exactly one Image may be active; Close
		// after Info or Help is expected to return to the settings panel.
		foreach (var (command, shown) in new[] { ("startPlay", "i5 Modes"), ("CloseAll", "play"), ("Settings", "i4 Settings"), ("Info", "i Info"),
			("Close", "i4 Settings"), ("Help", "i3 Help"), ("Close", "i4 Settings"), ("infoScore", "i6 Scores"), ("CloseAll", "play") }) {
			Assert.Contains("shown: " + shown + "\n", Game.Do("click " + command));
		}
	}

	[Fact]
	public void EscapeAsksBeforeExit() {
		bool quit = false;
		Action quitting = () => quit = true;
		Application.quitting += quitting;
		Assert.Contains("shown: i2 Exit?\n", Open("key Escape"));
		Assert.Contains("shown: play\n", Game.Do("click ExitCancel"));
		Game.Do("click Exit");
		// Removed before the check, so a failing test still leaves no handler on the static event.
		Application.quitting -= quitting;
		Assert.True(quit);
	}

	[Fact]
	public void ResetDeletesBothBestsAndKeepsTheAudio() {
		OpenWith(9, 5, 0);
		string screen = Game.Do("click Reset");
		Assert.Contains("High Score : 0\n", screen);
		Assert.Contains("Stars Collected : 0\n", screen);
		// A default of -1 tells a deleted key apart from one stored as 0.
		Assert.Equal(-1, PlayerPrefs.GetInt("highscore", -1));
		Assert.Equal(-1, PlayerPrefs.GetInt("star", -1));
		// The stored 0 comes back instead of the default 1, which proves the audio key was kept.
		Assert.Equal(0, PlayerPrefs.GetInt("audio", 1));
	}

	[Fact]
	public void SoundSettingMutesTheMenuAndBothGameSources() {
		// Click finds toggleAudio as the one-parameter method and sets the first Toggle to false
		// before calling it.
		Assert.Contains("menuMusic: muted", Open("click toggleAudio false"));
		string screen = Game.Do("click PlayTwo");
		Assert.Contains("playMusic: muted", screen);
		Assert.Contains("gameOverMusic: muted", screen);
		Game.Do("click Back");
		Assert.Contains("menuMusic: playing", Game.Do("click toggleAudio true"));
		// Plain GetInt gives 0 for a missing key, so 1 shows the setting was written.
		Assert.Equal(1, PlayerPrefs.GetInt("audio"));
	}

	[Fact]
	public void SceneButtonsOpenAndRestartTheScenes() {
		Assert.StartsWith("== Main", Open("click PlayOne", "wait 2"));
		Assert.Contains("text: Score : 0\n", Game.Do("click Restart"));
		// Build index 1 is Main, because Game's static constructor registers Menu, Main and Second
		// in that order.
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		Assert.StartsWith("== Menu", Game.Do("click Back"));
		Assert.StartsWith("== Second", Game.Do("click PlayTwo"));
	}

	[Fact]
	public void BoxModeScoresSecondsUntilABoxTouchesTheBall() {
		// LoadScene resets levelStart, the click runs one frame and "wait 3" runs 180 more, so
		// timeSinceLevelLoad reads 181/60 ≈ 3.02 s when Score : 3 is expected.
		Assert.Contains("text: Score : 3\n", Open("click PlayOne", "wait 3"));
		BoxMover box = Find<BoxMover>();
		float y = box.transform.position.y;
		Game.Do("wait 0.2");
		// Box bodies have gravityScale 0, so over 12 frames the box moves 12 · v/60 with an
		// unchanged velocity v; the check expects v to equal its speed.
		Assert.Equal(y + box.speed * 0.2f, box.transform.position.y, 3);
		AtBall(gc => gc.obj);
		string screen = Game.Do("wait 0.1");
		Assert.Contains("text: NEW HIGHSCORE\nScore : 3\nshown: gameOver, rButton, bButton, sButton\n", screen);
		Assert.Equal(3, PlayerPrefs.GetInt("highscore"));
		// After game over a drag must leave no line on the screen.
		Assert.DoesNotContain("line", Game.Do("drag 100 300 300 300"));
	}

	[Fact]
	public void StarModeCountsStarsUntilABoxTouchesTheBall() {
		Open("click PlayTwo");
		Assert.True(Math.Abs(GameObject.FindGameObjectWithTag("Star").transform.position.x - GameObject.FindGameObjectWithTag("Box").transform.position.x) > 0.8f);
		AtBall(gc => gc.sobj);
		Assert.Contains("text: Score : 1\n", Game.Do("wait 0.1"));
		AtBall(gc => gc.obj);
		Assert.Contains("text: NEW HIGHSCORE\nScore : 1\n", Game.Do("wait 0.1"));
		Assert.Contains("Stars Collected : 1\n", Game.Do("click Back"));
	}

	[Fact]
	public void BallIsPulledDownAndKeptOnScreenAndEndsTheRunAtTheTop() {
		Open("click PlayOne");
		Rigidbody2D ball = Find<BallMover>().ball;
		ball.position = new Vector2(9f, 3f);
		Game.Do("wait 0.5");
		Assert.Equal(2.3f, ball.position.x, 3);
		Assert.InRange(ball.position.y, 1f, 2.9f);
		ball.position = new Vector2(-9f, -3f);
		Game.Do("wait 0.1");
		// A ball put below and left of the screen is expected back at x -2.3 and y 1 within 6
		// frames.
		Assert.Equal((-2.3f, 1f), (ball.position.x, ball.position.y));
		ball.position = new Vector2(0f, 9f);
		Assert.Contains("text: GAME OVER\nScore : 0\n", Game.Do("wait 0.1"));
		Assert.InRange(ball.position.y, 5.5f, 6f);
	}

	[Fact]
	public void LineUnderTheBallCarriesItUpAndLeavesAtTheTop() {
		// ScreenToWorldPoint divides by 80 pixels per unit about the centre (240, 400), so (160,
		// 440) maps to (-1, 0.5) and (320, 440) to (1, 0.5).
		Assert.Contains("line (-1.00, 0.50) to (1.00, 0.50)\n", Open("click PlayOne", "drag 160 440 320 440"));
		Game.Do("wait 2");
		Assert.True(Find<BallMover>().transform.position.y > 3f);
		Assert.Contains("NEW HIGHSCORE", Game.Do("wait 2"));
		Game.Do("wait 5");
		Assert.Empty(Object.FindObjectsOfType<LineControl>());
	}

	[Fact]
	public void ShareSavesTheScreenAndSharesTheScoreOnce() {
		Open("click PlayOne", "wait 1");
		AtBall(gc => gc.obj);
		Game.Do("wait 0.1");
		// Earlier runs' files are removed so Assert.Single sees only this share's PNG.
		foreach (string old in Directory.GetFiles(Application.persistentDataPath)) File.Delete(old);
		TextWriter console = Console.Out;
		StringWriter shared = new StringWriter();
		// The stub's startActivity prints "share:" and the Intent's extras to the console, so
		// capturing the console captures the share.
		Console.SetOut(shared);
		Find<ShareScript>().ButtonShare();
		Find<ShareScript>().ButtonShare();
		Game.Do("wait 0.1");
		Console.SetOut(console);
		byte[] png = File.ReadAllBytes(Assert.Single(Directory.GetFiles(Application.persistentDataPath, "*.png")));
		Assert.Equal(new byte[] { 137, 80, 78, 71, 0, 0, 1, 224, 0, 0, 3, 32 }, png.Take(4).Concat(png.Skip(16).Take(8)));
		// Splitting on "share:" leaves one piece per share after the first, so two presses must
		// give one share.
		Assert.Single(shared.ToString().Split("share:").Skip(1));
		Assert.Contains("EXTRA_TEXT: I just reach 1 points", shared.ToString());
		// The stub's getUriForFile builds this URI from its authority argument and the file name.
		Assert.Contains("EXTRA_STREAM: content://com.example.game.share/", shared.ToString());
		// The stub's GetStatic<int> gives 1 for any int field, so the flag read back is 1.
		Assert.Contains("flags: 1", shared.ToString());
	}

	[Fact]
	public void MenuBallBouncesOnItsBox() {
		Open();
		Transform ball = Find<BallMenuMover>().transform;
		// low starts above any reachable height; rise is the largest climb from the lowest point
		// seen so far, over 40 samples of 3 frames each.
		float low = 9f, rise = 0f;
		for (int n = 0; n < 40; n++) {
			Game.Do("wait 0.05");
			low = Math.Min(low, ball.position.y);
			rise = Math.Max(rise, ball.position.y - low);
		}
		// The Box collider keeps the default size 1, so its top is at -1 + 0.5 = -0.5; the ball,
		// half-size 0.25, is pushed out to rest with its centre near -0.25.
		Assert.InRange(low, -0.3f, 0f);
		Assert.True(rise > 0.3f);
	}

	[Fact]
	public void DestroybyBoundariesRemovesTheObjectGiven() {
		Open("click PlayOne");
		Find<DestroybyBoundaries>().destroy(Find<BallMover>().gameObject);
		Assert.DoesNotContain("ball", Game.Do("wait 0.05"));
	}

	[Fact]
	public void BoxesSpawnInThePlayersHalfOrNearTheCentre() {
		foreach (var (x, low, high) in new[] { (2f, 0f, 3f), (-2f, -3f, 0f), (0.5f, -1f, 1f) }) {
			Open("click PlayOne");
			BallMover ball = Find<BallMover>();
			// Without the ball's collider no box can end the run, so spawning goes on for 306
			// frames.
			Object.Destroy(ball.ballCol);
			ball.transform.position = new Vector3(x, 1f, 0f);
			Game.Do("wait 5.1");
			// New objects are appended to Host.objects, so Last is the newest box.
			Assert.InRange(Object.FindObjectsOfType<BoxMover>().Last().transform.position.x, low, high);
		}
	}

	[Fact]
	public void SpeedRampsIntoTwoBoxesInBoxModeAndHasNoCapInStarMode() {
		Open("click PlayOne");
		Object.Destroy(Find<BallMover>().ballCol);
		Game.Do("wait 80");
		GameController gc = Find<GameController>();
		// spawnTime is private, so it is read by reflection.
		Assert.Equal(3f, typeof(GameController).GetField("spawnTime", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gc));
		Assert.InRange(gc.speed, 2.4f, 3.4f);
		Game.Do("click PlayTwo");
		Object.Destroy(Find<BallMover>().ballCol);
		Game.Do("wait 60");
		Assert.True(Find<GameController>().speed > 4f);
	}

	[Fact]
	public void GameOverSavesOnlyAHigherBestUnderTheModesKey() {
		Open("click PlayOne");
		// Set after Open, which deletes the key, so the score of 0 must not replace the stored 9.
		PlayerPrefs.SetInt("highscore", 9);
		AtBall(gc => gc.obj);
		Assert.Contains("text: GAME OVER\nScore : 0\n", Game.Do("wait 0.1"));
		Game.Do("click PlayTwo");
		AtBall(gc => gc.sobj);
		Game.Do("wait 0.1");
		AtBall(gc => gc.obj);
		Game.Do("wait 0.1");
		Assert.Equal((9, 1), (PlayerPrefs.GetInt("highscore"), PlayerPrefs.GetInt("star")));
	}

	[Fact]
	public void LineColliderIsAsLongAsTheStrokeAtItsMidpointAndAngle() {
		Open("click PlayOne");
		// For "200 300 280 380" the ends map to (-0.5, -1.25) and (0.5, -0.25): midpoint (0,
		// -0.75), length √2 ≈ 1.414, angle 45. A 10-pixel stroke, 0.125 units long, is expected to
		// add no collider.
		foreach (var (drag, length, angle) in new[] { ("200 300 280 380", 1.414f, 45f), ("280 300 200 380", 1.414f, -45f), ("240 300 240 380", 1f, 90f), ("240 300 250 300", 0f, 0f) }) {
			int before = Colliders().Length;
			Game.Do("drag " + drag);
			if (length == 0f) {
				Assert.Equal(before, Colliders().Length);
				continue;
			}
			BoxCollider2D col = Colliders().Last();
			Assert.Equal((length, 0f, -0.75f, angle), ((float)Math.Round(col.size.x, 3), col.transform.position.x, col.transform.position.y, col.transform.eulerAngles.z));
		}
	}

	/// <summary>
	/// Line colliders are told apart from the ball's and the boxes' by their object name.
	/// </summary>
	static BoxCollider2D[] Colliders() { return Object.FindObjectsOfType<BoxCollider2D>().Where(c => c.gameObject.name == "lineCollider").ToArray(); }
}
