/*
 * Gives an object hit reactions: a push away from whatever hit it, a blinking sprite with a layer
 * swap while blinking, and stuns that freeze it. Each runs as a coroutine guarded by the isKnocked
 * and isFlashing flags, which other components read through IsKnocked and IsFlashing. Touching an
 * object with a damage tag knocks it back and hurts it through its own Knockback and HasHealth,
 * and touching a stop tag cuts a push or stun short. A HasHealth in godMode blocks new hits and
 * the layer swap.
 */
using System.Collections;
using UnityEngine;

public class Knockback : MonoBehaviour
{
    [SerializeField] private float KnockbackDuration = 0.35f;
    [SerializeField] private float FlashingDuration = 1.2f;
    [SerializeField] private float knockbackGrid = 4.5f;
    [SerializeField] private int flashFrames = 5;
    [SerializeField] private int flashingLayer = 14;
    [SerializeField] private string[] stopKnockbackOn = new string[] { "Wall", "Obstacle", "Door" };
    [SerializeField] private string[] dealDamageTo = new string[] { "Player" };
    [SerializeField] private int collisionDamage = 1;
    [SerializeField] private bool canKnockback = true;
    [SerializeField] private bool canFlash = true;
    [SerializeField] private bool canStun = true;
    [SerializeField] private SpriteRenderer enemySprite;

    private float timeElapsedForKnockback = 0;
    private float timeElapsedForFlashing = 0;
    private bool isFlash = false;
    private int count = 0;
    private bool isKnocked = false;
    private bool isFlashing = false;
    private bool isStunned = false;
    private Coroutine knockbackRoutine;
    private Coroutine flashingRoutine;
    private Rigidbody rb;
    private int normalLayer;
    private HasHealth health;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        normalLayer = this.gameObject.layer;
        health = GetComponent<HasHealth>();
    }

    private void Update()
    {
        // Swaps to flashingLayer for the blink period and back to the layer captured in Start; in
        // godMode this is skipped and the layer is left as is.
        if (health == null || !health.godMode)
        {
            if (IsFlashing())
            {
                gameObject.layer = flashingLayer;
            }
            else
            {
                gameObject.layer = normalLayer;
            }
        }
    }

    /// <summary>
    /// The offset from knocker to knocked is snapped to an axis, so the knocked object is pushed
    /// straight away, e.g. a target at offset (0.2, 1) is pushed Up.
    /// </summary>
    public static FaceDirection GetKnockbackDirection(GameObject knocker, GameObject knocked)
    {
        Vector3 knockDist = knocked.transform.position - knocker.transform.position;
        return FaceDirectionUtil.GetNearestFaceDirection(new Vector2(knockDist.x, knockDist.y));
    }

    private void OnDisable()
    {
        // A coroutine cut off by deactivation never reaches its own reset lines, so the flags are
        // cleared here to let the object start clean when re-enabled.
        isKnocked = false;
        isFlashing = false;
        isStunned = false;
        isFlash = false;
        if(knockbackRoutine != null)
        {
            StopCoroutine(knockbackRoutine);
            knockbackRoutine = null;
        }
        if(flashingRoutine != null)
        {
            StopCoroutine(flashingRoutine);
            flashingRoutine = null;
        }
    }

    public void KnockbackAndDealDamage(FaceDirection direction)
    {
        Debug.Log("Knockback");
        var health = GetComponent<HasHealth>();
        // Starts only the push and blink; health loss is applied separately by the caller, as
        // OnCollisionStay does. Ignored while already pushed, stunned or blinking.
        if (!isKnocked && !isFlashing && (health == null || !health.godMode))
        {
            if (canKnockback)
            {
                knockbackRoutine = StartCoroutine(DoKnockback(direction));
            }
            if (canFlash)
            {
                flashingRoutine = StartCoroutine(KnockbackFlash());
            }
        }
    }

    public void Stun(float duration)
    {
        if (!canStun)
            return;
        // A stun can start only when idle, or restart with the new duration if one is already
        // running; a running push or blink makes the call do nothing.
        if (!isKnocked && !isFlashing)
        {
            knockbackRoutine = StartCoroutine(DoStun(duration));
        }
        else if (isStunned)
        {
            StopCoroutine(knockbackRoutine);
            knockbackRoutine = StartCoroutine(DoStun(duration));
        }
    }

    private IEnumerator DoStun(float duration)
    {
        // Setting isKnocked too makes IsKnocked report true during a stun, which also blocks new
        // knockbacks.
        isKnocked = true;
        isStunned = true;
        rb.velocity = Vector3.zero;
        yield return new WaitForSeconds(duration);
        isKnocked = false;
        isStunned = false;
    }

    private IEnumerator DoKnockback(FaceDirection direction)
    {
        isKnocked = true;
        timeElapsedForKnockback = 0;
        while (timeElapsedForKnockback <= KnockbackDuration)
        {
            // Velocity is reset every frame to distance over time, so about knockbackGrid units
            // are covered in KnockbackDuration, e.g. 4.5 / 0.35 is about 12.9 units per second.
            rb.velocity = (FaceDirectionUtil.GetVector(direction).normalized * knockbackGrid) / KnockbackDuration;
            timeElapsedForKnockback += Time.deltaTime;
            yield return null;
        }
        isKnocked = false;
    }

    private IEnumerator KnockbackFlash()
    {
        isFlashing = true;
        timeElapsedForFlashing = 0;
        // flashing animation (on/off faster frame change)
        // unity default is 60 fps, update() called 60 times per second
        while (timeElapsedForFlashing <= FlashingDuration)
        {
            count++;
            // The sprite toggles once every flashFrames + 1 frames, every 6 frames with the
            // default 5, so the blink rate follows the frame rate rather than time.
            if (count > flashFrames && isFlash)
            {
                count = 0;
                isFlash = !isFlash;
                enemySprite.enabled = false;
            }
            else if (count > flashFrames && !isFlash)
            {
                count = 0;
                isFlash = !isFlash;
                enemySprite.enabled = true;
            }

            timeElapsedForFlashing += Time.deltaTime;
            yield return null;
        }
        // Leaves the sprite visible whichever phase the blink ended in.
        enemySprite.enabled = true;
        isFlashing = false;
    }

    private void OnCollisionStay(Collision collision)
    {
        //check for stop knockback collision
        bool doStop = false;
        foreach(string tag in stopKnockbackOn)
        {
            if (collision.gameObject.CompareTag(tag))
                doStop = true;
        }

        // Touching a wall-like tag ends a push or stun early, so its velocity is no longer
        // overwritten against the obstacle.
        if (doStop)
        {
            if(knockbackRoutine != null)
            {
                StopCoroutine(knockbackRoutine);
                knockbackRoutine = null;
            }
            isKnocked = false;
            isStunned = false;
        }

        //check for deal damage and knockback collision
        bool doDamage = false;
        foreach (string tag in dealDamageTo)
        {
            if (collision.gameObject.CompareTag(tag))
                doDamage = true;
        }        

        if(doDamage)
        {
            var otherKnockBackScript = collision.gameObject.GetComponent<Knockback>();
            var otherHealthScript = collision.gameObject.GetComponent<HasHealth>();

            //if other game object has knockback script
            if (otherKnockBackScript != null)
            {
                //if other game object is not in hit animation
                if (!otherKnockBackScript.IsFlashing())
                {
                    // A target mid-blink takes neither push nor damage, so repeated Stay calls
                    // hurt it only once per blink period.
                    otherKnockBackScript.KnockbackAndDealDamage(GetKnockbackDirection(gameObject, collision.gameObject));

                    //health damage
                    if (otherHealthScript != null)
                    {
                        otherHealthScript.DealDamage(collisionDamage);
                    }
                }
            }
            else if (otherHealthScript != null)
            {//other game object doesn't have a knockbackScript
                // Without a Knockback on the target nothing limits this, so damage repeats on
                // every physics step the contact lasts.
                otherHealthScript.DealDamage(collisionDamage);
            }
        }
    }

    public bool IsKnocked()
    {
        return isKnocked;
    }
    public bool IsFlashing()
    {
        return isFlashing;
    }

    public void SetDamage(int damage)
    {
        collisionDamage = damage;
    }
}
