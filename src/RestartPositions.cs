/*
 * Resets the board when the pointer presses on this object through the EventSystem. The ball and
 * ten pieces move to fixed start positions with identity rotation. Their velocity and angular
 * velocity are cleared so they carry no motion from before the reset.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RestartPositions : MonoBehaviour, IPointerDownHandler
{
    /// <summary>
    /// Must carry a BallBehaviour whose rigidBody is set, and each P field must carry a
    /// ChapaBehaviour set up the same way.
    /// </summary>
    public GameObject ball;

    /// <summary>
    /// Pieces placed on the negative-x half of the board.
    /// </summary>
    public GameObject P11;
    public GameObject P12;
    public GameObject P13;
    public GameObject P14;
    public GameObject P15;

    /// <summary>
    /// Pieces placed on the positive-x half of the board.
    /// </summary>
    public GameObject P21;
    public GameObject P22;
    public GameObject P23;
    public GameObject P24;
    public GameObject P25;

    public void OnPointerDown(PointerEventData ped)
    {
        // The ball restarts 2 units above the centre.
        ball.transform.position = new Vector3(0.0f, 2.0f, 0.0f);
        ball.transform.rotation = Quaternion.identity;
        // Velocity is cleared as well as position, since moving the transform alone would leave
        // the Rigidbody's motion in place.
        ball.GetComponent<BallBehaviour>().rigidBody.velocity = Vector3.zero;
        ball.GetComponent<BallBehaviour>().rigidBody.angularVelocity = Vector3.zero;

        // All pieces rest at height 1.49. On each side one piece sits furthest out on z = 0, and
        // two pairs sit at z = ±1 and z = ±1.4.
        P11.transform.position = new Vector3(-3.95f, 1.49f, 0.0f);
        P11.transform.rotation = Quaternion.identity;
        P11.GetComponent<ChapaBehaviour>().rigidBody.velocity = Vector3.zero;
        P11.GetComponent<ChapaBehaviour>().rigidBody.angularVelocity = Vector3.zero;

        P12.transform.position = new Vector3(-2.72f, 1.49f, 1.0f);
        P12.transform.rotation = Quaternion.identity;
        P12.GetComponent<ChapaBehaviour>().rigidBody.velocity = Vector3.zero;
        P12.GetComponent<ChapaBehaviour>().rigidBody.angularVelocity = Vector3.zero;

        P13.transform.position = new Vector3(-2.72f, 1.49f, -1.0f);
        P13.transform.rotation = Quaternion.identity;
        P13.GetComponent<ChapaBehaviour>().rigidBody.velocity = Vector3.zero;
        P13.GetComponent<ChapaBehaviour>().rigidBody.angularVelocity = Vector3.zero;

        P14.transform.position = new Vector3(-1.2f, 1.49f, 1.4f);
        P14.transform.rotation = Quaternion.identity;
        P14.GetComponent<ChapaBehaviour>().rigidBody.velocity = Vector3.zero;
        P14.GetComponent<ChapaBehaviour>().rigidBody.angularVelocity = Vector3.zero;

        P15.transform.position = new Vector3(-1.2f, 1.49f, -1.4f);
        P15.transform.rotation = Quaternion.identity;
        P15.GetComponent<ChapaBehaviour>().rigidBody.velocity = Vector3.zero;
        P15.GetComponent<ChapaBehaviour>().rigidBody.angularVelocity = Vector3.zero;

        // The pieces at 2.72 and 1.2 mirror the first side's x values, while the outermost piece
        // sits at 4.1 against -3.95.
        P21.transform.position = new Vector3( 4.1f, 1.49f, 0.0f);
        P21.transform.rotation = Quaternion.identity;
        P21.GetComponent<ChapaBehaviour>().rigidBody.velocity = Vector3.zero;
        P21.GetComponent<ChapaBehaviour>().rigidBody.angularVelocity = Vector3.zero;

        P22.transform.position = new Vector3( 2.72f, 1.49f, 1.0f);
        P22.transform.rotation = Quaternion.identity;
        P22.GetComponent<ChapaBehaviour>().rigidBody.velocity = Vector3.zero;
        P22.GetComponent<ChapaBehaviour>().rigidBody.angularVelocity = Vector3.zero;

        P23.transform.position = new Vector3( 2.72f, 1.49f, -1.0f);
        P23.transform.rotation = Quaternion.identity;
        P23.GetComponent<ChapaBehaviour>().rigidBody.velocity = Vector3.zero;
        P23.GetComponent<ChapaBehaviour>().rigidBody.angularVelocity = Vector3.zero;

        P24.transform.position = new Vector3( 1.2f, 1.49f, -1.4f);
        P24.transform.rotation = Quaternion.identity;
        P24.GetComponent<ChapaBehaviour>().rigidBody.velocity = Vector3.zero;
        P24.GetComponent<ChapaBehaviour>().rigidBody.angularVelocity = Vector3.zero;

        P25.transform.position = new Vector3( 1.2f, 1.49f, 1.4f);
        P25.transform.rotation = Quaternion.identity;
        P25.GetComponent<ChapaBehaviour>().rigidBody.velocity = Vector3.zero;
        P25.GetComponent<ChapaBehaviour>().rigidBody.angularVelocity = Vector3.zero;

    }
}
