/*
 * Tests for enemy movement and sprite scripts. Each test places an enemy whose ArrowKeyMovement is
 * driven through forcedInput, adds one movement or sprite script, steps the engine, and checks the
 * forcedInput chosen, the rotation or the sprite shown. Axes holds the four unit directions that
 * the grid movers are allowed to pick.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : SceneTest
{
    /// <summary>
    /// The four straight unit directions. A value outside this set means a mover produced a
    /// diagonal or a scaled input.
    /// </summary>
    private static readonly Vector2[] Axes = { Vector2.right, Vector2.up, Vector2.left, Vector2.down };

    [Fact]
    public void AGelMovesOneWayThenStopsEachStopPeriod()
    {
        // After one step the gel has picked an axis. Thirteen steps later it is stopped with zero
        // input, and thirteen more start it again, which pins its move-and-stop rhythm to these
        // step counts.
        var movement = Enemy(0, 0).GetComponent<ArrowKeyMovement>();
        movement.gameObject.AddComponent<GelMovement>();
        Engine.Step();
        Assert.Contains(movement.forcedInput, Axes);
        Engine.Step(13);
        Assert.Equal(Vector2.zero, movement.forcedInput);
        Engine.Step(13);
        Assert.Contains(movement.forcedInput, Axes);
    }

    [Fact]
    public void AKeeseFliesOneOfEightWaysAtARandomSpeed()
    {
        var movement = Enemy(0, 0).GetComponent<ArrowKeyMovement>();
        // Both timers are set to zero so the keese picks a new flight each step, and 100 steps
        // sample its choices.
        Add<KeeseMovement>(movement.gameObject, ("minTimer", 0f), ("maxTimer", 0f));
        var seen = new HashSet<Vector2>();
        for (int i = 0; i < 100; i++)
        {
            Engine.Step();
            Vector2 input = movement.forcedInput;
            // The speed is the larger component, not the vector's length, so (0.5, -0.5) counts as
            // 0.5. It must lie between 0.2 and 0.8, which also rules out a zero input.
            float speed = Mathf.Max(System.Math.Abs(input.x), System.Math.Abs(input.y));
            Assert.InRange(speed, 0.2f, 0.8f);
            // Only the signs are kept, so (0.3, -0.3) and (0.7, -0.7) both become (1, -1).
            // Reaching 8 distinct pairs means all four straight and all four diagonal ways
            // occurred.
            seen.Add(new Vector2(System.Math.Sign(input.x), System.Math.Sign(input.y)));
        }
        Assert.Equal(8, seen.Count);
    }

    [Fact]
    public void SimpleAndWallmasterMoversPickAnotherWayOnlyWhenStuck()
    {
        // This enemy is far from every wall. Its 10-second timer means it must keep the way chosen
        // on the first step through all 100 later steps.
        var free = Enemy(20, 5).GetComponent<ArrowKeyMovement>();
        Add<SimpleMovement>(free.gameObject, ("minTimer", 10f), ("maxTimer", 10f));
        var stuck = new List<ArrowKeyMovement>();
        foreach (float x in new[] { 0f, 10f })
        {
            // Walls above and below, at y 1 and -1, and at x-1 and x+1 close each enemy into a
            // one-cell pocket, so every axis is blocked.
            Wall(x, 1, 3);
            Wall(x, -1, 3);
            Wall(x - 1, 0);
            Wall(x + 1, 0);
            stuck.Add(Enemy(x, 0).GetComponent<ArrowKeyMovement>());
        }
        Add<SimpleMovement>(stuck[0].gameObject, ("minTimer", 10f), ("maxTimer", 10f));
        Add<WallmasterMovement>(stuck[1].gameObject, ("minTimer", 10f), ("maxTimer", 10f));
        Engine.Step();
        Vector2 freeWay = free.forcedInput;
        var ways = new[] { new HashSet<Vector2>(), new HashSet<Vector2>() };
        for (int i = 0; i < 100; i++)
        {
            Engine.Step();
            for (int m = 0; m < 2; m++) ways[m].Add(stuck[m].forcedInput);
        }
        Assert.Equal(freeWay, free.forcedInput);
        // Each stuck mover must have tried more than one way over the 100 steps, and every way it
        // chose must be one of the four axes.
        Assert.All(ways, w => Assert.True(w.Count > 1 && w.All(v => Axes.Contains(v))));
    }

    [Fact]
    public void ChangeRotationTurnsTheWallmasterToZeroNinetyOrOneEighty()
    {
        var mover = Add<WallmasterMovement>(Obj("Wallmaster"));
        var angles = new HashSet<float>();
        for (int i = 0; i < 30; i++)
        {
            mover.ChangeRotation();
            // Adding 0.5 before flooring rounds the z angle to the nearest degree, so 89.9999 is
            // collected as 90.
            angles.Add(Mathf.FloorToInt(mover.transform.eulerAngles.z + 0.5f));
        }
        // Thirty calls must yield each of 0, 90 and 180 and no other angle, so never 270.
        Assert.Equal(new HashSet<float> { 0, 90, 180 }, angles);
    }

    [Fact]
    public void SpriteSwitchesAlternateTwoSpritesAndTheStalfosFlips()
    {
        GameObject gel = Obj("Gel");
        SpriteRenderer gelLook = gel.AddComponent<SpriteRenderer>();
        Sprite[] frames = Sprites(2);
        Add<GelSpriteChange>(gel, ("sprites", frames));
        GameObject stalfos = Obj("Stalfos");
        SpriteRenderer stalfosLook = stalfos.AddComponent<SpriteRenderer>();
        stalfos.AddComponent<StalfosSpriteSwitch>();
        // One step shows gel frame 0 and a flipped stalfos. Twenty more steps switch both once,
        // and another twenty bring the gel back to frame 0.
        Engine.Step();
        Assert.Same(frames[0], gelLook.sprite);
        Assert.True(stalfosLook.flipX);
        Engine.Step(20);
        Assert.Same(frames[1], gelLook.sprite);
        Assert.False(stalfosLook.flipX);
        Engine.Step(20);
        Assert.Same(frames[0], gelLook.sprite);
    }
}
