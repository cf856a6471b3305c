/*
 * Tests of small rules that need little scene: the ball controller's acceleration and collision
 * callbacks, the sprite dictionary's serialization round trip, the face-direction helpers, and
 * GoriyaAim.Proj.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RuleTests : SceneTest
{
    [Fact]
    public void TheAxesAccelerateTheBallAndEveryCollisionReachesTheCallbacksInOrder()
    {
        GameObject ball = Obj("Ball", 0.5f, 0.5f);
        var rb = ball.AddComponent<Rigidbody>();
        Box(ball);
        var controller = Add<EECS494FunBallController>(ball, ("acceleration", 10f));
        var calls = new List<string>();
        controller.collision_callbacks.Add(c => calls.Add("first " + c.gameObject.name));
        controller.collision_callbacks.Add(c => calls.Add("second " + c.gameObject.name));
        // The wall is 5 units right of the ball, and the second batch of 50 frames lets the
        // accelerating ball reach it.
        Wall(5.5f, 0.5f);
        Engine.Hold("right");
        Engine.Step(10);
        Assert.Equal(RigidbodyConstraints.FreezePositionZ, rb.constraints);
        // With acceleration 10, the expected x velocity of 2 after 10 steps corresponds to 0.2 s
        // of steady acceleration.
        Assert.Equal(2, rb.velocity.x, 3);
        Engine.Step(50);
        // Both callbacks ran once, in the order they were added, and both got the collider named
        // "Wall".
        Assert.Equal(new[] { "first Wall", "second Wall" }, calls);
    }

    [Fact]
    public void DictionaryEntriesSurviveSerializationAndMismatchedListsThrow()
    {
        Sprite[] sprites = Sprites(2);
        var dictionary = new PlayerAttackSpritesDictionary { ["sword"] = sprites };
        dictionary.OnBeforeSerialize();
        dictionary.Clear();
        dictionary.OnAfterDeserialize();
        // After Clear, only the serialized lists can bring the entry back, and Assert.Same
        // requires the very same array instance.
        Assert.Same(sprites, dictionary["sword"]);

        dictionary.OnBeforeSerialize();
        // One key against an empty value list makes the lists differ in length; xUnit's
        // Assert.Throws<Exception> passes only for that exact type, not a subclass.
        Engine.Set(dictionary, "values", new List<Sprite[]>());
        Assert.Throws<Exception>(() => dictionary.OnAfterDeserialize());
    }

    [Fact]
    public void TheNearestFaceDirectionBreaksTiesByDeclarationOrder()
    {
        // (1, 1) is equally close to Right and Up, and Right wins; (-1, 1) ties Left and Up, and
        // Left wins; the zero vector gives Right.
        Assert.Equal(FaceDirection.Right, FaceDirectionUtil.GetNearestFaceDirection(new Vector2(1, 1)));
        Assert.Equal(FaceDirection.Left, FaceDirectionUtil.GetNearestFaceDirection(new Vector2(-1, 1)));
        Assert.Equal(FaceDirection.Right, FaceDirectionUtil.GetNearestFaceDirection(Vector2.zero));
        Assert.Equal(FaceDirection.Down, FaceDirectionUtil.GetNearestFaceDirection(new Vector2(0.9f, -1)));
        foreach (FaceDirection dir in Enum.GetValues<FaceDirection>())
        {
            // For every enum value, the index and vector conversions must map back to the same
            // direction.
            Assert.Equal(dir, FaceDirectionUtil.IndexFaceDirection(FaceDirectionUtil.FaceDirectionIndex(dir)));
            Assert.Equal(dir, FaceDirectionUtil.GetNearestFaceDirection(FaceDirectionUtil.GetVector(dir)));
        }
    }

    [Fact]
    public void ProjTakesTheSignedLengthAlongAnAxis()
    {
        // Each result is the dot product with the unit axis: (2, 3)·(0, -1) = -3, (2, 3)·(-1, 0) =
        // -2, (2, 3)·(0, 1) = 3.
        Assert.Equal(-3, GoriyaAim.Proj(new Vector2(2, 3), Vector2.down));
        Assert.Equal(-2, GoriyaAim.Proj(new Vector2(2, 3), Vector2.left));
        Assert.Equal(3, GoriyaAim.Proj(new Vector2(2, 3), Vector2.up));
    }
}
