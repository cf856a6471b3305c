/*
 * Tests for walking, animation, locked doors and pushable blocks. Each test builds a player or
 * enemy with SceneTest helpers, holds keys or sets forcedInput, steps the engine, and checks
 * positions, animator values, sprites, active flags and logged sounds. The expected distances
 * assume speed 4 and 0.02-second frames.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MovementTests : SceneTest
{
    [Fact]
    public void ArrowKeysWalkAtMovementSpeedUntilAWallAndForcedInputOrAKnockbackTakeOver()
    {
        GameObject player = Player(0.5f, 0.5f);
        Wall(3.5f, 0.5f);
        Engine.Hold("right");
        Engine.Step(5);
        // Five steps at speed 4 with 0.02-second frames move 0.4, from 0.5 to 0.9.
        Assert.Equal(0.5f + 5 * 4 * 0.02f, Pos(player).x, 3);
        Engine.Step(40);
        // The wall at 3.5 stops the player between 2.4 and 2.5, with its edge against the wall.
        Assert.InRange(Pos(player).x, 2.4f, 2.5001f);

        var movement = player.GetComponent<ArrowKeyMovement>();
        // With forceInput on, forcedInput up overrides the held right key: x stays put and y rises
        // 0.4, to 0.9.
        movement.forceInput = true;
        movement.forcedInput = Vector2.up;
        Engine.Step(5);
        Near(new Vector2(Pos(player).x, 0.9f), Pos(player));

        // While stunned the player does not move, so y stays at 0.9 through the next 5 steps.
        player.GetComponent<Knockback>().Stun(1);
        Engine.Step(5);
        Assert.Equal(0.9f, Pos(player).y, 3);
    }

    [Fact]
    public void WalkingRunsTheAnimatorAndStandingShowsTheIdleSpriteOfTheLastFacing()
    {
        GameObject player = ArmedPlayer(0, 0, SwordPrefab());
        var animator = player.GetComponent<Animator>();
        // While up is held, the animator runs with vertical_input 1 and horizontal_input 0.
        Press("up", 2);
        Assert.True(animator.enabled);
        Assert.Equal(1, animator.GetFloat("vertical_input"));
        Assert.Equal(0, animator.GetFloat("horizontal_input"));

        // After the key is released, the animator is disabled and the sprite becomes idle[1], the
        // idle entry for facing up.
        Engine.Step();
        Assert.False(animator.enabled);
        Assert.Same(player.GetComponent<InputToAnimator>().idle[1], player.GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void MovementAnimatorPlaysTheFacingsFramesAndRestartsOnTurning()
    {
        GameObject goriya = Enemy(0, 0);
        goriya.AddComponent<Attack>();
        // Four facings with two sprites each. The flipped array gives the flipX state for each
        // frame.
        var frames = Enumerable.Range(0, 4).Select(i => new { sprites = Sprites(2), flipped = new[] { false, true } }).ToArray();
        // At 4 frames per second each frame lasts 0.25 seconds, which is 12.5 steps, so the second
        // frame shows after 14 steps.
        Add<MovementAnimator>(goriya, ("characterSprite", frames), ("animationFPS", 4f));
        var movement = goriya.GetComponent<ArrowKeyMovement>();
        var look = goriya.GetComponent<SpriteRenderer>();
        movement.forcedInput = Vector2.right;
        Engine.Step();
        // Facing right uses entry 1 of characterSprite.
        Assert.Same(frames[1].sprites[0], look.sprite);
        Engine.Step(13);
        Assert.Same(frames[1].sprites[1], look.sprite);
        // flipped[1] is true, so the second frame is drawn flipped.
        Assert.True(look.flipX);

        movement.forcedInput = Vector2.up;
        Engine.Step();
        // Turning up switches to entry 2 and restarts at its first frame.
        Assert.Same(frames[2].sprites[0], look.sprite);

        // While stunned, the down input neither turns the enemy nor advances frames, so the up
        // frame 0 stays for 20 steps.
        goriya.GetComponent<Knockback>().Stun(1);
        movement.forcedInput = Vector2.down;
        Engine.Step(20);
        Assert.Same(frames[2].sprites[0], look.sprite);
    }

    [Fact]
    public void TouchingALockedDoorWithAKeySpendsItAndOpensTheDoor()
    {
        MainCamera();
        GameObject player = Player(0.5f, 0.5f);
        var inventory = Add<Inventory>(player);
        GameObject door = Obj("Door", 2.5f, 0.5f, "Door");
        Box(door);
        GameObject bars = Obj("Bars"), open = Obj("Open");
        open.SetActive(false);
        Add<LockedDoor>(door, ("lockedObjects", new[] { bars }), ("unlockedObject", open), ("unlockDoorSoundClip", Clip("unlock")));
        Engine.Hold("right");
        // With no key, the door's box stops the player before x 1.5 and the bars stay active.
        Engine.Step(30);
        Assert.True(Pos(player).x <= 1.5f);
        Assert.True(bars.activeSelf);

        // With one key, touching the door spends it, hides the bars, shows the open object,
        // disables the door's collider and plays the unlock sound. The player then walks past x 3.
        inventory.AddKeys(1);
        Engine.Step(30);
        Assert.Equal(0, inventory.GetKeys());
        Assert.False(bars.activeSelf);
        Assert.True(open.activeSelf);
        Assert.False(door.GetComponent<BoxCollider>().enabled);
        Assert.Contains("Sound: unlock", Engine.Lines);
        Assert.True(Pos(player).x > 3);
    }

    [Fact]
    public void APushedBlockSlidesOneTileAwayOnceAndFiresOnPush()
    {
        GameObject player = Player(0.5f, 0.5f);
        GameObject block = Obj("Block", 2.5f, 0.5f, "Obstacle");
        block.AddComponent<Rigidbody>();
        Box(block);
        var pushable = Add<PushableBlock>(block);
        int pushes = 0;
        pushable.onPush.AddListener(() => pushes++);
        Engine.Hold("right");
        // After 15 steps of pushing, the block has not moved yet.
        Engine.Step(15);
        Assert.Equal(2.5f, Pos(block).x);
        // Within 100 more steps it has slid exactly one tile, to 3.5, and fired onPush once, even
        // though right stayed held throughout.
        Engine.Step(100);
        Assert.Equal(3.5f, Pos(block).x);
        Assert.Equal(1, pushes);
    }

    [Fact]
    public void ABlockIgnoresPushesInADirectionItDoesNotAllow()
    {
        Player(0.5f, 0.5f);
        GameObject block = Obj("Block", 2.5f, 0.5f);
        block.AddComponent<Rigidbody>();
        Box(block);
        // With pushRight false, pushing from the left leaves the block at 2.5.
        Add<PushableBlock>(block, ("pushRight", false));
        Engine.Hold("right");
        Engine.Step(60);
        Assert.Equal(2.5f, Pos(block).x);
    }
}
