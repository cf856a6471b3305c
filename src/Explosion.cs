using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// A short-lived trigger that damages and knocks back each enemy it touches, once per enemy.
/// </summary>
public class Explosion : MonoBehaviour
{
    public int damage = 1;
    public float duration = 0.8f;
    private float spawnTime;
    /// <summary>
    /// Holds the instance IDs of enemies already hit, so an enemy that leaves and re-enters the
    /// trigger takes no further damage.
    /// </summary>
    private HashSet<int> damaged = new HashSet<int>();
    // Start is called before the first frame update
    void Start()
    {
        spawnTime = Time.fixedTime;
    }

    private void FixedUpdate() {
        // Fixed time is used because the check runs in FixedUpdate; the object lives duration
        // seconds after Start.
        if (Time.fixedTime - spawnTime >= duration) {
            Destroy(this.gameObject);
        }
    }

    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Enemy") && !damaged.Contains(other.GetInstanceID())) {
            // Find nearest facedirection to find the direction this object should be knocked back
            Vector3 hitDir = other.transform.position - this.transform.position;
            FaceDirection knockbackDirection = FaceDirectionUtil.GetNearestFaceDirection(new Vector2(hitDir.x, hitDir.y));
            // Get Knockback and hasHealth components, and act on them
            damaged.Add(other.GetInstanceID());
            if (other.gameObject.GetComponent<Knockback>() != null) {
                other.gameObject.GetComponent<Knockback>().KnockbackAndDealDamage(knockbackDirection);
            }
            other.gameObject.GetComponent<HasHealth>().DealDamage(damage);
        }
    }
}
