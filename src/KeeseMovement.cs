/*
 * Makes a flying enemy wander by writing random directions into ArrowKeyMovement.forcedInput.
 * ChooseDirection picks a new heading and schedules the next change, and FixedUpdate calls it
 * again when that time passes or when the enemy has barely moved since the last pick, treating it
 * as blocked.
 */
using UnityEngine;

public class KeeseMovement : MonoBehaviour
{
    private Vector2 shortlyAgo = Vector2.zero;
    public float shortlyDist = 0.2f;
    public float shortlyTimerLimit = 0.2f;
    public float minTimer = 0.2f;
    public float maxTimer = 0.8f;

    ArrowKeyMovement movement;
    float moveStart;
    float directionTimer;

    // Start is called before the first frame update
    void Start()
    {
        movement = GetComponent<ArrowKeyMovement>();
        ChooseDirection();
    }

    private void FixedUpdate()
    {
        if(Time.fixedTime > directionTimer)
        {
            ChooseDirection();
        }
        // Waits shortlyTimerLimit seconds into a heading so it has time to carry the enemy further
        // than shortlyDist from where it was chosen.
        if(movement.forcedInput != Vector2.zero && Time.fixedTime - moveStart > shortlyTimerLimit)
        {
            if((new Vector2(transform.position.x, transform.position.y) - shortlyAgo).magnitude < shortlyDist)
            {
                ChooseDirection();
            }
        }
    }

    private void ChooseDirection()
    {
        int choice = Random.Range(0, 8);//random choose a direction which the keese will fly to
        float speed = Random.Range(0.2f, 0.8f);//random choosen a speed the keese will fly at

        moveStart = Time.fixedTime;
        // Recorded so FixedUpdate can measure how far the enemy has moved on this heading.
        shortlyAgo = new Vector2(transform.position.x, transform.position.y);
        if(choice == 0)
        {
            movement.forcedInput = Vector2.right * speed;
        }
        else if(choice == 1)
        {
            movement.forcedInput = Vector2.up * speed;
        }
        else if(choice == 2)
        {
            movement.forcedInput = Vector2.left * speed;
        }
        else if (choice == 3)
        {
            movement.forcedInput = Vector2.down * speed;
        }
        else if(choice == 4)
        {
            // Diagonals are not normalized, so their length is about 1.41 times speed, e.g. 0.5
            // becomes about 0.71.
            movement.forcedInput = (Vector2.left + Vector2.up) * speed;
        }
        else if (choice == 5)
        {
            movement.forcedInput = (Vector2.left + Vector2.down) * speed;
        }
        else if (choice == 6)
        {
            movement.forcedInput = (Vector2.right + Vector2.up) * speed;
        }
        else if (choice == 7)
        {
            movement.forcedInput = (Vector2.right + Vector2.down) * speed;
        }
        else if(choice == 8)
        {
            movement.forcedInput = Vector2.zero;
        }
        // With the default limits the next change comes after a random 0.2 to 0.8 seconds.
        directionTimer = Time.fixedTime + Random.Range(minTimer, maxTimer);
    }
}
