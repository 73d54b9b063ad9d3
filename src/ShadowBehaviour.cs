using UnityEngine;

/// <summary>
/// A trail mark that shrinks and fades each frame, then removes itself.
/// </summary>
public class ShadowBehaviour : MonoBehaviour
{
    private const float m_FallOff = 0.5f;
    private Renderer renderer;

    public void Awake()
    {
        renderer = GetComponent<Renderer>();
        Color color = renderer.material.color;
        // Every mark starts almost transparent.
        color.a = 0.025f;
        renderer.material.color = color;
    }

    public void setRigidBody(Rigidbody rigidBody)
    {
        Color color = renderer.material.color;
        color.a = Vector3.Magnitude(rigidBody.velocity)/500;
        renderer.material.color = color;
    }

    // Update is called once per frame
    private void Update()
    {
        Color color = renderer.material.color;
        if (color.a > 0.0f)
        {
            // Scale shrinks by 5% per frame until its length drops to 0.1; reaching that or zero
            // alpha destroys the object.
            if (transform.localScale.magnitude > 0.1f)
            {
                transform.localScale *= 0.95f;
                color.a -= 0.05f * Time.deltaTime;

                renderer.material.color = color;
                return;
            }
        }
        Destroy(transform.gameObject);
    }

    // The engine does not destroy the material instance that renderer.material made, so it is freed
    // here with the mark.
    private void OnDestroy()
    {
        Destroy(renderer.material);
    }

}
