/*
 * Locks a parent object in ice: Start disables the parent's movement, attack and box collider, and
 * each BreakIce call advances the break. The first two calls swap to crack sprites. The third
 * re-enables everything, makes the parent faster, tougher and harder-hitting, plays the break
 * sound, invokes onbreak and destroys the ice object.
 */
using UnityEngine;
using UnityEngine.Events;

public class IceBreak : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    [SerializeField]
    private Sprite[] icebreakSprites;
    private int breakCount;
    public UnityEvent onbreak = new UnityEvent();
    public AudioClip breakSound;
    public int collisionDamageAfter = 2;

    void Start()
    {
        if (GetComponentInParent<ArrowKeyMovement>() != null)
        {
            GetComponentInParent<ArrowKeyMovement>().enabled = false;
        }
        if (GetComponentInParent<Attack>() != null)
        {
            GetComponentInParent<Attack>().enabled = false;
        }
        // Unlike the optional components, the parent must exist and must have a BoxCollider.
        transform.parent.GetComponent<BoxCollider>().enabled = false;
        spriteRenderer = GetComponent<SpriteRenderer>();

    }

    void Update()
    {
    }

    public void BreakIce()
    {
        // The first two calls show the two cracks; icebreakSprites needs at least two entries.
        if (breakCount == 0)
        {
            spriteRenderer.sprite = icebreakSprites[0];
            breakCount += 1;
        }
        else if (breakCount == 1)
        {
            spriteRenderer.sprite = icebreakSprites[1];
            breakCount += 1;
        }
        else
        {
            if (GetComponentInParent<Attack>() != null)
            {
                GetComponentInParent<Attack>().enabled = true;
            }
            transform.parent.GetComponent<BoxCollider>().enabled = true;
            if (GetComponentInParent<ArrowKeyMovement>() != null)
            {
                GetComponentInParent<ArrowKeyMovement>().enabled = true;
                // Speed rises by 60 percent and health triples, e.g. 2 becomes 6, with fullHealth
                // matched through SetHealth.
                GetComponentInParent<ArrowKeyMovement>().movement_speed *= 1.6f;
            }
            if (GetComponentInParent<HasHealth>() != null)
            {
                GetComponentInParent<HasHealth>().SetHealth(GetComponentInParent<HasHealth>().GetHealth() * 3);
            }
            if (GetComponentInParent<Knockback>() != null)
            {
                // Once freed, contact damage becomes collisionDamageAfter.
                GetComponentInParent<Knockback>().SetDamage(collisionDamageAfter);
            }
            if (breakSound != null)
            {
                AudioSource.PlayClipAtPoint(breakSound, Camera.main.transform.position);
            }
            onbreak.Invoke();
            Destroy(gameObject);
        }
    }
}
