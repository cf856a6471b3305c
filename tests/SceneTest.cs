/*
 * Base class for scene tests: each test gets a reset Engine, builds objects through these helpers,
 * drives keys and frames, and reads back state. The builders stack: Obj makes a named, tagged,
 * placed object; Add attaches a component and sets its fields by name through Engine.Set; Box,
 * Wall, Walker, Player, Enemy and ArmedPlayer combine them. Press, Pos, Health, Count and Near are
 * the input and readout helpers that derived tests share. Tests run one at a time because every
 * test works on the same static Engine state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one world of static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the few objects that it needs on a fresh engine stand-in, as a scene file would,
/// steps frames and reads the result.
/// </summary>
public abstract class SceneTest
{
    /// <summary>
    /// xUnit creates a new test class instance for each test method, so this reset runs before
    /// every test.
    /// </summary>
    protected SceneTest() => Engine.Reset();

    /// <summary>
    /// A null parent leaves the object at the root; the default tag is "Untagged".
    /// </summary>
    protected static GameObject Obj(string name, float x = 0, float y = 0, string tag = "Untagged", GameObject parent = null)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.parent = parent?.transform;
        go.transform.position = new Vector3(x, y);
        return go;
    }

    /// <summary>Adds the component and sets its fields as the scene would.</summary>
    protected static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        T c = go.AddComponent<T>();
        // Fields are set in the order given, under the component's own field names, the way a
        // scene assigns serialized values.
        foreach ((string field, object value) in fields) Engine.Set(c, field, value);
        return c;
    }

    /// <summary>
    /// size is used for both width and height, with depth fixed at 1.
    /// </summary>
    protected static BoxCollider Box(GameObject go, float size = 1, bool trigger = false) =>
        Add<BoxCollider>(go, ("size", new Vector3(size, size, 1)), ("isTrigger", trigger));

    protected static GameObject Wall(float x, float y, float width = 1, float height = 1)
    {
        // The object is both named and tagged "Wall"; RuleTests expects that name in its callback
        // strings.
        GameObject wall = Obj("Wall", x, y, "Wall");
        Add<BoxCollider>(wall, ("size", new Vector3(width, height, 1)));
        return wall;
    }

    /// <summary>
    /// Each sprite is a separate instance named sprite0, sprite1 and so on, so Assert.Same can tell
    /// them apart.
    /// </summary>
    protected static Sprite[] Sprites(int count) => Enumerable.Range(0, count).Select(i => new Sprite { name = "sprite" + i }).ToArray();
    protected static AudioClip Clip(string name) => new AudioClip { name = name };

    protected static GameObject MainCamera()
    {
        GameObject camera = Obj("Main Camera", tag: "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();
        return camera;
    }

    /// <summary>A Rigidbody and a box moved by ArrowKeyMovement, with health and knockback.</summary>
    protected static GameObject Walker(string name, float x, float y, string tag, int health = 8)
    {
        GameObject go = Obj(name, x, y, tag);
        SpriteRenderer look = Add<SpriteRenderer>(go);
        go.AddComponent<Rigidbody>();
        Box(go);
        // forceInput is true only for objects tagged "Enemy".
        Add<ArrowKeyMovement>(go, ("forceInput", tag == "Enemy"));
        // health and fullHealth start equal; the default of 8 is why a player at 7 has taken one
        // point of damage.
        Add<HasHealth>(go, ("health", health), ("fullHealth", health), ("enemyDieVFX", Engine.Prefab("Poof")));
        // Knockback gets the same SpriteRenderer that the object shows.
        Add<Knockback>(go, ("enemySprite", look));
        return go;
    }

    protected static GameObject Player(float x, float y) => Walker("Player", x, y, "Player");
    protected static GameObject Enemy(float x, float y, int health = 3) => Walker("Enemy", x, y, "Enemy", health);

    protected static Sword SwordPrefab(bool canChangeDirection = true)
    {
        GameObject sword = Engine.Prefab("Sword");
        sword.AddComponent<SpriteRenderer>();
        sword.AddComponent<Rigidbody>();
        Box(sword, trigger: true);
        // Sword damage is 1, so an Enemy with the default health of 3 drops to 2 after one hit.
        return Add<Sword>(sword, ("damage", 1), ("fireRate", 0.5f), ("canChangeDirection", canChangeDirection),
            ("characterSprite", Sprites(4)), ("speed", 10f));
    }

    /// <summary>A player with Attack, its weapons in an Inventory, and InputToAnimator (facing Left).</summary>
    protected static GameObject ArmedPlayer(float x, float y, Weapons weaponA, Weapons weaponB = null)
    {
        GameObject player = Player(x, y);
        player.AddComponent<Animator>();
        player.AddComponent<Attack>();
        // With no weaponB, the list still holds one entry, and that entry is null.
        Add<Inventory>(player, ("weaponA", weaponA), ("weaponB", new List<Weapons> { weaponB }));
        Add<InputToAnimator>(player, ("idle", Sprites(4)));
        return player;
    }

    protected static void Press(string key, int frames = 1)
    {
        // The key stays down for all the stepped frames and is released only after the last one.
        Engine.Hold(key);
        Engine.Step(frames);
        Engine.Release(key);
    }

    protected static Vector2 Pos(GameObject go) => go.transform.position;
    protected static int Health(GameObject go) => go.GetComponent<HasHealth>().GetHealth();
    /// <summary>
    /// Only active objects are counted, by exact name, for example "Sword(Clone)" for a spawned
    /// sword copy.
    /// </summary>
    protected static int Count(string name) => Engine.ActiveObjects().Count(go => go.name == name);

    /// <summary>
    /// Compares by distance, so a small error in both axes passes as long as the combined offset is
    /// within the tolerance.
    /// </summary>
    protected static void Near(Vector2 expected, Vector2 actual, float tolerance = 0.01f) =>
        Assert.True((expected - actual).magnitude <= tolerance, $"expected {expected}, got {actual}");
}
