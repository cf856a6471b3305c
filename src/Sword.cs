/*
 * Handles the sword weapon. Execute plays the swing sound, faces the given direction and waits
 * half of fireRate. Then it either destroys the sword or marks it as thrown, raises the attacker's
 * projectileCount and sets its velocity. Before it is thrown, Update keeps it turned to the
 * player's facing and touching enemies damages and knocks them back. A thrown sword is destroyed
 * on hitting an enemy with health, a wall or a door, and OnDisable lowers the count again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Sword : Weapons
{

    [SerializeField] private Sprite[] characterSprite;
    [SerializeField] private float speed = 0.01f;
    SpriteRenderer spriteRenderer;
    Attack attack;
    Rigidbody rb;
    Sprite currentSprite;
    public AudioClip swishSound;
    InputToAnimator inputToAnimator;
    bool isFiring = false;
    FaceDirection direction;

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody>();

        // Awake takes any Attack in the scene as a fallback; Init and CanFire overwrite it with
        // the attacker's own.
        attack = FindObjectOfType<Attack>();
        inputToAnimator = attack.gameObject.GetComponent<InputToAnimator>();
    }

    public override void Init(GameObject attacker)
    {
        attack = attacker.GetComponent<Attack>();
        inputToAnimator = attack.gameObject.GetComponent<InputToAnimator>();
    }

    public override bool CanFire(GameObject player)
    {
        attack = player.GetComponent<Attack>();
        return !attack.GetIsAttacking();
    }

    /// <summary>
    /// The sword object itself serves as the prefab for every direction.
    /// </summary>
    public override GameObject GetWeaponPrefab(FaceDirection direction)
    {
        return gameObject;
    }

    /// <summary>
    /// characterSprite needs four frames, in the order Left, Right, Up, then any other direction.
    /// </summary>
    public override Sprite[] GetPlayerSpriteAnimation(FaceDirection direction)
    {
        if (direction == FaceDirection.Left)
        {
            return new Sprite[] { characterSprite[0] };
        }
        else if (direction == FaceDirection.Right)
        {
            return new Sprite[] { characterSprite[1] };
        }
        else if (direction == FaceDirection.Up)
        {
            return new Sprite[] { characterSprite[2] };
        }
        else
        {
            return new Sprite[] { characterSprite[3] };
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Enemy"))   // Checks if weapon hit an enemy
        {
            if (other.gameObject.GetComponent<Knockback>() != null)
            {
                other.gameObject.GetComponent<Knockback>().KnockbackAndDealDamage(direction); // knocks back enemy
            }
            if (other.gameObject.GetComponent<HasHealth>())  // damages if enemy has health
            {
                other.gameObject.GetComponent<HasHealth>().DealDamage(damage);
                // A thrown sword is used up by its first damaging hit; one that was not thrown
                // keeps hitting on each physics step of overlap.
                if (isFiring)
                {
                    Destroy(gameObject);
                }
            }
        }
        else if (other.CompareTag("Wall") || other.CompareTag("Door"))  // Destroys object when hit a wall and is not a close attack (not part of the player)
        {
            if (isFiring)
            {
                Destroy(gameObject);
            }
        }
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
        // Only a thrown sword added itself to projectileCount, so only it takes itself off,
        // whether destroyed or disabled.
        if (isFiring)
        {
            attack.projectileCount -= 1;
        }

    }

    void Update()
    {
        // canChangeDirection comes from the Weapons base; a thrown sword keeps its launch
        // rotation.
        if (!isFiring && canChangeDirection)
        {
            direction = inputToAnimator.GetFaceDirection();
            transform.rotation = FaceDirectionUtil.GetAngle(direction);
        }

    }

    public override IEnumerator Execute(GameObject player, FaceDirection direction)
    {
        AudioSource.PlayClipAtPoint(swishSound, Camera.main.transform.position);
        this.direction = direction;
        transform.rotation = FaceDirectionUtil.GetAngle(direction);

        yield return new WaitForSeconds(fireRate / 2);
        HasHealth health = attack.gameObject.GetComponent<HasHealth>();

        // Throws only with a HasHealth present at full health and no projectile already out;
        // otherwise the sword is destroyed and the coroutine yields the other half of fireRate
        // before ending.
        if (attack.projectileCount > 0 || health == null || health.GetHealth() < health.GetFullHealth())
        {
            Destroy(gameObject);
            yield return new WaitForSeconds(fireRate / 2);
            yield break;
        }


        attack.projectileCount += 1;
        isFiring = true;
        // Velocity is speed along the unit vector of the facing direction.
        rb.velocity = speed * FaceDirectionUtil.GetVector(this.direction);

    }
}
