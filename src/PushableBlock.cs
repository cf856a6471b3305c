/*
 * Slides a block one step after the player has pushed it long enough from an allowed side. Push is
 * called repeatedly while the player pushes. Once the push has lasted pushDurationRequirement, it
 * sets pushed and a destination one direction vector away. FixedUpdate then drives the rigidbody
 * toward dest at slideSpeed; on arrival it snaps into place, fires onPush and plays the push
 * sounds. Nothing in this class clears pushed, so the block moves once.
 */
using UnityEngine;
using UnityEngine.Events;

public class PushableBlock : MonoBehaviour
{
    public bool pushed = false;
    private float pushStart;
    private float pushEnd;
    public Vector2 dest;
    private Rigidbody rb;
    public float pushDurationRequirement = 0.2f;
    public float slideSpeed = 4;
    public bool pushLeft = true, pushRight = true, pushUp = true, pushDown = true;
    public UnityEvent onPush = new UnityEvent();
    public AudioClip pushSound;
    public AudioClip pushSound2;

    void Start()
    {
        // dest starts at the current position, so FixedUpdate does nothing until a push succeeds.
        dest = new Vector2(transform.position.x, transform.position.y);
        rb = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        if (transform.position.x != dest.x || transform.position.y != dest.y)
        {
            Vector2 pos = new Vector2(transform.position.x, transform.position.y);
            Vector2 direction = dest - pos;
            // Snaps once the remaining distance fits within one step at slideSpeed, with 0.0001
            // slack, rather than sliding past; e.g. at 4 units/s and a 0.02 s step, within 0.08
            // units.
            if (direction.magnitude - 0.0001f <= slideSpeed * Time.fixedDeltaTime)
            {
                transform.position = new Vector3(dest.x, dest.y, transform.position.z);
                rb.velocity = Vector2.zero;
                onPush.Invoke();
                if (pushSound != null)
                    AudioSource.PlayClipAtPoint(pushSound, Camera.main.transform.position);
                if (pushSound2 != null)
                    AudioSource.PlayClipAtPoint(pushSound2, Camera.main.transform.position);
            }
            else
            {
                Vector2 vel = direction.normalized * slideSpeed;
                rb.velocity = new Vector3(vel.x, vel.y, 0);
            }
        }
    }

    public void Push(GameObject player)
    {
        if (!pushed && isActiveAndEnabled)
        {
            Vector2 playerDirection = new Vector2(player.transform.position.x, player.transform.position.y) - new Vector2(transform.position.x, transform.position.y);
            // The push runs from player toward block, taken to its nearest face direction; e.g. a
            // player to the block's left pushes it Right.
            FaceDirection direction = FaceDirectionUtil.GetNearestFaceDirection(-playerDirection);
            if ((direction == FaceDirection.Left && pushLeft) ||
                (direction == FaceDirection.Right && pushRight) ||
                (direction == FaceDirection.Up && pushUp) ||
                (direction == FaceDirection.Down && pushDown)
            )
            {
                // The push timer continues only if the previous Push call came within three
                // physics steps (0.06 s at a 0.02 step); a longer gap restarts it, so pushing must
                // be continuous.
                if (Time.fixedTime - pushEnd > Time.fixedDeltaTime * 3)
                {
                    pushStart = Time.fixedTime;
                }
                pushEnd = Time.fixedTime;
                // With the default 0.2, the block moves after 0.2 seconds of fixed time of
                // unbroken pushing.
                if (Time.fixedTime - pushStart >= pushDurationRequirement)
                {
                    pushed = true;
                    dest = new Vector2(transform.position.x, transform.position.y) + FaceDirectionUtil.GetVector(direction);

                }
            }
        }

    }
}
