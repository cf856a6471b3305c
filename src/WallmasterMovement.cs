/*
 * Drives random wandering by writing a cardinal direction into the ArrowKeyMovement component's
 * forcedInput. A new direction is picked when a random timer ends, or when the object has barely
 * moved since the last pick.
 */
using UnityEngine;

public class WallmasterMovement : MonoBehaviour
{
    ArrowKeyMovement movement;
    float moveStart;
    float directionTimer;
    Vector2 shortlyAgo = Vector2.zero;
    public float shortlyDist = 0.2f;
    public float shortlyTimerLimit = 0.2f;
    public float minTimer = 0.2f;
    public float maxTimer = 0.8f;

    // Start is called before the first frame update
    void Start()
    {
        movement = GetComponent<ArrowKeyMovement>();
        ChooseDirection();
    }

    void FixedUpdate()
    {
        if(Time.fixedTime > directionTimer) ChooseDirection();
        // Stuck check: once shortlyTimerLimit has passed since the last pick, still being within
        // shortlyDist of the position recorded then means the object is blocked, so it picks
        // again.
        if (movement.forcedInput != Vector2.zero && Time.fixedTime - moveStart > shortlyTimerLimit && (new Vector2(transform.position.x, transform.position.y) - shortlyAgo).magnitude < shortlyDist) ChooseDirection();
    }
    private void ChooseDirection()
    {
        int r = Random.Range(0, 4);
        moveStart = Time.fixedTime;
        shortlyAgo = new Vector2(transform.position.x, transform.position.y);
        if (r == 0) movement.forcedInput = Vector2.right;
        else if (r == 1) movement.forcedInput = Vector2.up;
        else if (r == 2) movement.forcedInput = Vector2.left;
        else if (r == 3) movement.forcedInput = Vector2.down;
        else if (r == 4) movement.forcedInput = Vector2.zero;
        // Random.Range with floats includes both ends, so each direction lasts between minTimer
        // and maxTimer seconds.
        directionTimer = Time.fixedTime + Random.Range(minTimer, maxTimer);
    }
    public void ChangeRotation()
    {
        int r = Random.Range(0, 3);
        if (r == 0) transform.eulerAngles = Vector3.zero;
        else if (r == 1) transform.eulerAngles = new Vector3(0, 0, 90);
        else if (r == 2) transform.eulerAngles = new Vector3(0, 0, 180);
        else if (r == 3) transform.eulerAngles = new Vector3(0, 0, 270);
    }
}
