using System.Collections;
using UnityEngine;

/// <summary>
/// Fires the weapons that the Inventory holds. On the player, "x" fires weapon A and "z" weapon B;
/// other objects, such as the Goriya, fire through FireWeaponA.
/// </summary>
public class Attack : MonoBehaviour
{
    /// <summary>
    /// One per sword beam in flight; Sword adds and releases it.
    /// </summary>
    public int projectileCount = 0;

    private bool isAttacking = false;
    private Inventory inventory;
    private SpriteRenderer spriteRenderer;
    private Weapons firedA;
    private Weapons firedB;

    // Start is called before the first frame update
    void Start()
    {
        inventory = GetComponent<Inventory>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // Only the player reads keys, as in Inventory.
        if (!CompareTag("Player"))
            return;
        if (Input.GetKeyDown("x"))
            firedA = Fire(inventory.GetWeaponA(), GetFaceDirection());
        if (Input.GetKeyDown("z"))
            firedB = Fire(inventory.GetWeaponB(), GetFaceDirection());
        // Releasing a key ends the input of the weapon that it fired, e.g. the flamethrower stops.
        if (Input.GetKeyUp("x") && firedA != null)
            firedA.EndPlayerInput();
        if (Input.GetKeyUp("z") && firedB != null)
            firedB.EndPlayerInput();
    }

    public void FireWeaponA()
    {
        FireWeaponA(GetFaceDirection());
    }

    public void FireWeaponA(FaceDirection direction)
    {
        Fire(inventory.GetWeaponA(), direction);
    }

    /// <summary>
    /// Places the weapon one unit ahead and runs it; nothing happens while disabled (frozen), while
    /// attacking, with an empty slot or when the weapon says it cannot fire.
    /// </summary>
    private Weapons Fire(Weapons weapon, FaceDirection direction)
    {
        if (!enabled || isAttacking || weapon == null || !weapon.CanFire(gameObject))
            return null;
        Vector3 position = transform.position + (Vector3)FaceDirectionUtil.GetVector(direction);
        GameObject weaponObject = Instantiate(weapon.GetWeaponPrefab(direction), position, Quaternion.identity);
        Weapons fired = weaponObject.GetComponent<Weapons>();
        fired.Init(gameObject);
        Sprite[] sprites = fired.GetPlayerSpriteAnimation(direction);
        if (spriteRenderer != null && sprites.Length > 0)
        {
            spriteRenderer.sprite = sprites[0];
            spriteRenderer.flipX = fired.GetPlayerSpriteAnimationFlipped(direction);
        }
        // The attacker runs Execute, so it goes on when the weapon object is destroyed.
        StartCoroutine(Execute(fired, direction));
        return fired;
    }

    private IEnumerator Execute(Weapons fired, FaceDirection direction)
    {
        isAttacking = true;
        yield return StartCoroutine(fired.Execute(gameObject, direction));
        isAttacking = false;
    }

    private FaceDirection GetFaceDirection()
    {
        InputToAnimator inputToAnimator = GetComponent<InputToAnimator>();
        if (inputToAnimator != null)
            return inputToAnimator.GetFaceDirection();
        return GetComponent<MovementAnimator>().GetFaceDirection();
    }

    public bool GetIsAttacking()
    {
        return isAttacking;
    }
}
