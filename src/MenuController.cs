/*
 * Drives the main menu. It shows the saved best time and star totals from PlayerPrefs and syncs
 * the sound toggle and menu music with the audio key. It moves between panels by toggling play and
 * the images i to i6. Escape opens the exit confirmation panel i2, and Reset deletes both score
 * keys.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour {
	int highScore;
	public Text highScoreText;
	public Text starsText;
	public GameObject play;
	public Image i, i2, i3, i4, i5, i6;
	public AudioSource menuMusic;
	public Toggle sound;
	int music;

	void Start(){
		highScore = PlayerPrefs.GetInt("highscore", 0);
		highScoreText.text = "High Score : " + highScore;
		// GetInt without a default returns 0 when no star score has been saved.
		starsText.text = "Stars Collected : " + PlayerPrefs.GetInt("star");

		music = PlayerPrefs.GetInt("audio", 1);
		if(music.Equals(1)){
			menuMusic.mute = false;
			sound.isOn = true;
		}else{
			menuMusic.mute = true;
			sound.isOn = false;
		}

		// All six panels start hidden.
		i.gameObject.SetActive (false);
		i2.gameObject.SetActive (false);
		i3.gameObject.SetActive (false);
		i4.gameObject.SetActive (false);
		i5.gameObject.SetActive (false);
		i6.gameObject.SetActive (false);
	}

	void Update() {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			ExitTrigger ();
		}
	}

	public void Info(){
		i4.gameObject.SetActive (false);
		i.gameObject.SetActive (true);
	}

	public void Help(){
		i4.gameObject.SetActive (false);
		i3.gameObject.SetActive (true);
	}

	public void Settings(){
		// Hides i5 and i6, the panels that startPlay and infoScore open, so the settings panel
		// replaces them.
		play.gameObject.SetActive (false);
		i4.gameObject.SetActive (true);
		i6.gameObject.SetActive (false);
		i5.gameObject.SetActive (false);
	}

	public void Close(){
		i.gameObject.SetActive (false);
		i4.gameObject.SetActive (true);
		i3.gameObject.SetActive (false);
		play.gameObject.SetActive (false);
	}

    public void CloseAll(){
		i.gameObject.SetActive (false);
		i4.gameObject.SetActive (false);
		i3.gameObject.SetActive (false);
		i5.gameObject.SetActive (false);
		i6.gameObject.SetActive (false);
		play.gameObject.SetActive (true);
	}

	void ExitTrigger(){
		// CloseAll re-enables play, so play is hidden again right after, leaving only i2 showing.
		CloseAll();
		play.gameObject.SetActive (false);
		i2.gameObject.SetActive (true);
	}

	public void ExitCancel(){
		i2.gameObject.SetActive (false);
		CloseAll();
	}

	public void Exit(){
		Application.Quit();
	}

	public void Reset(){
		// Only the two score keys are cleared; the audio preference survives.
		PlayerPrefs.DeleteKey("highscore");
		PlayerPrefs.DeleteKey("star");
		highScore = 0;
		highScoreText.text = "High Score : " + highScore;
		starsText.text = "Stars Collected : 0";
	}

	public void toggleAudio(bool t){
		// Stores 1 or 0 under the audio key, which GameController reads at round start to mute or
		// unmute both of its tracks.
		if(t.Equals(true)){
			PlayerPrefs.SetInt("audio", 1);
			menuMusic.mute = false;
		}else{
			PlayerPrefs.SetInt("audio", 0);
			menuMusic.mute = true;
		}
	}

	public void startPlay(){
		play.gameObject.SetActive (false);
		i5.gameObject.SetActive (true);
	}

	public void infoScore(){
		play.gameObject.SetActive (false);
		i6.gameObject.SetActive (true);
		i4.gameObject.SetActive (false);
		i5.gameObject.SetActive (false);
	}
}
