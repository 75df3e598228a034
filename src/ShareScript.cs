/*
 * Captures the current screen and saves it as a PNG in persistent storage. On device, it then
 * hands the file and a score message to an Android send intent. isProcessing stops ButtonShare
 * from starting a second capture while one is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

public class ShareScript : MonoBehaviour {
	bool isProcessing = false;
	public string mensaje;
	public GameController gc;

	public void ButtonShare() {
		if(!isProcessing) {
			StartCoroutine(ShareScreenshot());
		}
	}

	public IEnumerator ShareScreenshot() {
		isProcessing = true;
		// ReadPixels must run after rendering finishes, so the capture waits for the end of the
		// frame.
		yield return new WaitForEndOfFrame();
		Texture2D screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
		screenTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		screenTexture.Apply();

		byte[] dataToSave = screenTexture.EncodeToPNG();
		// Only the PNG bytes are needed from here on, so the texture is freed right after
		// encoding.
		Destroy(screenTexture);
		// The timestamp makes each file name distinct down to the second.
		string destination = Path.Combine(Application.persistentDataPath, System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");
		File.WriteAllBytes(destination, dataToSave);
		mensaje = "I just reach " + gc.GetScore() +" points in Ball Liner. Check out how far you go:"+
		"\nhttps://play.google.com/store/apps/details?id=com.example.ballliner";

		// In the editor the file is still written, but no intent is sent.
		if(!Application.isEditor) {
				AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
				AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
				intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

				AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
				// getUriForFile looks up the provider by its authority, Application.identifier
				// plus .share, which must match the registered one.
				AndroidJavaClass uriClass = new AndroidJavaClass("androidx.core.content.FileProvider");
				// A content URI from the provider in Plugins/Android lets the receiving app read the PNG.
				AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("getUriForFile", currentActivity, Application.identifier + ".share", new AndroidJavaObject("java.io.File", destination));
				intentObject.Call<AndroidJavaObject>("addFlags", intentClass.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION"));
				intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);

				intentObject.Call<AndroidJavaObject>("setType", "text/plain");
				intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), mensaje);
				intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "SUBJECT");

				intentObject.Call<AndroidJavaObject>("setType", "image/*");

				currentActivity.Call("startActivity", intentObject);
		}

		// The flag clears only after startActivity returns, so taps made during the capture are
		// ignored.
		isProcessing = false;
	}
}
