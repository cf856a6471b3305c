/*
 * Teleports the player to a fixed destination when their movement is about to carry them over the
 * portal's center, then sets the main camera's current room to the room holding the destination.
 * When walkAfterPortal is set, it also gives the camera a room change direction and fires its
 * OnTransitionFinish event.
 */
using UnityEngine;

public class Portal : MonoBehaviour
{
    public float tolerance = 0.001f;
    public Vector2 destination;
    public bool walkAfterPortal;
    public FaceDirection walkAfterPortalDirection;

    private void Teleport(GameObject player)
    {
        player.transform.position = new Vector3(destination.x, destination.y, 0);
        CameraController cam = Camera.main.GetComponent<CameraController>();
        cam.SetCurrentRoom(cam.GetRoom(destination));
        if (walkAfterPortal)
        {
            cam.roomChangeDirection = walkAfterPortalDirection;
            cam.OnTransitionFinish.Invoke();
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Vector2 fakeOffset = other.GetComponent<ArrowKeyMovement>().fakeColliderOffset;

            Vector2 portalPos = new Vector2(transform.position.x, transform.position.y);
            // The player's position is shifted back by the movement component's fakeColliderOffset
            // before the comparison.
            Vector2 fakeOffsetPos = new Vector2(other.transform.position.x, other.transform.position.y) - fakeOffset;
            Vector2 playerPortal = portalPos - fakeOffsetPos;

            Vector2 velocity = new Vector2(other.attachedRigidbody.velocity.x, other.attachedRigidbody.velocity.y);
            Vector2 velocityDirection = velocity.normalized;
            float p = GoriyaAim.Proj(playerPortal, velocityDirection);
            // Teleports only when the portal lies on the player's line of travel. Its sideways
            // distance must be under tolerance, and p, the value GoriyaAim.Proj gives along the
            // velocity direction, must be non-negative and within one physics step of travel (or
            // tolerance, if larger), plus 0.001. E.g. at speed 5 and a 0.02 step, p may be up to
            // 0.101.
            if ((playerPortal - velocityDirection * p).magnitude < tolerance && p >= 0 && p - 0.001f <= Mathf.Max(tolerance, velocity.magnitude * Time.fixedDeltaTime))
            {
                Teleport(other.gameObject);
            }
        }
    }
}
