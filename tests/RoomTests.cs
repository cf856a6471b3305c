/*
 * Tests of moving between rooms: walking across a room edge, stepping through a portal, and being
 * carried off by a wall-grabbing enemy and set down at a reset position. Every test starts from
 * the constructor's camera with a CameraController and its player with CameraFocus. Each then
 * steps frames and checks the camera's current room and position, the player's position and
 * health, and the room events that fired.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RoomTests : SceneTest
{
    private readonly CameraController cameraController;
    private readonly GameObject player;

    public RoomTests()
    {
        // The controller is kept so that tests can read its currentRoom and the camera transform
        // it moves.
        cameraController = Add<CameraController>(MainCamera());
        // x 14.5 is 1.5 short of x 16, halfway between the room centres 8 and 24 used below, so a
        // short walk right crosses into room (1, 0).
        player = Player(14.5f, 5.5f);
        player.AddComponent<CameraFocus>();
    }

    [Fact]
    public void WalkingIntoTheNextRoomScrollsTheCameraStepsInAndFiresTheRoomEvents()
    {
        GameObject level = Obj("Level");
        level.AddComponent<Level>();
        var room0 = Add<RoomEvents>(Obj("Room0", 8, 5.5f, parent: level));
        var room1 = Add<RoomEvents>(Obj("Room1", 24, 5.5f, parent: level));
        // Listeners append to one list, so the assertions check both which events fired and their
        // order.
        var events = new List<string>();
        room0.onPlayerExit.AddListener(() => events.Add("exit 0"));
        room1.onPlayerEnterFirstTime.AddListener(() => events.Add("first 1"));
        room1.onPlayerEnter.AddListener(() => events.Add("enter 1"));
        room0.onPlayerEnter.AddListener(() => events.Add("enter 0"));
        Engine.Hold("right");
        Engine.Step(25);
        Engine.Release("right");
        Assert.Equal(new Vector2Int(1, 0), cameraController.currentRoom);
        // Input is released here, so any later movement comes from the room change walking the
        // player in; the check below wants more than 1 unit of it.
        float entered = Pos(player).x;
        Engine.Step(60);
        Assert.Equal(new Vector2(24, 5.5f), (Vector2)cameraController.transform.position);
        Assert.True(Pos(player).x > entered + 1);
        // room0's enter listener was added last but has not fired, because the player started in
        // room 0 without entering it.
        Assert.Equal(new[] { "exit 0", "first 1", "enter 1" }, events);

        Press("left", 30);
        Engine.Step(60);
        Press("right", 30);
        Engine.Step(60);
        // Walking back and forth adds only "enter 0", "exit 0", "enter 1": onPlayerEnterFirstTime
        // does not fire again for room 1, and room 1 has no exit listener.
        Assert.Equal(new[] { "exit 0", "first 1", "enter 1", "enter 0", "exit 0", "enter 1" }, events);
    }

    [Fact]
    public void APortalMovesThePlayerAndTheCameraAndWalksItOn()
    {
        GameObject portal = Obj("Portal", 11.5f, 5.5f);
        Box(portal, trigger: true);
        Add<Portal>(portal, ("destination", new Vector2(20.5f, 5.5f)), ("walkAfterPortal", true), ("walkAfterPortalDirection", FaceDirection.Up));
        // From x 8.5, holding right for 40 frames carries the player into the trigger at x 11.5.
        player.transform.position = new Vector3(8.5f, 5.5f);
        Press("right", 40);
        // The camera is already in room (1, 0) and at its centre (24, 5.5) with no extra frames,
        // unlike the scrolling walk above.
        Assert.Equal(new Vector2Int(1, 0), cameraController.currentRoom);
        Assert.Equal(new Vector2(24, 5.5f), (Vector2)cameraController.transform.position);
        Engine.Step(30);
        Assert.Equal(20.5f, Pos(player).x, 3);
        // x stays at the destination 20.5 while y rises 1 to 1.5 above 5.5, which is the walk in
        // the Up direction.
        Assert.InRange(Pos(player).y, 6.5f, 7f);
    }

    [Fact]
    public void AWallMasterGrabsThePlayerAndBringsItBackAtResetPosition()
    {
        player.transform.position = new Vector3(2.5f, 2.5f);
        var knockBack = player.AddComponent<PlayerKnockBack>();
        GameObject fake = Obj("FakeLink");
        fake.SetActive(false);
        GameObject wallMaster = Engine.Prefab("WallMaster");
        wallMaster.tag = "Enemy";
        wallMaster.AddComponent<Rigidbody>();
        Box(wallMaster);
        Add<WallMasterForReal>(wallMaster, ("speed", 4f), ("fakeLink", fake), ("resetPosition", new Vector2(20.5f, 5.5f)), ("damage", 1));
        GameObject spawner = Obj("Spawner", 2.5f, 2.5f);
        Box(spawner, 3, true);
        // The spawner's 3-unit trigger is centred on the player at (2.5, 2.5), so the player is
        // inside it from the first frame.
        Add<WallMasterSpawn>(spawner, ("path", new[] { new Vector2(-2, 0), new Vector2(0, 0), new Vector2(0, 4) }), ("wallMasterPrefab", wallMaster), ("spawnInterval", 1f));
        Engine.Step(70);
        Assert.False(player.activeSelf);
        Assert.True(fake.activeSelf);
        // The player starts with 8 health, and the grab's damage of 1 leaves 7.
        Assert.Equal(7, Health(player));
        Assert.Equal(1, Count("WallMaster(Clone)"));
        Engine.Step(80);
        Assert.True(player.activeSelf);
        Assert.Equal(new Vector2(20.5f, 5.5f), Pos(player));
        // The reset position x 20.5 lies past x 16, so the camera has moved into room (1, 0) with
        // the player.
        Assert.Equal(new Vector2Int(1, 0), cameraController.currentRoom);
        Assert.Equal(0, Count("WallMaster(Clone)"));
        // Hiding the player stopped its cooldown and knockback; later hits still land.
        player.GetComponent<HasHealth>().DealDamage(1);
        // A second hit straight away still lowers health from 7 to 6.
        Assert.Equal(6, Health(player));
        knockBack.KnockbackAndDealDamage(FaceDirection.Left);
        Engine.Step(40);
        // Knockback with FaceDirection.Left carries the player more than 3.5 units left of 20.5
        // within 40 frames.
        Assert.True(Pos(player).x < 17);
    }
}
