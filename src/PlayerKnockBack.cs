/*
 * Pushes the player away from hits and makes the sprite blink. KnockbackAndDealDamage takes a
 * direction and aims 4.5 units that way. The enemy collision callbacks deal 1 damage and aim 2
 * units away from the contact point. Either path hands its target to the KnockbackPlayer
 * coroutine, which lerps the position over half a second. KnockbackAndDealDamage and
 * OnCollisionStay also start KnockbackFlash, which toggles sprite visibility for 1.2 seconds. The
 * isKnocked and isFlashing flags keep either coroutine from running twice at once, a wall or
 * obstacle contact sets preventKnockback to end the lerp early, and OnDisable resets all three
 * flags.
 */
using System.Collections;
using UnityEngine;

public class PlayerKnockBack : MonoBehaviour
{
    private float KnockbackDuration = 0.5f;
    private float timeElapsedForKnockback = 0;

    private float FlashingDuration = 1.2f;
    private float timeElapsedForFlashing = 0;
    /// <summary>
    /// Frames counted before the visibility flips; with the default 5, the sprite changes state on
    /// every sixth frame of a flash.
    /// </summary>
    [SerializeField] private int flashFrames = 5;
    /// <summary>
    /// Which visibility the next flip applies: true hides the sprite, false shows it; like count,
    /// it carries over from one flash to the next.
    /// </summary>
    private bool isFlash = false;
    private int count = 0;

    private HasHealth health;
    private SpriteRenderer playerSprite;

    /// <summary>
    /// Read by KnockbackPlayer to stop the current lerp and cleared when the lerp ends; if set
    /// while no lerp runs, the next lerp ends on its first check.
    /// </summary>
    private bool preventKnockback = false;
    private bool isKnocked = false;
    private bool isFlashing = false;

    // Start is called before the first frame update
    void Start()
    {
        health = GetComponent<HasHealth>();
        playerSprite = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Any direction other than Right, Left or Up falls to the last branch and moves down; e.g. a
    /// Right hit at (1, 2) targets (5.5, 2). The lerp and the flash start only if each is not
    /// already running, so repeated hits while knocked do not restart them.
    /// </summary>
    public void KnockbackAndDealDamage(FaceDirection direction)
    {
        Debug.Log("Knockback");
        Vector3 destination;
        if (direction == FaceDirection.Right)
        {
            destination = transform.position + new Vector3(4.5f, 0);
        }
        else if (direction == FaceDirection.Left)
        {
            destination = transform.position - new Vector3(4.5f, 0);
        }
        else if (direction == FaceDirection.Up)
        {
            destination = transform.position + new Vector3(0, 4.5f);
        }
        else
        {
            destination = transform.position - new Vector3(0, 4.5f);
        }
        if (!isKnocked) StartCoroutine(KnockbackPlayer(destination));
        if (!isFlashing) StartCoroutine(KnockbackFlash());


    }
    void OnCollisionEnter(Collision collision)
    {
        // Walls and obstacles only stop a running knockback; they deal no damage.
        if (collision.gameObject.CompareTag("Wall") || collision.gameObject.CompareTag("Obstacle"))
        {
            preventKnockback = true;
        }
        else if (collision.gameObject.CompareTag("Enemy"))
        {
            health.DealDamage(1);
            Vector3 destination;
            // The vector from the contact point to the player picks the push: x at or above 0.45
            // pushes right, at or below -0.45 pushes left, else y at or above 0.45 pushes up, and
            // anything else pushes down. It is not normalized, so the threshold is in world units;
            // e.g. contact at (0.3, 0) with the player at (1, 0) gives x = 0.7 and a 2-unit push
            // right.
            Vector2 normal = transform.position - collision.contacts[0].point;
            if (normal.x >= 0.45)
            {
                destination = transform.position + new Vector3(2f, 0);
            }
            else if (normal.x <= -0.45)
            {
                destination = transform.position - new Vector3(2f, 0);
            }
            else if (normal.y >= 0.45)
            {
                destination = transform.position + new Vector3(0, 2f);
            }
            else
            {
                destination = transform.position - new Vector3(0, 2f);
            }

            // isActiveAndEnabled guards StartCoroutine, which cannot start a coroutine on an
            // inactive object; isKnocked keeps a second lerp from starting, as in OnCollisionStay.
            if (isActiveAndEnabled && !isKnocked) StartCoroutine(KnockbackPlayer(destination));
        }
    }

    /// <summary>
    /// Repeats the enemy branch of OnCollisionEnter on each physics step the contact lasts, so 1
    /// damage is dealt per step while touching, and here the flash is started too.
    /// </summary>
    void OnCollisionStay(Collision collision)
    {
        if (collision.gameObject.CompareTag("Wall") || collision.gameObject.CompareTag("Obstacle"))
        {
            preventKnockback = true;
        }
        else if (collision.gameObject.CompareTag("Enemy"))
        {
            health.DealDamage(1);
            Vector3 destination;
            Vector2 normal = transform.position - collision.contacts[0].point;
            if (normal.x >= 0.45)
            {
                destination = transform.position + new Vector3(2f, 0);
            }
            else if (normal.x <= -0.45)
            {
                destination = transform.position - new Vector3(2f, 0);
            }
            else if (normal.y >= 0.45)
            {
                destination = transform.position + new Vector3(0, 2f);
            }
            else
            {
                destination = transform.position - new Vector3(0, 2f);
            }
            if (!isKnocked) StartCoroutine(KnockbackPlayer(destination));
            if (!isFlashing) StartCoroutine(KnockbackFlash());

        }
    }
    /// <summary>
    /// Lerps from the position at start toward destination by elapsed frame time over
    /// KnockbackDuration. The loop ends once elapsed time passes the duration or preventKnockback
    /// is set, so the last step may stop short: e.g. with 0.04 s frames, the last placement is at t
    /// = 0.48, or 96 percent of the way.
    /// </summary>
    private IEnumerator KnockbackPlayer(Vector3 destination)
    {
        isKnocked = true;
        timeElapsedForKnockback = 0f;
        Vector3 startPos = transform.position;
        while (timeElapsedForKnockback <= KnockbackDuration && !preventKnockback)
        {
            transform.position = Vector3.Lerp(startPos, destination, (timeElapsedForKnockback / KnockbackDuration));
            timeElapsedForKnockback += Time.deltaTime;
            yield return null;
        }
        // Clearing both flags lets the next hit start a fresh knockback.
        preventKnockback = false;
        isKnocked = false;
    }
    /// <summary>
    /// Counts frames while the elapsed time stays within FlashingDuration and flips visibility each
    /// time count passes flashFrames; the sprite is forced visible afterward so a flash never ends
    /// hidden.
    /// </summary>
    private IEnumerator KnockbackFlash()
    {
        isFlashing = true;
        timeElapsedForFlashing = 0f;
        while (timeElapsedForFlashing <= FlashingDuration)
        {
            count++;

            if (count > flashFrames && isFlash)
            {
                count = 0;
                isFlash = !isFlash;
                playerSprite.enabled = false;
            }
            else if (count > flashFrames && !isFlash)
            {
                count = 0;
                isFlash = !isFlash;
                playerSprite.enabled = true;
            }
            timeElapsedForFlashing += Time.deltaTime;
            yield return null;
        }
        playerSprite.enabled = true;
        isFlashing = false;
    }

    private void OnDisable()
    {
        // Hiding the player stops the coroutines above, so their flags are cleared here and the
        // sprite is left visible.
        isKnocked = false;
        isFlashing = false;
        preventKnockback = false;
        if (playerSprite != null) playerSprite.enabled = true;
    }

    /// <summary>
    /// Lets other components check whether a knockback lerp is running.
    /// </summary>
    public bool IsKnocked()
    {
        return isKnocked;
    }

}
