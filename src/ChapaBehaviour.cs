/*
 * Flicks a piece with a mouse drag and leaves Shadow prefab copies while it moves fast.
 * OnMouseDown records where and when the press began. OnMouseUp turns the drag into a direction
 * and a speed, and the next FixedUpdate applies them once as horizontal velocity. Update and
 * OnCollisionEnter spawn marks the same way the ball script does.
 */
using UnityEngine;

public class ChapaBehaviour : MonoBehaviour
{
    public Rigidbody rigidBody;

    private Vector2 movement;
    public Vector2 movementSpeed;
    private Vector2 movementStart;
    private float movementStartTime;
    public float speed;
    private GameObject Shadow;

    // Start is called before the first frame update
    void Start()
    {
        Shadow = Resources.Load<GameObject>("Shadow");
    }

    // Update is called once per frame
    void Update()
    {
        if (rigidBody.velocity.x * rigidBody.velocity.x > 1.0f || rigidBody.velocity.z * rigidBody.velocity.z > 1.0f)
        {
            GameObject go = Instantiate(
                Shadow,
                new Vector3(transform.position.x, transform.position.y, transform.position.z),
                transform.localRotation * Quaternion.Euler(90, 0, 0));
            go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, go.transform.position.z);
        }
    }

    void FixedUpdate()
    {
        // speed is zeroed after use, so each release moves the piece only once. A zero-length drag
        // normalizes to a zero direction and is skipped.
        if (movement != Vector2.zero && speed > 0)
        {
            // Screen x and y map to world x and z, and vertical velocity is kept.
            rigidBody.velocity = new Vector3(movement.x * speed * Time.deltaTime, rigidBody.velocity.y, movement.y * speed * Time.deltaTime);
            speed = 0;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.name != "Terrain")
        {
            if (rigidBody.velocity.x * rigidBody.velocity.x > 1.0f || rigidBody.velocity.z * rigidBody.velocity.z > 1.0f)
            {
                GameObject go = Instantiate(
                    Shadow,
                    new Vector3(collision.transform.position.x, collision.transform.position.y, collision.transform.position.z),
                    Quaternion.Euler(90, 0, 0));
                go.transform.position = new Vector3(collision.transform.position.x, collision.transform.position.y, collision.transform.position.z);
            }
        }
    }

    // On Click, gets coordinates where it started
    public void OnMouseDown()
    {
        movementStart = Input.mousePosition;
        movementStartTime = Time.time;
    }


    // On release, calculates move vector and time it took
    // based on this info, gives a speed to the chapa
    public void OnMouseUp()
    {
        movement = (Vector2)Input.mousePosition - movementStart;
        movement.Normalize();
        float time = Time.time - movementStartTime;
        // Releases held for 2 s or longer leave speed untouched, so no flick follows.
        if (time < 2.0f)
        {
            // A 200-pixel drag in 0.1 s gives 0.6*200/0.1 = 1200, which is capped to 1000. With a
            // 0.02 s fixed step that becomes 20 units per second.
            speed = 0.6f*Vector2.Distance(Input.mousePosition, movementStart) / time;
            if(speed > 1000)
            {
                speed = 1000;
            }
        }
    }
}
