/*
 * Replaces the inherited two-sprite cycle with a horizontal flip of the current sprite every
 * switchTime seconds; the base class's Start launches this override.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StalfosSpriteSwitch : SpriteSwitch
{
    public override IEnumerator StartSwitchSpriteAnimation()
    {
        while (true)
        {
            spriteRenderer.flipX = true;
            yield return new WaitForSeconds(switchTime);
            spriteRenderer.flipX = false;
            yield return new WaitForSeconds(switchTime);
        }
    }
}
