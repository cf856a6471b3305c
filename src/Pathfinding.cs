using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grid search that expands the cheapest pending cell first.
/// </summary>
public class Pathfinding
{
    /// <summary>
    /// Diagonal steps cost their magnitude, about 1.414, against 1 for straight steps.
    /// </summary>
    public readonly Dictionary<CanWalk, Vector2Int[]> CAN_WALK_DIRECTIONS = new Dictionary<CanWalk, Vector2Int[]>
    {
        [CanWalk.VERTICAL_HORIZONTAL] = new Vector2Int[]
        {
            Vector2Int.right, Vector2Int.up, Vector2Int.left, Vector2Int.down
        },
        [CanWalk.VERTICAL_HORIZONTAL_DIAGONAL] = new Vector2Int[]
        {
            Vector2Int.right, Vector2Int.up, Vector2Int.left, Vector2Int.down,
            Vector2Int.right + Vector2Int.up, Vector2Int.right + Vector2Int.down,
            Vector2Int.left + Vector2Int.down, Vector2Int.left + Vector2Int.up
        },
    };

    public enum CanWalk { VERTICAL_HORIZONTAL, VERTICAL_HORIZONTAL_DIAGONAL }

    /* Returns a path from start to end of the cells within the grid.
     * walkType: dictate the way of transitioning from one step to another
     * grid: represents the grid in which the start and end will exist
     * start: initial point
     * end: target point (end at this point even if there exist a longer path)
     */
    public List<Vector2Int> GetPath(CanWalk walkType, Walkable grid, Vector2Int start, Vector2Int target)
    {
        Vector2Int[] directions = CAN_WALK_DIRECTIONS[walkType];
        // this would store where we still need to check. we start at the start node
        // we record where it came from for when we trace back the path to return it later.
        // we also store the distance so that we can continue with the closest node for a better search.
        List<(Vector2Int pos, Vector2Int from, float distance)> ongoingSearch; 
        // this would store the node that was searched, and where the search came from.
        // the starting point would have its value be itself, making it able to detect whether
        // we have searched back at where we started.
        ongoingSearch = new List<(Vector2Int pos, Vector2Int from, float distance)>() { (start, start, 0) };
        // Maps each expanded cell to its predecessor. Start maps to itself, which ends the trace
        // back.
        Dictionary<Vector2Int, Vector2Int> searched = new();

        while (ongoingSearch.Count > 0)
        {
            // search the node which are the closest to this point
            var current = ongoingSearch[0];
            Vector2Int currentTarget = current.pos;
            // The list is kept sorted by distance, so index 0 is the cheapest pending cell.
            ongoingSearch.RemoveAt(0);
            // A cell queued more than once is searched only from its cheapest entry.
            if (searched.ContainsKey(currentTarget))
            {
                continue;
            }
            // mark that this node is searched and was searched from the recorded "from"
            searched[currentTarget] = current.from;

            // Stops once the target is taken from the list.
            if (currentTarget == target)
            {
                break;
            }

            // search from this point, and store the new searches in the stack
            float distance = current.distance;
            foreach(Vector2Int searching in directions)
            {
                Vector2Int searchTarget = currentTarget + searching;
                if (!searched.ContainsKey(searchTarget) && grid.CanWalk(searchTarget))
                {
                    // For example, a right step then an up-right step costs 1 + 1.414 = 2.414.
                    float realDistance = distance + searching.magnitude;
                    var currentSearch = (searchTarget, currentTarget, realDistance);
                    int i = 0;
                    for (; i < ongoingSearch.Count; i++)
                    {
                        // Strict < places a new entry after equal distances, so ties are taken in
                        // insertion order.
                        if(realDistance < ongoingSearch[i].distance)
                        {
                            ongoingSearch.Insert(i, currentSearch);
                            break;
                        }
                    }

                    // Nothing queued costs more, so the entry goes at the end.
                    if (i == ongoingSearch.Count)
                    {
                        ongoingSearch.Add(currentSearch);
                    }
                }
            }
        }

        // Null means the search ended without reaching target.
        if(!searched.ContainsKey(target))
        {
            // target can't be reached from current node
            return null;
        }

        List<Vector2Int> result = new List<Vector2Int>();
        result.Add(target);
        // Follows predecessors back to start; reversing then gives start first. If start equals
        // target, the result is [start].
        while (result[result.Count - 1] != start)
        {
            result.Add(searched[result[result.Count-1]]);
        }
        result.Reverse();

        return result;
    }

    /* Returns a list of offsets starting from the first element of the path. Note: first element is (0, 0)
     * path: A sequence of points to convert to offsets
     */
    public List<Vector2> ConvertToOffsets(List<Vector2Int> path)
    {
        if (path.Count == 0)
            return new List<Vector2>();
        // Each entry is the step from the previous cell, so the first is (0,0).
        // [(2,3),(3,3),(3,4)] gives [(0,0),(1,0),(0,1)].
        Vector2 last = path[0];
        List<Vector2> result = new List<Vector2>();
        foreach(Vector2Int next in path)
        {
            result.Add(next - last);
            last = next;
        }
        return result;
    }

    /* Something that determines where it can walk or not */
    public interface Walkable
    {
        bool CanWalk(Vector2Int position);
    }
}
