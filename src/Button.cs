/*
 * Scene-switching handlers for UI buttons: Restart reloads the active scene by its name, and the
 * others load the Main, Second or Menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Button : MonoBehaviour {

   public void Restart(){
   	SceneManager.LoadScene (SceneManager.GetActiveScene().name);
   }

   public void PlayOne(){
   	SceneManager.LoadScene ("Main");
   } 

   public void PlayTwo(){
   	SceneManager.LoadScene ("Second");
   }

   public void Back(){
   	SceneManager.LoadScene ("Menu");
   }
}
