// The host's part for the game's scripts: builds the scene "Dungeon" from the real classes, as a scene
// file would hold it, and runs it on the engine stand-in (../stubs) one frame at a time with the keys
// typed on standard input, one command a line: key names joined by "+" and a frame count ("right 30",
// "x", "up+x 5"), or "wait N". After each command it prints the engine's lines and one status.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static void Main()
    {
        Engine.RegisterScene("Dungeon", BuildDungeon);
        Engine.LoadScene("Dungeon");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            int frames = 1;
            if (words.Length > 2 || (words.Length == 2 && !int.TryParse(words[1], out frames)) || frames < 1)
            {
                Console.WriteLine("? keys joined by + and a frame count (right 30, up+x 5), or wait N");
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            string[] keys = words[0] == "wait" ? new string[0] : words[0].Split('+');
            Engine.Hold(keys);
            Engine.Step(frames);
            Engine.Release(keys);
            // One more frame, so that the release counts in this command.
            if (keys.Length > 0) Engine.Step();
            PrintStatus();
        }
    }

    static void PrintStatus()
    {
        GameObject player = GameObject.FindWithTag("Player");
        string Text(string name) => GameObject.Find(name)?.GetComponent<TMP_Text>().text;
        string playerStatus = player == null ? "player away"
            : $"player {(Vector2)player.transform.position} health {player.GetComponent<HasHealth>().GetHealth()}, weapon B {player.GetComponent<Inventory>().GetWeaponB()?.name ?? "none"}";
        Console.WriteLine($"  t={Time.time:0.00}s scene {SceneManager.GetActiveScene().name}, camera room {Camera.main.GetComponent<CameraController>().currentRoom}, {playerStatus}");
        Console.WriteLine($"  HUD: {Text("HealthText")} | {Text("KeysText")} | {Text("RupeesText")}" + (Text("RoomText") is { Length: > 0 } said ? $" | text: \"{said}\"" : ""));
        IEnumerable<string> enemies = Engine.ActiveObjects().Where(go => go.CompareTag("Enemy"))
            .Select(go => $"{go.name} {(Vector2)go.transform.position} health {go.GetComponent<HasHealth>().GetHealth()}");
        Console.WriteLine("  enemies: " + string.Join(", ", enemies));
    }

    static GameObject Obj(string name, float x, float y, string tag = "Untagged", GameObject parent = null)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.parent = parent?.transform;
        go.transform.position = new Vector3(x, y);
        return go;
    }

    static GameObject Prefab(string name)
    {
        GameObject go = Engine.Prefab(name);
        go.AddComponent<SpriteRenderer>().sprite = Sprite(name);
        return go;
    }

    static BoxCollider Box(GameObject go, float width, float height, bool trigger = false)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(width, height, 1);
        box.isTrigger = trigger;
        return box;
    }

    static SpriteRenderer Look(GameObject go, string sprite)
    {
        var renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = Sprite(sprite);
        return renderer;
    }

    static Sprite Sprite(string name) => new Sprite { name = name };
    static Sprite[] Sprites(string prefix, params string[] names) => names.Select(n => Sprite(prefix + n)).ToArray();
    static AudioClip Clip(string name) => new AudioClip { name = name };

    static void Wall(float x, float y, float width, float height) => Box(Obj("Wall", x, y, "Wall"), width, height);

    static Sword SwordPrefab(string name, bool canChangeDirection)
    {
        GameObject go = Prefab(name);
        go.AddComponent<Rigidbody>();
        Box(go, 1, 1, true);
        var sword = go.AddComponent<Sword>();
        sword.name = name;
        sword.damage = 1;
        sword.fireRate = 0.5f;
        sword.canChangeDirection = canChangeDirection;
        sword.swishSound = Clip("sword_swish");
        Engine.Set(sword, "characterSprite", Sprites("attack_", "left", "right", "up", "down"));
        Engine.Set(sword, "speed", 8f);
        return sword;
    }

    /// <summary>An ice block with two crack sprites and a break sound, broken by T.</summary>
    static GameObject Ice<T>(string name, float x, float y, GameObject parent = null) where T : Component
    {
        GameObject ice = Obj(name, x, y, "Obstacle", parent);
        Look(ice, "ice");
        Box(ice, 1, 1);
        T breaks = ice.AddComponent<T>();
        Engine.Set(breaks, "icebreakSprites", Sprites("ice_crack_", "1", "2"));
        Engine.Set(breaks, "breakSound", Clip("ice_break"));
        return ice;
    }

    /// <summary>A walking enemy: forced input from its mover, health, knockback and its death.</summary>
    static GameObject Enemy(string name, float x, float y, float speed, int health, GameObject deathVfx)
    {
        GameObject go = Obj(name, x, y, "Enemy");
        SpriteRenderer renderer = Look(go, name.ToLowerInvariant());
        go.AddComponent<Rigidbody>();
        Box(go, 1, 1);
        var movement = go.AddComponent<ArrowKeyMovement>();
        movement.movement_speed = speed;
        movement.forceInput = true;
        var hasHealth = go.AddComponent<HasHealth>();
        Engine.Set(hasHealth, "fullHealth", health);
        Engine.Set(hasHealth, "health", health);
        Engine.Set(hasHealth, "enemyDieVFX", deathVfx);
        Engine.Set(hasHealth, "enemyHitSoundClip", Clip("enemy_hit"));
        Engine.Set(go.AddComponent<Knockback>(), "enemySprite", renderer);
        return go;
    }

    static void BuildDungeon()
    {
        // Two rooms of 16 by 11, (0,0) and (1,0), walled, with a locked door between them.
        Wall(16, 0.5f, 32, 1);
        Wall(16, 10.5f, 32, 1);
        Wall(0.5f, 5.5f, 1, 9);
        Wall(31.5f, 5.5f, 1, 9);
        Wall(16, 3, 2, 4);
        Wall(16, 8, 2, 4);
        GameObject door = Obj("LockedDoor", 16, 5.5f, "Door");
        Box(door, 2, 1);
        var lockedDoor = door.AddComponent<LockedDoor>();
        GameObject shut = Obj("DoorShut", 16, 5.5f, parent: door);
        Look(shut, "door_locked");
        GameObject open = Obj("DoorOpen", 16, 5.5f, parent: door);
        Look(open, "door_open");
        open.SetActive(false);
        lockedDoor.lockedObjects = new[] { shut };
        lockedDoor.unlockedObject = open;
        lockedDoor.unlockDoorSoundClip = Clip("door_unlock");

        GameObject camera = Obj("Main Camera", 8, 5.5f, "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraController>();
        camera.AddComponent<AudioListener>();

        // The level's grid: tile 1 is a wall (its prefab has a collider), every other tile is floor.
        GameObject floorTile = Engine.Prefab("FloorTile");
        GameObject wallTile = Engine.Prefab("WallTile");
        Box(wallTile, 1, 1);
        GameObject level = Obj("Level", 0, 0);
        level.AddComponent<Level>();
        var grid = level.AddComponent<GridData>();
        grid.tiles = Enumerable.Range(0, 255).Select(i => new GridData.TileType { spriteID = (byte)i, prefab = i == 1 ? wallTile : floorTile }).ToArray();
        byte[] roomBytes = Enumerable.Range(0, GridData.gridWidth * GridData.gridHeight)
            .Select(i => (byte)(i % 16 == 0 || i % 16 == 15 || i / 16 == 0 || i / 16 == 10 ? 1 : 0)).ToArray();
        grid.rooms = new[] { new GridData.RoomGrid { x = 0, y = 0, data = roomBytes }, new GridData.RoomGrid { x = 1, y = 0, data = roomBytes } };
        Obj("Room0", 8, 5.5f, parent: level).AddComponent<RoomEvents>();
        var room1 = Obj("Room1", 24, 5.5f, parent: level).AddComponent<RoomEvents>();

        Sword sword = SwordPrefab("Sword", true);
        GameObject flameObject = Prefab("Flamethrower");
        var flamethrower = flameObject.AddComponent<Flamethrower>();
        flamethrower.name = "Flamethrower";
        flamethrower.damage = 1;
        flamethrower.fireRate = 0.5f;
        flamethrower.meshFilter = flameObject.AddComponent<MeshFilter>();
        flamethrower.fireRenderer = flameObject.AddComponent<MeshRenderer>();
        flamethrower.fireObject = flameObject;
        flamethrower.swishSound = Clip("flame_start");
        flamethrower.flowSound = Clip("flame_flow");
        Engine.Set(flamethrower, "characterSprite", Sprites("flame_", "left", "right", "up", "down"));
        Engine.Set(flamethrower, "coneTipOffset", new Vector3[4]);

        GameObject player = Obj("Player", 4.5f, 5.5f, "Player");
        SpriteRenderer playerLook = Look(player, "link_down");
        player.AddComponent<Animator>();
        player.AddComponent<Rigidbody>();
        Box(player, 1, 1);
        player.AddComponent<ArrowKeyMovement>().movement_speed = 4;
        player.AddComponent<Attack>();
        var inventory = player.AddComponent<Inventory>();
        inventory.weaponA = sword;
        inventory.weaponB = new List<Weapons> { flamethrower };
        inventory.flamethrower = flamethrower;
        Engine.Set(inventory, "keys", 1);
        var health = player.AddComponent<HasHealth>();
        Engine.Set(health, "playerHitSoundClip", Clip("link_hurt"));
        Engine.Set(player.AddComponent<Knockback>(), "enemySprite", playerLook);
        player.AddComponent<PlayerKnockBack>();
        player.AddComponent<InputToAnimator>().idle = Sprites("idle_", "right", "up", "left", "down");
        player.AddComponent<CameraFocus>();

        GameObject hud = Obj("HUD", 0, 0);
        Obj("HealthText", 0, 0, parent: hud).AddComponent<TextMeshProUGUI>().gameObject.AddComponent<HealthDisplayer>().health = health;
        Obj("KeysText", 0, 0, parent: hud).AddComponent<TextMeshProUGUI>().gameObject.AddComponent<KeyDisplayer>().inventory = inventory;
        Obj("RupeesText", 0, 0, parent: hud).AddComponent<TextMeshProUGUI>().gameObject.AddComponent<RupeeDisplayer>().inventory = inventory;
        GameObject panel = Obj("Panel", 0, 0, parent: hud);
        panel.AddComponent<RectTransform>();
        panel.AddComponent<LerpToDesiredUIPosition>();

        // Room (0,0): three enemies whose defeat shows a reward, a pushable block and an ice tile.
        GameObject poof = Engine.Prefab("EnemyDeathPoof");
        GameObject reward = Obj("Reward", 8, 8.5f);
        Look(reward, "heart_container");
        var spawn = reward.AddComponent<SpawnOnDefeat>();
        spawn.requiredDefeats = 3;
        reward.SetActive(false);
        GameObject gel = Enemy("Gel", 7, 5.5f, 0.5f, 1, poof);
        gel.AddComponent<GelMovement>();
        Engine.Set(gel.AddComponent<GelSpriteChange>(), "sprites", Sprites("gel_", "0", "1"));
        GameObject keese = Enemy("Keese", 12.5f, 8.5f, 2, 1, poof);
        keese.AddComponent<KeeseMovement>();
        Engine.Set(keese.AddComponent<KeeseSpriteSwitch>(), "sprites", Sprites("keese_", "0", "1"));
        GameObject stalfos = Enemy("Stalfos", 12.5f, 2.5f, 1, 2, poof);
        stalfos.AddComponent<Stalfos>();
        stalfos.AddComponent<SimpleMovement>();
        stalfos.AddComponent<StalfosSpriteSwitch>();
        foreach (GameObject enemy in new[] { gel, keese, stalfos })
            enemy.GetComponent<HasHealth>().onDie.AddListener(spawn.AddDefeat);

        GameObject block = Obj("Block", 4.5f, 3.5f, "Obstacle");
        Look(block, "block");
        block.AddComponent<Rigidbody>();
        Box(block, 1, 1);
        block.AddComponent<PushableBlock>().pushSound = Clip("block_push");

        Ice<IceTileBreak>("IceTile", 4.5f, 8.5f).AddComponent<Burn>();

        // Room (1,0): a Goriya, a spike trap, an enemy frozen under ice, a portal back and a text.
        GameObject goriya = Enemy("Goriya", 24.5f, 8.5f, 1, 3, poof);
        goriya.AddComponent<SimpleMovement>();
        Engine.Set(goriya.AddComponent<MovementAnimator>(), "characterSprite", new[] { "left", "right", "up", "down" }
            .Select(d => new { sprites = Sprites("goriya_" + d + "_", "0", "1"), flipped = new[] { false, false } }).ToArray());
        goriya.AddComponent<GoriyaAim>();
        goriya.AddComponent<Attack>();
        goriya.AddComponent<Inventory>().weaponA = SwordPrefab("GoriyaSword", false);

        GameObject trap = Obj("SpikeTrap", 30.5f, 9.5f);
        Look(trap, "spike_trap");
        trap.AddComponent<Rigidbody>();
        Box(trap, 1, 1, true);
        trap.AddComponent<SpikeTrap>().travelDistance = new[] { 13f, 0, 0, 8 };

        GameObject frozen = Enemy("FrozenStalfos", 20.5f, 2.5f, 1, 2, poof);
        frozen.AddComponent<SimpleMovement>();
        Ice<IceBreak>("Ice", 20.5f, 2.5f, frozen).AddComponent<BurnChild>();

        GameObject portal = Obj("Portal", 24.5f, 2.5f);
        Look(portal, "stairs");
        Box(portal, 1, 1, true);
        portal.AddComponent<Portal>().destination = new Vector2(12.5f, 5.5f);

        GameObject text = Obj("RoomText", 24, 9);
        var typer = text.AddComponent<TextSlowlyEnter>();
        typer.textObj = text.AddComponent<TextMeshProUGUI>();
        typer.text = "Welcome to the second room";
        typer.charInterval = 0.05f;
        typer.charAddAudio = Clip("text_blip");
        room1.onPlayerEnterFirstTime.AddListener(typer.Begin);
        room1.onPlayerExit.AddListener(typer.Clear);
    }
}
