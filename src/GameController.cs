/*
 * Runs one round in either a timed mode or, when the build index is 2, a star mode. The timed mode
 * scores seconds survived and spawns obj from below. The star mode scores stars collected and
 * spawns sobj and obj together. Spawn coroutines loop while idSpawnOne or idSpawnTwo is 0. speedUp
 * reschedules itself every 3 seconds and either shortens spawnTime or raises speed, which new
 * objects copy when they start. Update ends the round when BoxMover counts a box hit or BallMover
 * reports the top, then shows the game-over panel and may save a new best to PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour {
	int score;
	int highScore;
	int music;
	Vector3 pos;
	float screenWidth, screenHeight;
	public BoxMover boxIndicate;
	public BallMover ballIndicate;
	public int idBox;
	public int idStar;
	int idBall;
	int idSpawnOne, idSpawnTwo;
	int idSpeedUp;
	public float speed;
	float spawnTime;
	Vector3 spawnPosition;
	Vector3 spawnPositionToo;
	public Text scoreText;
	public Text gameOverText;
	public GameObject gameOver;
	public GameObject player;
	public GameObject rButton;
	public GameObject bButton;
	public GameObject sButton;
	public GameObject obj;
	public GameObject sobj;
	public GameObject liner;
	public AudioSource playMusic;
	public AudioSource gameOverMusic;
	bool second;
	Scene scene;

	void Start (){
		scene = SceneManager.GetActiveScene();

		// Any build index other than 2 leaves second false, which selects the timed mode.
		if(scene.buildIndex == 1){
			second = false;
			}else if(scene.buildIndex == 2){
			second = true;
		}

		// The audio key defaults to 1 (sound on) when it was never saved; MenuController writes
		// it.
		music = PlayerPrefs.GetInt("audio", 1);
		if(music.Equals(1)){
			playMusic.mute = false;
			gameOverMusic.mute = false;
		}else{
			playMusic.mute = true;
			gameOverMusic.mute = true;
		}

		pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height,0f));

		liner.SetActive(true);	
		score = 0;
		scoreText.gameObject.SetActive (true);
		scoreText.text = string.Empty;
		rButton.SetActive(false);
		bButton.SetActive(false);
		sButton.SetActive (false);
		gameOver.SetActive (false);
		speed = 1.5f;
		idSpawnOne = 0;
		// idSpawnTwo starts at 1, so the two-sided spawner stays idle until speedUp switches
		// phases.
		idSpawnTwo = 1;
		idStar = 0;
		idBox = idBall = 0;
		if(second){
			highScore = PlayerPrefs.GetInt("star", 0);
			spawnTime = 4.0f;
			StartCoroutine (SpawnStars ());
		}else{
		highScore = PlayerPrefs.GetInt("highscore", 0);
		spawnTime = 5.0f;
		StartCoroutine (SpawnObjects ());
		}
		// The first step runs immediately; after that, speedUp reschedules itself with Invoke.
		speedUp ();
	}

	void Update (){
		idBall = ballIndicate.isOn ();
		if (idBox >= 1 || idBall == 1) {
			
			// Setting both flags to 1 stops every spawn loop at its next check, after its current
			// wait ends.
			idSpawnOne = 1;
			idSpawnTwo = 1;
			Destroy (player);		
			GameOverView ();
		} else {
			if(!second){
				// Timed mode truncates seconds since the scene loaded: 12.9 s gives a score of 12.
				score = (int) Time.timeSinceLevelLoad;
				scoreText.text = "Score : " + score;
			}else{
				score = idStar;
				scoreText.text = "Score : " + score;
			}
		}
	}

	IEnumerator SpawnObjects (){
		while (idSpawnOne == 0) {
			// Spawn x follows the player's side: above 1 it is drawn in 0..pos.x, below -1 in
			// -pos.x..0, and otherwise in -1..1.
			if (player.transform.position.x > 1.0f) {
				spawnPosition = new Vector3 (Random.Range (0.0f, pos.x), -5.5f, 0.0f);
			} else if(player.transform.position.x < -1.0f){
				spawnPosition = new Vector3 (Random.Range (-pos.x, 0.0f), -5.5f, 0.0f);
			} else {
				spawnPosition = new Vector3 (Random.Range (-1.0f, 1.0f), -5.5f, 0.0f);
			}
			Quaternion spawnRotation = Quaternion.identity;
			Instantiate (obj, spawnPosition, spawnRotation);
			yield return new WaitForSeconds (spawnTime);
		}
	}

	IEnumerator SpawnObjectsToo (){
		while (idSpawnTwo == 0) {
			
			Vector3 spawnPosition = new Vector3 (Random.Range (-pos.x, 0.0f), -5.5f, 0.0f);
			Vector3 spawnPositionToo = new Vector3 (Random.Range (0.0f, pos.x), -5.5f, 0.0f);
			Quaternion spawnRotation = Quaternion.identity;

			Instantiate (obj, spawnPosition, spawnRotation);
			Instantiate (obj, spawnPositionToo, spawnRotation);
			yield return new WaitForSeconds (spawnTime);
		}
	}

	IEnumerator SpawnStars (){
		while (idSpawnOne == 0) {	
			spawnPosition = new Vector3 (Random.Range (-pos.x, pos.x), -5.5f, 0.0f);
			// The second x is redrawn until it lies more than 0.8 units from the first, so the two
			// spawns never start overlapping.
			do{
			spawnPositionToo = new Vector3 (Random.Range (-pos.x, pos.x), -5.5f, 0.0f);
			} while(spawnPositionToo.x <= spawnPosition.x + 0.8f && spawnPositionToo.x >= spawnPosition.x - 0.8f);
			Quaternion spawnRotation = Quaternion.identity;

			Instantiate (sobj, spawnPosition, spawnRotation);
			Instantiate (obj, spawnPositionToo, spawnRotation);
			yield return new WaitForSeconds (spawnTime);
		}
	}

	void GameOverView(){
		liner.SetActive (false);
		scoreText.gameObject.SetActive (false);
		gameOver.SetActive (true);
		rButton.SetActive (true);
		sButton.SetActive (true);
		bButton.SetActive (true);
		// The check is strictly greater, so a score that only ties the stored best shows GAME OVER
		// and saves nothing.
		if (score > highScore) {
			if (second) {
				PlayerPrefs.SetInt ("star", score);
			} else {
				PlayerPrefs.SetInt ("highscore", score);
			}
			gameOverText.text = "NEW HIGHSCORE\nScore : " + score;
		} else {
			gameOverText.text = "GAME OVER\nScore : " + score;
		}

	}

	/// <summary>
	/// In timed mode, while spawnTime is above 2, a coin flip chooses between cutting spawnTime by
	/// 0.5 and raising speed by 0.15. Once spawnTime is 2 or less, speed is always raised. From 1.5
	/// it takes 17 raises to pass 4. The next raise step then stops the single spawner, resets
	/// speed to 2 and spawnTime to 3, and hands over to SpawnObjectsToo and speedUpToo.
	/// </summary>
	void speedUp(){
		if (!second) {
			if (spawnTime <= 2.0f) {
				idSpeedUp = 1;
			} else {
				idSpeedUp = Random.Range (0, 2);
			}
			if (idSpeedUp == 0) {
				if (spawnTime > 2.0f) {
					spawnTime = spawnTime - 0.5f;
					Invoke ("speedUp", 3.0f);
				}
			} else {
				if (speed < 4.0f) {
					speed = speed + 0.15f;
					Invoke ("speedUp", 3.0f);
				} else {
					idSpawnOne = 1;
					spawnTime = 3.0f;
					speed = 2.0f;
					idSpawnTwo = 0;
					StartCoroutine (SpawnObjectsToo ());
					Invoke ("speedUpToo", 3.0f);
				}
			}
		}else{
			// Star mode never switches phases: spawnTime drops from 4 to no lower than 2, and
			// speed rises by 0.25 with no cap.
			if (spawnTime <= 2.0f) {
				idSpeedUp = 1;
			} else {
				idSpeedUp = Random.Range (0, 2);
			}
			if (idSpeedUp == 0) {
				if (spawnTime > 2.0f) {
					spawnTime = spawnTime - 0.5f;
					Invoke ("speedUp", 3.0f);
				}
			} else {
					speed = speed + 0.25f;
					Invoke ("speedUp", 3.0f);
				} 
			
		}
	}

	void speedUpToo(){
		// spawnTime is set to 3 before this loop starts, so each step raises speed by 0.15 every 3
		// seconds.
		if (spawnTime <= 3.0f) {
			idSpeedUp = 1;
		} else {
			idSpeedUp = Random.Range (0, 2);
		}
		if (idSpeedUp == 0) {
			if (spawnTime > 2.0f) {
				spawnTime = spawnTime - 0.5f;
				Invoke ("speedUpToo", 3.0f);
			}
		} else {
			speed = speed + 0.15f;
			Invoke ("speedUpToo", 3.0f);
		}
	}

	/// <summary>
	/// ShareScript reads this for its share message; it holds the last score Update computed.
	/// </summary>
	public int GetScore(){
return score;
	}

}
