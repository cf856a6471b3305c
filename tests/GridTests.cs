/*
 * Tests for room grids and pathfinding. Level builds a GridData with 255 tile types and two rooms
 * of 176 tile bytes each. The tests check which cells and tile types are walkable, that paths bend
 * around walls at the expected length, that a walled-off target gives null, and that an enemy with
 * PathfindingAI reaches the player's cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GridTests : SceneTest
{
    /// <summary>The level's GridData: tile 1 has a collider; each room has a wall of tile 1 at x 5, y 0 to 7.</summary>
    private static GridData Level()
    {
        GameObject floor = Engine.Prefab("Floor"), wall = Engine.Prefab("WallTile");
        Box(wall);
        // Byte i is column i % 16 and row i / 16, so byte 37 is column 5, row 2. Column 5 rows 0
        // to 7 are tile 1, which makes eight wall bytes per room.
        byte[] data = Enumerable.Range(0, 176).Select(i => (byte)(i % 16 == 5 && i / 16 <= 7 ? 1 : 0)).ToArray();
        return Add<GridData>(Obj("Level"),
            ("tiles", Enumerable.Range(0, 255).Select(i => new GridData.TileType { prefab = i == 1 ? wall : floor }).ToArray()),
            ("rooms", new[] { new GridData.RoomGrid { x = 0, y = 0, data = data }, new GridData.RoomGrid { x = 1, y = 0, data = data } }));
    }

    /// <summary>
    /// Sums the length of each step, so a straight step adds 1 and a diagonal step adds about
    /// 1.414.
    /// </summary>
    private static float Cost(List<Vector2Int> path) => path.Zip(path.Skip(1), (a, b) => (b - a).magnitude).Sum();

    [Fact]
    public void EachRoomsGridFromItsTileBytesGivesAShortestPathAroundTheWall()
    {
        GridData level = Level();
        Engine.Step();
        // The second room has x = 1, so its cells start at column 16 and the same checks are
        // shifted by 16.
        foreach (int left in new[] { 0, 16 })
        {
            GridData.WalkableGrid grid = level.GetAIWalkableGridAt(new Vector2(left + 3, 3));
            Assert.False(grid.CanWalk(new Vector2Int(left + 5, 3)));
            Assert.True(grid.CanWalk(new Vector2Int(left + 5, 8)));
            // Each room has 176 cells, and the 8 wall cells of column 5 are the only ones removed.
            Assert.Equal(176 - 8, grid.GetWalkableTiles().Length);
            Assert.All(grid.GetWalkableTiles(), cell => Assert.True(grid.CanWalk(cell)));
            List<Vector2Int> path = new Pathfinding().GetPath(Pathfinding.CanWalk.VERTICAL_HORIZONTAL, grid, new Vector2Int(left + 2, 2), new Vector2Int(left + 8, 2));
            // From (2,2) to (8,2) the path must pass over the wall's top at row 8. That is up 6,
            // across 6 and down 6, or 18 steps, which is 19 cells counting both ends.
            Assert.Equal(19, path.Count);
            Assert.All(path, cell => Assert.True(grid.CanWalk(cell)));
            List<Vector2> offsets = new Pathfinding().ConvertToOffsets(path);
            // The first offset is zero and each later offset is a single unit step, as expected in
            // straight-only mode.
            Assert.Equal(Vector2.zero, offsets[0]);
            Assert.All(offsets.Skip(1), step => Assert.Equal(1, step.magnitude));
        }
    }

    [Fact]
    public void GetPathIsNullForAWalledOffTargetAndCountsDiagonalsAtTheirLength()
    {
        var pathfinding = new Pathfinding();
        bool[] cells = Enumerable.Repeat(true, 176).ToArray();
        // Cells (7,2), (7,4), (6,3) and (8,3) box in the target (7,3). Cells (3,1), (3,2) and
        // (3,3) form a column between (1,2) and (5,2).
        foreach (int i in new[] { 16 * 2 + 7, 16 * 4 + 7, 16 * 3 + 6, 16 * 3 + 8, 16 * 3 + 3, 16 * 2 + 3, 16 * 1 + 3 })
            cells[i] = false;
        var grid = new GridData.WalkableGrid(new Vector2Int(0, 0), cells);
        // The target's four neighbours are all blocked, so straight-only search finds nothing and
        // returns null.
        Assert.Null(pathfinding.GetPath(Pathfinding.CanWalk.VERTICAL_HORIZONTAL, grid, new Vector2Int(0, 0), new Vector2Int(7, 3)));
        List<Vector2Int> path = pathfinding.GetPath(Pathfinding.CanWalk.VERTICAL_HORIZONTAL_DIAGONAL, grid, new Vector2Int(1, 2), new Vector2Int(5, 2));
        // Going round the column by four diagonal steps, for example over row 0, costs 4√2 ≈
        // 5.657. That is less than the 8 straight steps round it, so a diagonal route is expected.
        Assert.Equal(4 * Math.Sqrt(2), Cost(path), 3);
        // When start equals goal, the path is just that one cell.
        Assert.Equal(new[] { new Vector2Int(0, 0) }, pathfinding.GetPath(Pathfinding.CanWalk.VERTICAL_HORIZONTAL, grid, new Vector2Int(0, 0), new Vector2Int(0, 0)));
    }

    [Fact]
    public void TilesWithAColliderAndTheRaftLadderAndStairsAreNotWalkable()
    {
        bool[] walkable = Level().GetAIWalkableTiles();
        Assert.Equal(255, walkable.Length);
        // Tile 1 is unwalkable because its prefab has a collider. Tiles 26, 27, 48, 51, 92 and 93
        // are unwalkable even though they use the same floor prefab as every other tile here.
        Assert.Equal(new[] { 1, 26, 27, 48, 51, 92, 93 }, Enumerable.Range(0, 255).Where(i => !walkable[i]));
    }

    [Fact]
    public void AnEnemyWithPathfindingAIWalksAroundTheWallToThePlayersCell()
    {
        Level();
        // A physics wall placed over column 5, rows 0 to 7, matching the grid's wall cells so the
        // enemy cannot cut through.
        Wall(5.5f, 4, 1, 8);
        Obj("Player", 8.5f, 2.5f, "Player");
        GameObject enemy = Enemy(2.5f, 2.5f);
        // The enemy's box is shrunk to 0.8 by 0.8, less than one cell, so it can follow
        // one-cell-wide routes past the wall's end.
        Engine.Set(enemy.GetComponent<BoxCollider>(), "size", new Vector3(0.8f, 0.8f, 1));
        enemy.AddComponent<PathfindingAI>();
        Engine.Step(100);
        // After 100 steps it must be above y 7, which shows it is going round the wall's top
        // rather than through it.
        Assert.True(Pos(enemy).y > 7);
        Engine.Step(200);
        // After 300 steps in all, flooring its position must give the player's cell (8,2).
        Assert.Equal(new Vector2Int(8, 2), new Vector2Int(Mathf.FloorToInt(Pos(enemy).x), Mathf.FloorToInt(Pos(enemy).y)));
    }
}
