/*
 * Caps a ball's speed and leaves copies of the Shadow prefab behind it while it moves fast across
 * the ground. Update first pushes back against any speed over the cap and then spawns a copy at
 * the ball. OnCollisionEnter spawns one at any struck object not named Terrain.
 */
using UnityEngine;

public class BallBehaviour : MonoBehaviour
{
    public Rigidbody rigidBody;
    private float maximumSpeed = 6f;
    private GameObject Shadow;

    // Start is called before the first frame update
    void Start()
    {
        Shadow = Resources.Load<GameObject>("Shadow");
    }

    // Update is called once per frame
    void Update()
    {
        float magnitude = Vector3.Magnitude(this.rigidBody.velocity);
        if (magnitude > maximumSpeed)
        {
            // At speed 8 the excess is 2, so a force of 2 is applied against the direction of
            // travel.
            float excess = magnitude - maximumSpeed;
            Vector3 directionVector = this.rigidBody.velocity.normalized * excess;
            this.rigidBody.AddForce(-directionVector);
        }

        // Squaring each component tests |x| > 1 or |z| > 1, so vertical speed alone spawns
        // nothing.
        if(rigidBody.velocity.x*rigidBody.velocity.x > 1.0f || rigidBody.velocity.z*rigidBody.velocity.z>1.0f)
        {
            GameObject go = Instantiate(
                Shadow, 
                new Vector3(transform.position.x, transform.position.y, transform.position.z),
                transform.localRotation * Quaternion.Euler(90, 0, 0));
            go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, go.transform.position.z);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Hits on the object named Terrain never leave a mark.
        if (collision.collider.name != "Terrain")
        {
            if (rigidBody.velocity.x * rigidBody.velocity.x > 1.0f || rigidBody.velocity.z * rigidBody.velocity.z > 1.0f)
            {
                GameObject go = Instantiate(
                    Shadow,
                    new Vector3(collision.transform.position.x, collision.transform.position.y, collision.transform.position.z),
                    Quaternion.Euler(90,0,0));
                go.transform.position = new Vector3(collision.transform.position.x, collision.transform.position.y, collision.transform.position.z);
            }
        }
    }
}
