/*
 * Makes an object wander by writing random directions into its ArrowKeyMovement component's
 * forcedInput. ChooseDirection picks right, up, left or down and schedules the next change for
 * minTimer to maxTimer seconds later. FixedUpdate calls it when that time passes, or sooner if the
 * object seems stuck.
 */
using UnityEngine;

public class SimpleMovement : MonoBehaviour
{
    private ArrowKeyMovement movement;
    private Vector2 shortlyAgo = Vector2.zero;
    public float shortlyDist = 0.2f;
    public float shortlyTimerLimit = 0.2f;
    private float moveStart;
    private float directionTimer;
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
        if (Time.fixedTime > directionTimer)
        {
            ChooseDirection();
        }

        if (movement.forcedInput != Vector2.zero)
        {
            if (Time.fixedTime - moveStart > shortlyTimerLimit)
            {

                // After the current direction has run longer than shortlyTimerLimit, staying
                // within shortlyDist of where it began counts as stuck and picks a new direction;
                // e.g. with both at 0.2, an object still within 0.2 units after 0.2 seconds turns.
                if ((new Vector2(transform.position.x, transform.position.y) - shortlyAgo).magnitude < shortlyDist)
                {
                    ChooseDirection();
                }
            }
        }
    }

    void ChooseDirection()
    {
        int choice = Random.Range(0, 4);
        moveStart = Time.fixedTime;
        // Recording the start time and position here restarts the stuck check for each new
        // direction.
        shortlyAgo = new Vector2(transform.position.x, transform.position.y);
        if (choice == 0)
        {
            movement.forcedInput = Vector2.right;
        }
        if (choice == 1)
        {
            movement.forcedInput = Vector2.up;
        }
        if (choice == 2)
        {
            movement.forcedInput = Vector2.left;
        }
        if (choice == 3)
        {
            movement.forcedInput = Vector2.down;
        }
        if (choice == 4)
        {
            movement.forcedInput = Vector2.zero;
        }
        directionTimer = Time.fixedTime + Random.Range(minTimer, maxTimer);

    }


}
