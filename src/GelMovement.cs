/*
 * Makes an ArrowKeyMovement wander by alternating its forced input: a random cardinal direction
 * for stopPeriod seconds, then standing still for stopPeriod seconds, endlessly from Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GelMovement : MonoBehaviour
{
    public float stopPeriod = 0.25f;
    private ArrowKeyMovement movement;
    // Start is called before the first frame update
    void Start()
    {
        movement = GetComponent<ArrowKeyMovement>();
        StartCoroutine(StopMovementPeriodically());
    }

    void FixedUpdate()
    {
       
    }

    private void ChooseDirection() {
        // With int bounds the upper value is excluded, so chooseDir is 0 to 3 and exactly one
        // branch runs.
        int chooseDir = Random.Range(0, 4);
        if (chooseDir == 0)
            movement.forcedInput = Vector2.right;
        else if (chooseDir == 1)
            movement.forcedInput = Vector2.up;
        else if (chooseDir == 2)
            movement.forcedInput = Vector2.left;
        else if (chooseDir == 3)
            movement.forcedInput = Vector2.down;
    }

    private IEnumerator StopMovementPeriodically() {
        while(true) {
            ChooseDirection();
            yield return new WaitForSeconds(stopPeriod);
            movement.forcedInput = Vector2.zero;
            yield return new WaitForSeconds(stopPeriod);
        }
    }
}
