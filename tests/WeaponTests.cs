/*
 * Weapon tests: the sword and its beam, the flamethrower and what it burns, and the Goriya enemy's
 * aimed shots. The prefab helpers build weapon objects that ArmedPlayer puts into inventory slots.
 * The tests press x with a sword in weaponA and z with a flamethrower in weaponB. After stepping
 * frames, each test checks health, knockback, clone counts, sprites and whether objects still
 * exist. In this file, Assert.True and Assert.False on an object use UnityEngine.Object's bool
 * conversion, which is false once the object is destroyed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests : SceneTest
{
    private static Flamethrower FlamethrowerPrefab()
    {
        GameObject flame = Engine.Prefab("Flamethrower");
        flame.AddComponent<SpriteRenderer>();
        return Add<Flamethrower>(flame, ("damage", 1), ("fireRate", 0.5f), ("characterSprite", Sprites(4)),
            ("coneTipOffset", new Vector3[4]), ("meshFilter", flame.AddComponent<MeshFilter>()));
    }

    [Fact] // Attacking also leaves the player's sprite alone.
    public void TheSwordHitsTheEnemyAheadAndItsBeamVanishesOnItsFirstHit()
    {
        MainCamera();
        Sword sword = SwordPrefab();
        // The player faces Left, and the enemy stands 1.5 units to its left, within reach of the
        // swing.
        GameObject player = ArmedPlayer(5, 0.5f, sword);
        GameObject enemy = Enemy(3.5f, 0.5f);
        Press("x");
        Engine.Step();
        Assert.Equal(2, Health(enemy));
        Assert.True(enemy.GetComponent<Knockback>().IsKnocked());
        // The player's renderer must show frame 0 of the sprites the sword returns for Left.
        Assert.Same(sword.GetPlayerSpriteAnimation(FaceDirection.Left)[0], player.GetComponent<SpriteRenderer>().sprite);

        Engine.Step(40);
        // Within 40 frames the enemy is knocked from x 3.5 past 0. The beam copy is already gone,
        // and projectileCount is back to 0.
        Assert.True(Pos(enemy).x < 0);
        Assert.Equal(0, Count("Sword(Clone)"));
        Assert.Equal(0, player.GetComponent<Attack>().projectileCount);
    }

    [Fact]
    public void OnlyOneBeamFliesAtATimeAndAWallEndsIt()
    {
        MainCamera();
        // The player stands at x 10 with the wall at x 0.5, so the beam flies left through open
        // space before it hits anything.
        GameObject player = ArmedPlayer(10, 0.5f, SwordPrefab());
        Wall(0.5f, 0.5f);
        var attack = player.GetComponent<Attack>();
        Press("x");
        Engine.Step(20);
        Assert.Equal(1, attack.projectileCount);
        // After 20 frames the beam is more than 2 units left of the player.
        Assert.True(GameObject.Find("Sword(Clone)").transform.position.x < 8);

        Press("x");
        Engine.Step(20);
        // A second press while the first beam is still flying adds no second copy.
        Assert.Equal(1, Count("Sword(Clone)"));
        Engine.Step(40);
        Assert.Equal(0, Count("Sword(Clone)"));
        // The wall has destroyed the beam, and the count of flying projectiles has fallen back to
        // 0.
        Assert.Equal(0, attack.projectileCount);
    }

    [Fact]
    public void HeldFireBurnsWhatTheConeReachesAndTheFlameGoesAfterRelease()
    {
        MainCamera();
        // weaponA is null, so only the flamethrower in weaponB can fire; the target is 3.5 units
        // to the player's left.
        GameObject player = ArmedPlayer(5, 0.5f, null, FlamethrowerPrefab());
        GameObject target = Obj("Target", 1.5f, 0.5f);
        Box(target);
        Add<HasHealth>(target);
        target.AddComponent<Burn>();
        Press("z", 10);
        GameObject flame = GameObject.Find("Flamethrower(Clone)");
        Assert.Equal(60, flame.GetComponent<MeshFilter>().mesh.vertices.Length);
        // Ten frames of held fire are enough for the cone to reach the target and take health down
        // to 7.
        Assert.Equal(7, Health(target));
        Assert.True(player.GetComponent<Attack>().GetIsAttacking());

        Engine.Step(20);
        Assert.True(flame);
        Engine.Step(40);
        // The flame is still there 20 frames after release and gone by 60.
        Assert.False(flame);
        Assert.False(player.GetComponent<Attack>().GetIsAttacking());
    }

    [Fact]
    public void FiringStopsAtMaxDurationWhileTheKeyIsHeld()
    {
        MainCamera();
        ArmedPlayer(5, 0.5f, null, FlamethrowerPrefab());
        Engine.Hold("z");
        Engine.Step(120);
        Assert.Equal(1, Count("Flamethrower(Clone)"));
        Engine.Step(30);
        // Even with the key held the whole time, the flame survives 120 frames but not 150.
        Assert.Equal(0, Count("Flamethrower(Clone)"));
    }

    [Fact]
    public void TheFlameBreaksAnIceTileAndAFrozenEnemysIceOncePerBurnTick()
    {
        MainCamera();
        ArmedPlayer(5.5f, 0.5f, null, FlamethrowerPrefab());
        Sprite[] cracks = Sprites(2);
        GameObject tile = Obj("IceTile", 1.5f, -0.5f);
        SpriteRenderer tileLook = tile.AddComponent<SpriteRenderer>();
        Box(tile);
        Add<IceTileBreak>(tile, ("icebreakSprites", cracks));
        tile.AddComponent<Burn>();
        // The enemy is 2 units above the tile; each carries an ice piece built with the same two
        // crack sprites.
        GameObject enemy = Enemy(1.5f, 1.5f);
        GameObject ice = Obj("Ice", 1.5f, 1.5f, parent: enemy);
        SpriteRenderer iceLook = ice.AddComponent<SpriteRenderer>();
        Box(ice);
        Add<IceBreak>(ice, ("icebreakSprites", cracks));
        ice.AddComponent<BurnChild>();
        Engine.Hold("z");
        Engine.Step(40);
        Assert.True(tile);
        Assert.Same(cracks[1], tileLook.sprite);
        Assert.Same(cracks[1], iceLook.sprite);
        // While its ice remains, the frozen enemy's own collider is off.
        Assert.False(enemy.GetComponent<BoxCollider>().enabled);
        Engine.Step(40);
        Assert.False(tile);
        Assert.False(ice);
        // By 80 frames both ice pieces are destroyed, and the enemy's collider is switched back
        // on.
        Assert.True(enemy.GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void AGoriyaFiresAtAPlayerLinedUpOnAnAxisOnceCanFireAfterHasPassed()
    {
        MainCamera();
        // The player is 0.2 above the Goriya's y, close enough to count as lined up on the
        // horizontal axis.
        Player(4.5f, 0.7f);
        GameObject goriya = Goriya(0.5f, 0.5f);
        Engine.Step(40);
        // No shot yet at 40 frames, while canFireAfter has not passed.
        Assert.Equal(0, Count("Sword(Clone)"));
        Engine.Step(20);
        // By 60 frames a sword has been fired and has moved right of the Goriya.
        Assert.True(GameObject.Find("Sword(Clone)").transform.position.x > 1);
    }

    [Fact]
    public void AGoriyaForcesAShotOffTheAxisButNeverFromAfarOrWhileKnocked()
    {
        MainCamera();
        GameObject player = Player(3.5f, 3.5f);
        GameObject goriya = Goriya(0.5f, 0.5f);
        Wall(0.5f, -3, 5);
        Engine.Step();
        // The stun keeps the Goriya from firing through the next 150 frames, though the player
        // stands off the axis, diagonally.
        goriya.GetComponent<Knockback>().Stun(4);
        Engine.Step(150);
        Assert.Equal(0, Count("Sword(Clone)"));
        Engine.Step(60);
        // The forced shot flies below y 0.5, toward the wall under the Goriya.
        Assert.True(GameObject.Find("Sword(Clone)").transform.position.y < 0.5f);

        player.transform.position = new Vector3(8.5f, 0.5f);
        Engine.Step(300);
        // At 8 units away on the same row, the Goriya fires nothing for 300 frames, and the
        // earlier sword is gone as well.
        Assert.Equal(0, Count("Sword(Clone)"));
    }

    /// <summary>Fires its own sword, which keeps its direction; canFireAfter 1 s, forceFireAfter 3 s.</summary>
    private static GameObject Goriya(float x, float y)
    {
        GameObject goriya = Enemy(x, y);
        goriya.AddComponent<Attack>();
        Add<Inventory>(goriya, ("weaponA", SwordPrefab(false)));
        // Four animation entries, each with one sprite and one unflipped flag.
        var frames = new[] { 0, 1, 2, 3 }.Select(i => new { sprites = Sprites(1), flipped = new[] { false } }).ToArray();
        Add<MovementAnimator>(goriya, ("characterSprite", frames));
        Add<GoriyaAim>(goriya, ("canFireAfter", 1f), ("forceFireAfter", 3f));
        return goriya;
    }
}
