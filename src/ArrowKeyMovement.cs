using UnityEngine;

/// <summary>
/// Moves the object's Rigidbody from the arrow keys, or from forcedInput while forceInput is set (the
/// walking enemies, and the player while a script holds it). A Knockback in progress drives the
/// velocity instead.
/// </summary>
public class ArrowKeyMovement : MonoBehaviour
{
    public float movement_speed = 4;
    public bool forceInput = false;
    public Vector2 forcedInput;
    /// <summary>
    /// How far the collider's centre lies from the transform; Portal measures from that point.
    /// </summary>
    public Vector2 fakeColliderOffset;

    private Rigidbody rb;
    private Knockback knockback;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        knockback = GetComponent<Knockback>();
    }

    void FixedUpdate()
    {
        if (knockback != null && knockback.IsKnocked())
            return;
        rb.velocity = GetInput() * movement_speed;
    }

    private Vector2 GetInput()
    {
        if (forceInput)
            return forcedInput;
        return new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
    }

    /// <summary>
    /// The input as a direction of length 1, or zero when standing.
    /// </summary>
    public Vector2 GetWalkNormalized()
    {
        return GetInput().normalized;
    }

    public Vector2 GetVelocity()
    {
        return rb.velocity;
    }

    // Called on every physics step of contact, as PushableBlock.Push needs.
    void OnCollisionStay(Collision collision)
    {
        PushableBlock block = collision.gameObject.GetComponent<PushableBlock>();
        if (block != null)
            block.Push(gameObject);
        LockedDoor door = collision.gameObject.GetComponent<LockedDoor>();
        if (door != null)
            door.Unlock(gameObject);
    }
}
