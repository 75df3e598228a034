/*
 * Makes a drawn line body rise at the game speed it copies at start, and destroys it once it
 * passes y=12.
 */
using UnityEngine;

public class LineControl : MonoBehaviour
{

    public float speed;
    public Rigidbody2D r;
    public GameController id;

    void Start()
    {

        r = GetComponent<Rigidbody2D>();
        r.freezeRotation = true;
        // Heavy mass, no gravity and frozen x and rotation let the line push what it meets without
        // being knocked off its vertical path.
        r.mass = 100f;
        r.gravityScale = 0.0f;
        // Continuous detection keeps fast contacts from being missed between physics steps.
        r.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
        id = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        speed = id.speed;

        r.constraints = RigidbodyConstraints2D.FreezeRotationZ | RigidbodyConstraints2D.FreezePositionX;
    }

    // Update is called once per frame
    void Update()
    {
        // Velocity is rewritten every frame, so collisions never slow the line.
        r.velocity = new Vector3(0.0f, 1.0f * speed, 0.0f);

        if (r.position.y >= 12.0f)
        {
            Destroy(gameObject);
        }

    }

}
