using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*

Sprite Switcher class
This class is used to change the sprite of an object 
using an sprite[], therefore, sprite needs to be defined
outside of the class. (In the inspector.)
*/

public abstract class SpriteSwitch : MonoBehaviour
{

    [SerializeField] protected float switchTime = 0.4f; // This is how long it takes to change sprites.
    [SerializeField] protected Sprite[] sprites; // This array stores frames that need to be flipped.
    protected SpriteRenderer spriteRenderer;
    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        StartCoroutine(StartSwitchSpriteAnimation());

    }

    /// <summary>
    /// Alternates sprites[0] and sprites[1] every switchTime seconds while active, so sprites needs
    /// at least two entries. Start runs whichever override a subclass supplies.
    /// </summary>
    public virtual IEnumerator StartSwitchSpriteAnimation()
    {
        while (true)
        {
            spriteRenderer.sprite = sprites[0];
            yield return new WaitForSeconds(switchTime);
            spriteRenderer.sprite = sprites[1];
            yield return new WaitForSeconds(switchTime);
        }
    }
}
