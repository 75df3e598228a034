/*
 * Keeps the ball inside the screen width and a fixed height band, and pulls it down harder the
 * higher it rises. Once the ball reaches the top it raises a flag, which GameController reads
 * through isOn() to end the round.
 */
using UnityEngine;

[System.Serializable]
public class Boundary{
	public float xMin, xMax;
}

public class BallMover : MonoBehaviour {
	public Rigidbody2D ball;
	public Collider2D ballCol;
	private Vector3 ySpeed;
	private Vector3 pos;
	private int ind;
	public Boundary boundary;
	public GameController gc;

   void Start(){
   	ball = GetComponent<Rigidbody2D>();
   	ballCol = GetComponent<Collider2D> ();
   	ind = 0;

	pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height,0f));

	// xMin mirrors xMax around zero, each inset by 0.7 units. For example, a corner x of 3 gives
	// bounds of -2.3 to 2.3.
	boundary.xMin = -1f *pos.x + 0.7f; 
	boundary.xMax = pos.x - 0.7f;
   }

   void Update(){
   	 if(ball.transform.position.y > 1.2f) {
   	 	// The downward pull grows with height and game speed: at y=3 and speed 1.5 it is 5*3*1.5 =
   	 	// 22.5.
   	 	ball.AddForce(new Vector2(0f,-5.0f*ball.position.y*gc.speed));
   	 }
   	 if(ball.transform.position.y>=5.5f) {
   	 	// Only Start sets ind back to 0, so once the top is reached the flag stays 1 for the rest
   	 	// of the scene.
   	 	ind = 1;
   	 } 
   	 
   	  // The clamp runs every frame after the forces, so y stays between 1 and 6, which lets the
   	  // 5.5 check above be reached.
   	  ball.position = new Vector2 
   	 	(Mathf.Clamp(ball.position.x, boundary.xMin, boundary.xMax), 
   	 	Mathf.Clamp(ball.position.y, 1f,6f));
  }

  public int isOn(){
  	return ind;
  }

  void onCollisionEnter2D(Collision2D col){
  	Debug.Log("collision");
  	if(col.gameObject.CompareTag("Star")){
  		gc.idStar = gc.idStar + 1;
  		Destroy(col.gameObject);
  		Debug.Log("destroyed");
  	}
  }
}
