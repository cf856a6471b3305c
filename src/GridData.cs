/*
 * Builds a walkability map for each room of a tile level at Awake and serves it to pathfinding by
 * room coordinates or world position. Tile IDs whose prefab has a Collider, plus a fixed set of
 * IDs, are blocked. Each room's tile-ID bytes become a 16 by 11 bool map wrapped in a WalkableGrid
 * offset to the room's world tile origin.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class GridData : MonoBehaviour
{
    // Inner tiles are 16x11
    public const int gridWidth = 16;
    public const int gridHeight = 11;


    public Vector2 tileOffset = new Vector2(.5f, .5f);

    // Non-concurrent Classes

    [System.Serializable]
    public class TileType
    {
        public byte spriteID;
        public GameObject prefab;
    }

    [System.Serializable]
    public class RoomGrid
    {
        public int x, y;
        public byte[] data;
    }

    // Concurrent Classes

    public class WalkableGrid : Pathfinding.Walkable
    {
        private Vector2Int offset;
        private bool[] walkable;
        private Vector2Int[] walkableSet;

        /// <summary>
        /// Stores world coordinates of walkable tiles, reading the flat array row by row. E.g.
        /// index 35 with offset (16, 0) gives (3, 2) + (16, 0) = (19, 2).
        /// </summary>
        public WalkableGrid(Vector2Int offset, bool[] walkable)
        {
            this.offset = offset;
            this.walkable = walkable;

            var walkableSet = new List<Vector2Int>();
            for (var i = 0; i < walkable.Length; i++)
            {
                if (walkable[i])
                    walkableSet.Add(new Vector2Int(i % GridData.gridWidth, i / GridData.gridWidth) + offset);
            }
            this.walkableSet = walkableSet.ToArray();
        }

        public bool CanWalk(Vector2Int worldPos)
        {
            if (walkable == null)
            {
                return false;
            }

            // Converts a world tile to room-local coordinates; anything outside the 16 by 11 room
            // is unwalkable.
            var pos = worldPos - offset;
            if (!(0 <= pos.x && pos.x < GridData.gridWidth && 0 <= pos.y && pos.y < GridData.gridHeight))
            {
                return false;
            }


            return walkable[pos.y * GridData.gridWidth + pos.x];
        }

        public Vector2Int[] GetWalkableTiles()
        {
            return walkableSet;
        }
    }

    public RoomGrid[] rooms;
    public TileType[] tiles;

    bool[] walkableAITiles;

    Dictionary<Vector2Int, WalkableGrid> aiWalkableGrid;

    void Awake()
    {
        walkableAITiles = GetAIWalkableTiles();

        aiWalkableGrid = new Dictionary<Vector2Int, WalkableGrid>();

        foreach (var room in rooms)
        {
            // Dictionary.Add throws if two rooms share the same x and y.
            aiWalkableGrid.Add(new Vector2Int(room.x, room.y), MakeWalkableGrid(room, walkableAITiles));
        }
    }

    public bool[] GetAIWalkableTiles()
    {
        var blockedTiles = new HashSet<byte>();

        // tiles needs at least 255 entries, each with a prefab, for this loop.
        for (var i = 0; i < 255; i++)
        {
            if (tiles[i].prefab.GetComponent<Collider>() != null)
            {
                blockedTiles.Add((byte)i);
            }
        }

        blockedTiles.UnionWith(new byte[]{
            26, 27, 48, 51, 92, 93 // Raft, Ladder, Staircase
        });

        var walkable = new bool[255];

        for (var i = 0; i <= 254; i++)
        {
            walkable[i] = !blockedTiles.Contains((byte)i);
        }

        return walkable;
    }

    /// <summary>
    /// Finds the room by coordinates and maps each tile ID through the walkable table; returns null
    /// if no room matches.
    /// </summary>
    WalkableGrid MakeWalkableGrid(RoomGrid grid, bool[] walkable)
    {
        foreach (var room in rooms)
        {
            if (room.x == grid.x && room.y == grid.y)
            {
                var walkableMap = new bool[gridHeight * gridWidth];

                for (var i = 0; i < grid.data.Length; i++)
                {
                    walkableMap[i] = walkable[grid.data[i]];
                }

                // Room (rx, ry) starts at world tile (16 * rx, 11 * ry).
                return new WalkableGrid(new Vector2Int(room.x * gridWidth, room.y * gridHeight), walkableMap);
            }
        }
        return null;
    }

    public WalkableGrid GetAIWalkableGrid(Vector2Int gridPos)
    {
        WalkableGrid grid = null;

        aiWalkableGrid.TryGetValue(gridPos, out grid);

        return grid;
    }

    public WalkableGrid GetAIWalkableGridAt(Vector2 position)
    {
        // Floor division maps a world position to room coordinates. E.g. (-1, 5) gives room (-1,
        // 0), so negative positions do not fall into room 0.
        var gridPos = new Vector2Int(Mathf.FloorToInt(position.x / gridWidth), Mathf.FloorToInt(position.y / gridHeight));
        return GetAIWalkableGrid(gridPos);
    }
}
