using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class Weapons : MonoBehaviour
{
    public string name;
    public int damage;
    public float fireRate;
    public bool canChangeDirection;

    /// <summary>
    /// Defaults to no flip; overriding weapons decide per direction.
    /// </summary>
    public virtual bool GetPlayerSpriteAnimationFlipped(FaceDirection direction)
    {
        return false;
    }

    /// <summary>
    /// Receives the attacking GameObject before the weapon is used.
    /// </summary>
    public abstract void Init(GameObject attacker);

    // Gets the weapon relative to the player in the current direction
    public abstract GameObject GetWeaponPrefab(
        FaceDirection direction
    );

    // Gets the player animation, if any, for the current direction
    public abstract Sprite[] GetPlayerSpriteAnimation(
         FaceDirection direction
     );

    // Executes the weapon
    public abstract IEnumerator Execute(
        GameObject player,
        FaceDirection direction
    );

    public virtual void EndPlayerInput()
    {
        Debug.Log("End player input");
    }

    /// <summary>
    /// Lets each weapon decide per player whether firing is allowed now.
    /// </summary>
    public abstract bool CanFire(GameObject player);
}
