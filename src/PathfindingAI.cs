using System.Collections.Generic;
using UnityEngine;

public class PathfindingAI : MonoBehaviour
{
    private List<Vector2Int> scriptedPath = new List<Vector2Int>();

    private GridData levelData;
    private ArrowKeyMovement movement;

    // Start is called before the first frame update
    void Start()
    {
        // Needs an object named "Level" with GridData; Find returns null otherwise.
        levelData = GameObject.Find("Level").GetComponent<GridData>();
        movement = GetComponent<ArrowKeyMovement>();
    }

    void FixedUpdate()
    {
        // scriptedPath starts empty, so this runs only once entries are added.
        if(scriptedPath.Count > 0)
        {
            Vector2Int next = scriptedPath[0];

            Vector2 velocity = movement.GetVelocity();
        }
    }
}
