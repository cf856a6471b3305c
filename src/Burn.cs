using UnityEngine;

/// <summary>
/// Takes the flamethrower's fire: damages its HasHealth and breaks its IceTileBreak, at most once per
/// burnTickSpeed seconds.
/// </summary>
public class Burn : MonoBehaviour
{
    private float lastBurnTime = float.MinValue;

    // Flamethrower calls this on every physics step that a ray touches the object.
    public void FireDamage(Flamethrower flamethrower)
    {
        if (Time.fixedTime - lastBurnTime < flamethrower.burnTickSpeed)
            return;
        lastBurnTime = Time.fixedTime;
        Burnt(flamethrower);
    }

    protected virtual void Burnt(Flamethrower flamethrower)
    {
        HasHealth health = GetComponent<HasHealth>();
        if (health != null)
            health.DealDamage(flamethrower.damage);
        IceTileBreak iceTile = GetComponent<IceTileBreak>();
        if (iceTile != null)
            iceTile.BreakIce();
    }
}
