using UnityEngine;

/// <summary>
/// On the ice that sits as a child on a frozen enemy: the flamethrower's fire breaks its IceBreak, at
/// most once per burnTickSpeed seconds.
/// </summary>
public class BurnChild : Burn
{
    protected override void Burnt(Flamethrower flamethrower)
    {
        IceBreak ice = GetComponent<IceBreak>();
        if (ice != null)
            ice.BreakIce();
    }
}
