using System.Collections.Generic;
using UnityEngine;

public class PathfindingAI : MonoBehaviour
{
    private List<Vector2Int> scriptedPath = new List<Vector2Int>();

    private GridData levelData;
    private ArrowKeyMovement movement;
    private Transform player;

    // Start is called before the first frame update
    void Start()
    {
        // Needs an object named "Level" with GridData; Find returns null otherwise.
        levelData = GameObject.Find("Level").GetComponent<GridData>();
        movement = GetComponent<ArrowKeyMovement>();
        player = GameObject.FindWithTag("Player").transform;
    }

    void FixedUpdate()
    {
        Vector2 pos = new Vector2(transform.position.x, transform.position.y);
        // An empty path asks for a new one, from this cell to the player's, without this cell.
        if(scriptedPath.Count == 0)
        {
            List<Vector2Int> path = new Pathfinding().GetPath(Pathfinding.CanWalk.VERTICAL_HORIZONTAL, levelData.GetAIWalkableGridAt(pos), GetCell(pos), GetCell(player.position));
            if (path != null)
                scriptedPath.AddRange(path.GetRange(1, path.Count - 1));
            movement.forcedInput = Vector2.zero;
        }
        if(scriptedPath.Count > 0)
        {
            Vector2Int next = scriptedPath[0];

            Vector2 velocity = movement.GetVelocity();
            // Heads for the centre of the next cell, and drops the cell once within a step of it.
            Vector2 toNext = next + levelData.tileOffset - pos;
            movement.forcedInput = toNext.normalized;
            if (toNext.magnitude <= velocity.magnitude * Time.fixedDeltaTime)
                scriptedPath.RemoveAt(0);
        }
    }

    private static Vector2Int GetCell(Vector2 position)
    {
        return new Vector2Int(Mathf.FloorToInt(position.x), Mathf.FloorToInt(position.y));
    }
}
