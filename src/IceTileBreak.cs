/*
 * Swaps the tile's sprite on each of the first two BreakIce calls, then on the third plays an
 * optional sound at the main camera, raises onBroken and destroys the tile.
 */
using UnityEngine;
using UnityEngine.Events;

public class IceTileBreak : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    [SerializeField]
    private Sprite[] icebreakSprites;

    /// <summary>
    /// Hits taken so far; values 0 and 1 select sprite index 0 and 1, so icebreakSprites needs at
    /// least two entries.
    /// </summary>
    private int breakCount;

    public UnityEvent onBroken = new UnityEvent();
    public AudioClip breakSound;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void BreakIce()
    {
        Debug.Log("Ice breaking");
        if (breakCount == 0)
        {
            spriteRenderer.sprite = icebreakSprites[0];
            breakCount++;
        }
        else if (breakCount == 1)
        {
            spriteRenderer.sprite = icebreakSprites[1];
            breakCount++;
        }
        else
        {
            if (breakSound!=null)
            {
                AudioSource.PlayClipAtPoint(breakSound, Camera.main.transform.position);
            }
            onBroken.Invoke();
            Destroy(gameObject);
        }
    }
}
