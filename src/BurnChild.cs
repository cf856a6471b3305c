using UnityEngine;

/// <summary>
/// On the ice that sits as a child on a frozen enemy: the flamethrower's fire breaks its IceBreak, at
/// most once per burnTickSpeed seconds.
/// </summary>
public class BurnChild : MonoBehaviour
{
    private float lastBurnTime = float.MinValue;

    public void FireDamage(Flamethrower flamethrower)
    {
        if (Time.fixedTime - lastBurnTime < flamethrower.burnTickSpeed)
            return;
        lastBurnTime = Time.fixedTime;
        IceBreak ice = GetComponent<IceBreak>();
        if (ice != null)
            ice.BreakIce();
    }
}
