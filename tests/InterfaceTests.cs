/*
 * Tests for keyboard cheats, on-screen counters, the sliding panel, typed dialogue, sounds on
 * enable and disable, and screen shake. Each test builds objects with SceneTest helpers, presses
 * or holds keys through the engine, and checks inventory values, text, positions, scene names and
 * logged lines.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Xunit;

public class InterfaceTests : SceneTest
{
    [Fact]
    public void KeysCycleWeaponBCheatAndLoadScenesOnThePlayerOnly()
    {
        Engine.RegisterScene("Dungeon", () => Obj("Rebuilt"));
        // All four weapons are sword prefabs. The test tells them apart only by reference.
        Sword sword = SwordPrefab(), bow = SwordPrefab(), boomerang = SwordPrefab(), flamethrower = SwordPrefab();
        GameObject player = Obj("Player", tag: "Player");
        var inventory = Add<Inventory>(player, ("weaponB", new List<Weapons> { sword, flamethrower }), ("bow", bow), ("boomerang", boomerang), ("flamethrower", flamethrower));
        var other = Add<Inventory>(Obj("Goriya"), ("weaponB", new List<Weapons> { sword, flamethrower }));
        // Space moves the player's weaponB choice from the sword to the flamethrower, while the
        // untagged Goriya keeps the sword.
        Press("space");
        Assert.Same(flamethrower, inventory.GetWeaponB());
        Assert.Same(sword, other.GetWeaponB());

        // Key 1 sets rupees, keys and bombs to 99 on the player only. It appends bow and boomerang
        // after the two existing weapons and selects the boomerang.
        Press("1");
        Assert.Equal(new[] { 99, 99, 99 }, new[] { inventory.GetRupees(), inventory.GetKeys(), inventory.GetBombs() });
        Assert.Equal(new Weapons[] { sword, flamethrower, bow, boomerang }, inventory.weaponB);
        Assert.Same(boomerang, inventory.GetWeaponB());
        Assert.Equal(0, other.GetKeys());

        // Key 3 asks for BonusLevel, which is not registered, so only an error line results.
        Press("3");
        Assert.Contains("Error: scene 'BonusLevel' is not registered", Engine.Lines);
        // Key 2 loads Dungeon. Its builder creates Rebuilt and the old player is destroyed.
        Press("2");
        Assert.Equal("Dungeon", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(1, Count("Rebuilt"));
        Assert.False(player);
    }

    [Fact]
    public void TheDisplayersShowHealthKeysAndRupees()
    {
        GameObject player = Obj("Player");
        var health = Add<HasHealth>(player, ("health", 5));
        var inventory = Add<Inventory>(player, ("keys", 2), ("rupee_count", 7));
        TMP_Text healthText = Add<TextMeshProUGUI>(Obj("HealthText")), keysText = Add<TextMeshProUGUI>(Obj("KeysText")), rupeesText = Add<TextMeshProUGUI>(Obj("RupeesText"));
        Add<HealthDisplayer>(healthText.gameObject, ("health", health));
        Add<KeyDisplayer>(keysText.gameObject, ("inventory", inventory));
        Add<RupeeDisplayer>(rupeesText.gameObject, ("inventory", inventory));
        Engine.Step();
        // After one step each displayer shows its label and value, for example "Health: 5".
        Assert.Equal(new[] { "Health: 5", "Keys: 2", "Rupees: 7" }, new[] { healthText.text, keysText.text, rupeesText.text });
    }

    [Fact]
    public void SpaceTogglesThePanelBetweenZeroAndMinus272EasedEachFrame()
    {
        GameObject panel = Obj("Panel");
        var rect = panel.AddComponent<RectTransform>();
        panel.AddComponent<LerpToDesiredUIPosition>();
        // Each frame moves x a tenth of the way to the target. The press frame gives 0 + (−272 −
        // 0)·0.1 = −27.2.
        Press("space");
        Assert.Equal(-27.2f, rect.anchoredPosition.x, 3);
        // The next step gives −27.2 + (−272 + 27.2)·0.1 = −51.68.
        Engine.Step();
        Assert.Equal(-51.68f, rect.anchoredPosition.x, 3);
        Engine.Step(200);
        Assert.Equal(-272f, rect.anchoredPosition.x, 2);
        // Once x sits near −272, a second press retargets 0, so the first frame gives −272 + 27.2
        // = −244.8.
        Press("space");
        Assert.Equal(-244.8f, rect.anchoredPosition.x, 2);
    }

    [Fact]
    public void BeginTypesTheTextWhileThePlayerIsHeldThenFreesIt()
    {
        MainCamera();
        GameObject player = Player(0.5f, 0.5f);
        GameObject text = Obj("Text");
        // Characters are added every 0.1 seconds, and the blip clip plays as each is added.
        var typer = Add<TextSlowlyEnter>(text, ("textObj", Add<TextMeshProUGUI>(text)), ("text", "Hello"), ("charInterval", 0.1f), ("charAddAudio", Clip("blip")));
        Engine.Step();
        typer.Begin();
        Engine.Hold("right");
        // With 0.02-second frames, 12 steps are 0.24 seconds, enough for two characters ("He").
        // The held right key has not moved the player, so input is blocked while typing.
        Engine.Step(12);
        Assert.Equal("He", typer.textObj.text);
        Assert.Equal(new Vector2(0.5f, 0.5f), Pos(player));
        // Twenty more steps finish "Hello", release the player so it walks right, and log the blip
        // sound.
        Engine.Step(20);
        Assert.Equal("Hello", typer.textObj.text);
        Assert.True(Pos(player).x > 0.6f);
        Assert.Contains("Sound: blip", Engine.Lines);
        // Clear empties the text again.
        typer.Clear();
        Assert.Equal("", typer.textObj.text);
    }

    [Fact]
    public void PlayAudioOnEnablePlaysItsClipsOnEnableAndDisable()
    {
        MainCamera();
        GameObject speaker = Obj("Speaker");
        Add<PlayAudioOnEnable>(speaker, ("onEnable", Clip("on")), ("onEnable2", Clip("on2")), ("onDisable", Clip("off")));
        Engine.Step();
        speaker.SetActive(false);
        // Enabling plays both enable clips in order and disabling plays the off clip, so exactly
        // these three lines are logged.
        Assert.Equal(new[] { "Sound: on", "Sound: on2", "Sound: off" }, Engine.Lines);
    }

    [Fact]
    public void TheFirstInstanceShakesWithinRadiusThenReturnsToRest()
    {
        GameObject rig = Obj("Rig", 5, 5);
        GameObject cam = Obj("Cam", 5, 5, parent: rig);
        var shake = cam.AddComponent<ScreenShakeEffect>();
        var second = Obj("Other").AddComponent<ScreenShakeEffect>();
        Engine.Step();
        // The second ScreenShakeEffect is destroyed, so instance stays with the first.
        Assert.Same(shake, ScreenShakeEffect.instance);
        Assert.False(second);
        // Shake(0.2, 0.5): after 5 steps the camera's local offset has length 0.5.
        ScreenShakeEffect.Shake(0.2f, 0.5f);
        Engine.Step(5);
        Assert.InRange(cam.transform.localPosition.magnitude, 0.49f, 0.51f);
        // After 10 more steps, 0.3 seconds in all, the shake is over and the camera is back at the
        // rig's (5,5).
        Engine.Step(10);
        Assert.Equal(new Vector2(5, 5), Pos(cam));
    }
}
