/*
 * Tests for health, damage, knockback, ice, explosions, projectiles and defeat counters. Each test
 * builds a few objects with SceneTest helpers, steps the engine, and checks health values,
 * positions, layers, sprite colours, active flags and logged lines. Several checks read layer 14
 * while godmode or a hit is in effect and layer 0 once it ends. A plain HasHealth starts at 8, and
 * the player's 8 health is confirmed by the reload test.
 */
using UnityEngine;
using Xunit;

public class HealthTests : SceneTest
{
    [Fact]
    public void AnEnemysDeathSpawnsItsVfxInvokesOnDieAndDestroysIt()
    {
        // A camera is created first so the death effect can be spawned where the scripts expect
        // one.
        MainCamera();
        GameObject enemy = Enemy(0, 0, 1);
        int died = 0;
        enemy.GetComponent<HasHealth>().onDie.AddListener(() => died++);
        Engine.Step();
        // One point of damage kills this 1-health enemy. After the next step the object is gone,
        // the listener has run once, and one Poof clone exists.
        enemy.GetComponent<HasHealth>().DealDamage(1);
        Engine.Step();
        // The comparison goes through the Object type's equality, which reports a destroyed object
        // as null even though the reference is still held.
        Assert.True(enemy == null);
        Assert.Equal(1, died);
        Assert.Equal(1, Count("Poof(Clone)"));
    }

    [Fact]
    public void DamageWaitsForTheCooldownAndHealingCapsBelowSeventy()
    {
        var health = Add<HasHealth>(Obj("Thing"));
        Engine.Step();
        health.DealDamage(2);
        // This second hit lands in the same frame as the first and is ignored by the cooldown, so
        // 8 − 2 gives 6, not 4.
        health.DealDamage(2);
        Assert.Equal(6, health.GetHealth());
        // Eighty steps later the cooldown has passed, and another 2 damage brings health to 4.
        Engine.Step(80);
        health.DealDamage(2);
        Assert.Equal(4, health.GetHealth());
        // Healing 5 from 4 stops at the full 8 rather than reaching 9.
        health.Heal(5);
        Assert.Equal(8, health.GetHealth());
        // Once health is set to 80, Heal(5) adds the full 5 to give 85, so no cap applies at that
        // level.
        health.SetHealth(80);
        health.Heal(5);
        Assert.Equal(85, health.GetHealth());
    }

    [Fact]
    public void KeyOneTogglesGodModeOnlyOnThePlayer()
    {
        GameObject player = Player(0, 0);
        var health = player.GetComponent<HasHealth>();
        var enemyHealth = Enemy(5, 0).GetComponent<HasHealth>();
        // Key 1 acts only on the object tagged Player. It sets godMode, health 99 and layer 14,
        // and later damage no longer lowers health.
        Press("1");
        Assert.True(health.godMode);
        Assert.False(enemyHealth.godMode);
        Assert.Equal(99, health.GetHealth());
        Assert.Equal(14, player.layer);
        health.DealDamage(5);
        Assert.Equal(99, health.GetHealth());
        // Twenty steps into godmode the player's sprite colour reads blue.
        Engine.Step(20);
        Assert.Equal(Color.blue, player.GetComponent<SpriteRenderer>().color);

        Engine.Step();
        // A second press turns godmode off, restoring layer 0 and a white sprite.
        Press("1");
        Assert.Equal(0, player.layer);
        Assert.Equal(Color.white, player.GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void ThePlayersDeathReloadsTheActiveScene()
    {
        // The builder runs on every load of Cave, so a reload creates a fresh player.
        Engine.RegisterScene("Cave", () => { MainCamera(); Player(0, 0); });
        Engine.LoadScene("Cave");
        Engine.Step();
        // Dealing all 8 health kills the player. The death reloads Cave, so "Scene: Cave" is
        // logged twice and the new player has 8 health again.
        GameObject.FindWithTag("Player").GetComponent<HasHealth>().DealDamage(8);
        Engine.Step();
        Assert.Equal(2, Engine.Lines.FindAll(line => line == "Scene: Cave").Count);
        Assert.Equal(8, Health(GameObject.FindWithTag("Player")));
    }

    [Fact]
    public void AHitPushesAwayAndFlashesAndContactHurtsTheTaggedObject()
    {
        GameObject enemy = Enemy(0.5f, 0.5f);
        GameObject player = Player(2.5f, 0.5f);
        // With speed 0 the player cannot walk, so only the knockback moves it.
        player.GetComponent<ArrowKeyMovement>().movement_speed = 0;
        enemy.GetComponent<ArrowKeyMovement>().forcedInput = Vector2.right;
        // Fifteen steps of rightward input bring the enemy into contact. The player loses 1
        // health, starts flashing and is put on layer 14.
        Engine.Step(15);
        enemy.GetComponent<ArrowKeyMovement>().forcedInput = Vector2.zero;
        Assert.Equal(7, Health(player));
        Assert.True(player.GetComponent<Knockback>().IsFlashing());
        Assert.Equal(14, player.layer);
        Engine.Step(25);
        // Twenty-five steps later the knockback has carried the player from x 2.5 to around 7.
        Assert.InRange(Pos(player).x, 6.5f, 7.5f);
        // After 60 more steps the hit's effects are over: layer 0 again, and the sprite is left
        // enabled rather than caught in an off phase of the flash.
        Engine.Step(60);
        Assert.Equal(0, player.layer);
        Assert.True(player.GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void AWallEndsTheKnockbackAndStunHoldsStill()
    {
        GameObject enemy = Enemy(0.5f, 0.5f);
        Wall(2.5f, 0.5f);
        Engine.Step();
        var knockback = enemy.GetComponent<Knockback>();
        // Knocked right toward the wall at x 2.5, the enemy stops against it between 1.2 and 1.5,
        // and the knockback ends early.
        knockback.KnockbackAndDealDamage(FaceDirection.Right);
        Engine.Step(5);
        Assert.False(knockback.IsKnocked());
        Assert.InRange(Pos(enemy).x, 1.2f, 1.5f);

        Engine.Step(60);
        enemy.GetComponent<ArrowKeyMovement>().forcedInput = Vector2.left;
        // Stun(0.5) holds the enemy still despite left input. With the 0.02-second frames seen
        // elsewhere it is still knocked at 20 steps and free by 30.
        knockback.Stun(0.5f);
        Engine.Step(20);
        Assert.True(knockback.IsKnocked());
        Assert.InRange(Pos(enemy).x, 1.2f, 1.5f);
        Engine.Step(10);
        Assert.False(knockback.IsKnocked());

        // A stun that a wall ends is over: a later stun during a knockback is ignored.
        enemy.GetComponent<ArrowKeyMovement>().forcedInput = Vector2.zero;
        knockback.Stun(1);
        // Pushing the stunned enemy right into the wall ends the stun within 10 steps.
        enemy.GetComponent<Rigidbody>().velocity = new Vector3(5, 0);
        Engine.Step(10);
        Assert.False(knockback.IsKnocked());
        knockback.KnockbackAndDealDamage(FaceDirection.Left);
        Engine.Step(2);
        // A Stun issued during the knockback must not freeze the enemy.
        knockback.Stun(1);
        Engine.Step(25);
        // From about x 1.3, the leftward knockback must carry it past −2. That only happens if the
        // earlier Stun call did not stop it.
        Assert.True(Pos(enemy).x < -2, $"x {Pos(enemy).x}");
    }

    [Fact]
    public void TouchingAnEnemyHurtsThePlayerAndPushesItTwoUnitsAway()
    {
        GameObject player = Player(2.5f, 0.5f);
        player.GetComponent<ArrowKeyMovement>().movement_speed = 0;
        player.AddComponent<PlayerKnockBack>();
        GameObject enemy = Enemy(0.5f, 0.5f);
        // Emptying dealDamageTo removes the enemy's own contact damage, so the 1 health lost here
        // comes from PlayerKnockBack.
        Engine.Set(enemy.GetComponent<Knockback>(), "dealDamageTo", new string[0]);
        enemy.GetComponent<ArrowKeyMovement>().forcedInput = Vector2.right;
        Engine.Step(14);
        enemy.GetComponent<ArrowKeyMovement>().forcedInput = Vector2.zero;
        Assert.Equal(7, Health(player));
        Engine.Step(30);
        // Starting at x 2.5, the player ends between 4.3 and 4.6, about two units away from the
        // contact.
        Assert.InRange(Pos(player).x, 4.3f, 4.6f);
    }

    [Fact]
    public void AWallEndsThePlayersKnockback()
    {
        GameObject player = Player(0.5f, 0.5f);
        var knockBack = player.AddComponent<PlayerKnockBack>();
        Wall(3.5f, 0.5f);
        Engine.Step();
        // Knocked right from x 0.5 toward the wall at 3.5, the player stops against it between 2
        // and 3.1, and IsKnocked is false within 40 steps.
        knockBack.KnockbackAndDealDamage(FaceDirection.Right);
        Engine.Step(40);
        Assert.False(knockBack.IsKnocked());
        Assert.InRange(Pos(player).x, 2f, 3.1f);
    }

    [Fact] // The first knockback also moves the player.
    public void ASpikeTrapChargesAtALinedUpPlayerHurtsAndPushesItThenRetreats()
    {
        GameObject trap = Obj("Trap", 0.5f, 0.5f);
        trap.AddComponent<Rigidbody>();
        Box(trap, trigger: true);
        // Here the trap's charge to the right reaches 5 units, from x 0.5 to about 5.5.
        Add<SpikeTrap>(trap, ("travelDistance", new[] { 1f, 5, 1, 1 }));
        GameObject player = Player(3.5f, 1f);
        player.AddComponent<PlayerKnockBack>();
        // Within 60 steps the trap has charged the lined-up player, taken 1 health, pushed the
        // player to about (8,1), and stands near x 5.5.
        Engine.Step(60);
        Assert.Equal(7, Health(player));
        Near(new Vector2(8, 1), Pos(player), 0.2f);
        Near(new Vector2(5.5f, 0.5f), Pos(trap), 0.5f);
        // Moving the player off the trap's line lets it retreat. After 150 steps it is back
        // exactly at its start.
        player.transform.position = new Vector3(8, 5);
        Engine.Step(150);
        Assert.Equal(new Vector2(0.5f, 0.5f), Pos(trap));
    }

    [Fact]
    public void AFrozenEnemyCannotActUntilItsThirdBreakFreesItStronger()
    {
        MainCamera();
        GameObject player = Player(2.5f, 0.5f);
        player.GetComponent<ArrowKeyMovement>().movement_speed = 0;
        GameObject enemy = Enemy(0.5f, 0.5f, 2);
        enemy.AddComponent<Attack>();
        // weaponA is a sword prefab, so a successful FireWeaponA would leave a Sword clone behind.
        Add<Inventory>(enemy, ("weaponA", SwordPrefab()));
        var movement = enemy.GetComponent<ArrowKeyMovement>();
        movement.forcedInput = Vector2.right;
        // The ice is a child of the enemy. While it exists, the enemy cannot move, attack or
        // collide.
        GameObject ice = Obj("Ice", 0.5f, 0.5f, parent: enemy);
        SpriteRenderer look = ice.AddComponent<SpriteRenderer>();
        Sprite[] cracks = Sprites(2);
        // collisionDamageAfter is the contact damage the enemy deals once free, checked below as
        // the player's drop from 8 to 5.
        var iceBreak = Add<IceBreak>(ice, ("icebreakSprites", cracks), ("collisionDamageAfter", 3));
        int broken = 0;
        iceBreak.onbreak.AddListener(() => broken++);
        // Twenty steps of rightward input leave the enemy at its start, the attack spawns nothing,
        // and its collider stays off.
        Engine.Step(20);
        enemy.GetComponent<Attack>().FireWeaponA(FaceDirection.Right);
        Assert.Equal(0, Count("Sword(Clone)"));
        Assert.Equal(new Vector2(0.5f, 0.5f), Pos(enemy));
        Assert.False(enemy.GetComponent<BoxCollider>().enabled);

        // The first two breaks show crack sprites 0 and 1. The third frees the enemy and fires
        // onbreak once.
        iceBreak.BreakIce();
        Assert.Same(cracks[0], look.sprite);
        iceBreak.BreakIce();
        Assert.Same(cracks[1], look.sprite);
        iceBreak.BreakIce();
        Assert.Equal(1, broken);
        // After breaking free, movement_speed is 6.4, and both health and full health go from 2 to
        // 6.
        Assert.Equal(6.4f, movement.movement_speed, 3);
        Assert.Equal(6, Health(enemy));
        Assert.Equal(6, enemy.GetComponent<HasHealth>().GetFullHealth());
        // Ten steps later the ice object is gone and contact has cost the player 3 health.
        Engine.Step(10);
        Assert.False(ice);
        Assert.Equal(5, Health(player));
    }

    [Fact]
    public void AnIceTileCracksTwiceThenBreaks()
    {
        GameObject tile = Obj("IceTile");
        SpriteRenderer look = tile.AddComponent<SpriteRenderer>();
        Sprite[] cracks = Sprites(2);
        var ice = Add<IceTileBreak>(tile, ("icebreakSprites", cracks));
        int broken = 0;
        ice.onBroken.AddListener(() => broken++);
        Engine.Step();
        ice.BreakIce();
        Assert.Same(cracks[0], look.sprite);
        ice.BreakIce();
        Assert.Same(cracks[1], look.sprite);
        Assert.Equal(0, broken);
        // The third break fires onBroken, and the tile is destroyed by the next step.
        ice.BreakIce();
        Engine.Step();
        Assert.Equal(1, broken);
        Assert.False(tile);
    }

    [Fact]
    public void AnExplosionHurtsEachEnemyOnceAndGoesAfterItsDuration()
    {
        GameObject explosion = Obj("Explosion");
        Box(explosion, 3, true);
        explosion.AddComponent<Explosion>();
        GameObject left = Enemy(-1, 0), right = Enemy(1, 0);
        // Only the left enemy has cooldown 0, so a second hit would register on it. Both ending at
        // 2 shows the explosion hurts each enemy once.
        Engine.Set(left.GetComponent<HasHealth>(), "cooldownTime", 0f);
        Engine.Step(20);
        Assert.Equal(2, Health(left));
        Assert.Equal(2, Health(right));
        // Both enemies are pushed outward, past x −2 and x 2, and after 30 more steps the
        // explosion object is gone.
        Assert.True(Pos(left).x < -2 && Pos(right).x > 2);
        Engine.Step(30);
        Assert.False(explosion);
    }

    [Fact]
    public void AProjectileHurtsAndKnocksThePlayerLeftAndAnyCollisionDestroysIt()
    {
        GameObject player = Player(0.5f, 0.5f);
        GameObject shot = Obj("Shot", 3.5f, 0.5f);
        SpriteRenderer look = shot.AddComponent<SpriteRenderer>();
        // A velocity of −5 carries the shot left toward the player.
        shot.AddComponent<Rigidbody>().velocity = new Vector3(-5, 0);
        Box(shot, 0.5f);
        Sprite[] frames = Sprites(2);
        Add<Projectile>(shot, ("projectileSprite", frames));
        Engine.Step();
        Assert.Same(frames[0], look.sprite);
        Engine.Step(5);
        // The shot switches to its second sprite after 5 more steps. Within 20 more it has hit and
        // been destroyed, taking 1 health and pushing the player to negative x.
        Assert.Same(frames[1], look.sprite);
        Engine.Step(20);
        Assert.False(shot);
        Assert.Equal(7, Health(player));
        Assert.True(Pos(player).x < 0);
    }

    [Fact]
    public void SpawnOnDefeatShowsItsObjectAndFiresOnceAfterTheRequiredDefeats()
    {
        GameObject reward = Obj("Reward");
        var spawn = Add<SpawnOnDefeat>(reward, ("requiredDefeats", 2));
        reward.SetActive(false);
        int fired = 0;
        spawn.onDefeat.AddListener(() => fired++);
        // With requiredDefeats 2, one defeat leaves the reward hidden. The second shows it, and
        // the third fires nothing, so onDefeat ran once.
        spawn.AddDefeat();
        Assert.False(reward.activeSelf);
        spawn.AddDefeat();
        spawn.AddDefeat();
        Assert.True(reward.activeSelf);
        Assert.Equal(1, fired);

        // With despawn set, reaching the count hides the object instead of showing it.
        var gate = Add<SpawnOnDefeat>(Obj("Gate"), ("requiredDefeats", 1), ("despawn", true));
        gate.AddDefeat();
        Assert.False(gate.gameObject.activeSelf);
    }
}
