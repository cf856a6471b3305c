/*
 * Animates a projectile by swapping projectileSprite entries 0 and 1 every switchSpriteSpeed
 * seconds for its whole lifetime, so the array needs at least two sprites, and damages the player
 * on contact.
 */
using System.Collections;
using UnityEngine;

public class Projectile : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    [SerializeField] private Sprite[] projectileSprite;
    [SerializeField] private float switchSpriteSpeed = 0.1f;
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        StartCoroutine(ChangeSprite());
    }

    // Update is called once per frame
    void Update()
    {
    }

    IEnumerator ChangeSprite()
    {
        while (true)
        {
            spriteRenderer.sprite = projectileSprite[0];
            yield return new WaitForSeconds(switchSpriteSpeed);
            spriteRenderer.sprite = projectileSprite[1];
            yield return new WaitForSeconds(switchSpriteSpeed);
        }

    }

    /// <summary>
    /// Any collision destroys the projectile. A Player hit first deals 1 damage and calls the
    /// player's Knockback component with a fixed Left direction, whatever side was hit.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            collision.gameObject.GetComponent<HasHealth>().DealDamage(1);
            collision.gameObject.GetComponent<Knockback>().KnockbackAndDealDamage(FaceDirection.Left);
        }

        Destroy(gameObject);
    }
}
