using UnityEngine;

public class GoriyaAim : MonoBehaviour
{
    // If the player isn't in an axis, fire every [forceFireAfter] seconds
    public float forceFireAfter = 8;
    // fire at most every [canFireAfter] seconds, and only if the player is
    // * at least [minPlayerDistance] away (to never hit yourself)
    // * at most [maxPlayerFromAxisDistance] off the nearest axis
    // * at most [maxPlayerOnAxisDistance] away along that axis
    public float canFireAfter = 4;
    public float minPlayerDistance = 1;
    public float maxPlayerFromAxisDistance = 1;
    public float maxPlayerOnAxisDistance = 4;
    private Attack attack;
    private GameObject player;
    private float lastFireTime;
    private Knockback knockback;

    // Start is called before the first frame update
    void Start()
    {
        knockback = GetComponent<Knockback>();
        attack = GetComponent<Attack>();
        player = GameObject.FindGameObjectWithTag("Player");
        lastFireTime = Time.fixedTime;
    }

    void FixedUpdate()
    {
        if (knockback.IsKnocked())
            return;
        Vector2 pos = new Vector2(transform.position.x, transform.position.y);
        Vector2 playerPos = new Vector2(player.transform.position.x, player.transform.position.y);
        Vector2 playerDisplacement = playerPos - pos;
        // Never fires while the player is more than 7 units away, even after forceFireAfter has
        // passed.
        if (playerDisplacement.magnitude > 7)
            return;
        // The forced shot uses FireWeaponA with no direction and ignores how the player lines up.
        if (Time.fixedTime - lastFireTime > forceFireAfter) {
            attack.FireWeaponA();
            lastFireTime = Time.fixedTime;
        }
        else if (Time.fixedTime - lastFireTime > canFireAfter) {
            if (playerDisplacement.magnitude >= minPlayerDistance) {
                FaceDirection dir = FaceDirectionUtil.GetNearestFaceDirection(playerDisplacement);
                Vector2 axis = FaceDirectionUtil.GetVector(dir);
                // proj is the part of the displacement along the chosen axis, and the remainder is
                // the sideways offset. Example: (3, 0.5) picks Right, so proj is (3, 0) with
                // offset 0.5, which passes the default limits.
                Vector2 proj = Proj(playerDisplacement, axis) * axis;
                if ((playerDisplacement - proj).magnitude <= maxPlayerFromAxisDistance && proj.magnitude <= maxPlayerOnAxisDistance) {
                    attack.FireWeaponA(dir);
                    lastFireTime = Time.fixedTime;
                }
            }
        }
    }
    /// <summary>
    /// Signed length of dir along an axis-aligned unit axis, using only the sign of its nonzero
    /// component. Example: dir (2, 3) and axis (0, -1) give -3.
    /// </summary>
    public static float Proj(Vector2 dir, Vector2 axis) {
        if (axis.y != 0)
            return Mathf.Sign(axis.y) * dir.y;
        return Mathf.Sign(axis.x) * dir.x;
    }
}
