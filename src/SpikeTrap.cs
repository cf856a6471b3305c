/*
 * Runs a spike trap as a three-state machine in FixedUpdate. While idle, it switches to attack
 * when the player lies near the trap's line of travel along the direction nearest the player,
 * provided that direction has a positive travel distance. Attack drives the rigidbody at
 * attackSpeed to origin plus that distance and snaps there. Retreat returns at retreatSpeed to
 * origin and snaps back to idle. Touching the player knocks them away from the trap and deals
 * damage.
 */
using UnityEngine;

public class SpikeTrap : MonoBehaviour
{
    public int damage = 1;
    private FaceDirection travelDirection = FaceDirection.Down;
    private Rigidbody rb;

    /// <summary>
    /// Distance per direction, indexed by FaceDirectionUtil.FaceDirectionIndex; a zero or negative
    /// entry means the trap never attacks that way.
    /// </summary>
    public float[] travelDistance = new float[] { 1.0f, 1.0f, 1.0f, 1.0f };
    private Vector2 origin;
    private GameObject player;
    public float detectionTolerance = 0.9f;
    public float attackSpeed = 5f;
    public float retreatSpeed = 2f;
    private enum TravelStage
    {
        IDLE,
        ATTACK,
        RETREAT
    }; // a sort of internal type state management since there are 3 sub-states to manage

    private TravelStage state;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // origin is fixed at start; both the attack target and the retreat point are measured from
        // it.
        origin = new Vector2(transform.position.x, transform.position.y);
        player = GameObject.FindWithTag("Player");
    }

    void FixedUpdate()
    {
        Vector2 pos = new Vector2(transform.position.x, transform.position.y);
        if (state == TravelStage.IDLE)
        {
            // Velocity is cleared on every idle step so the trap stays in place.
            rb.velocity = Vector2.zero;
            // projection time!
            Vector2 playerDisplacement = new Vector2(player.transform.position.x, player.transform.position.y) - pos;


            // Only the direction nearest the player's offset is tested, so a player off to a
            // diagonal is checked against that one axis.
            FaceDirection d = FaceDirectionUtil.GetNearestFaceDirection(playerDisplacement);
            if (travelDistance[FaceDirectionUtil.FaceDirectionIndex(d)] > 0)
            {
                Vector2 closestTravel = FaceDirectionUtil.GetVector(d);
                // Taking away the part of the offset along the chosen axis leaves the player's
                // sideways distance from the trap's line, which must be within detectionTolerance
                // to attack.
                Vector2 proj = GoriyaAim.Proj(playerDisplacement, closestTravel) * closestTravel;
                if ((playerDisplacement - proj).magnitude <= detectionTolerance)
                {
                    state = TravelStage.ATTACK;
                    travelDirection = d;
                }
            }
        }
        else if (state == TravelStage.ATTACK)
        {
            // move until at end
            float dist = travelDistance[FaceDirectionUtil.FaceDirectionIndex(travelDirection)];
            Vector2 dest = origin + FaceDirectionUtil.GetVector(travelDirection) * dist;
            Vector2 displacement = dest - pos;

            // Snaps once the remaining distance fits in one step at attackSpeed, with 0.0001
            // slack; at the default 5 and a 0.02 step, that is within 0.1 units.
            if (displacement.magnitude - 0.0001f < attackSpeed * Time.fixedDeltaTime)
            {
                rb.velocity = Vector2.zero;
                transform.position = new Vector3(dest.x, dest.y, transform.position.z);
                state = TravelStage.RETREAT;
            }

            else
            {
                rb.velocity = displacement.normalized * attackSpeed;
            }
        }
        else if (state == TravelStage.RETREAT)
        {
            Vector2 displacement = origin - pos;
            // Same snapping rule at retreatSpeed; at the default 2 and a 0.02 step, within 0.04
            // units.
            if (displacement.magnitude - 0.0001f < retreatSpeed * Time.fixedDeltaTime)
            {
                rb.velocity = Vector2.zero;
                transform.position = new Vector3(origin.x, origin.y, transform.position.z);
                state = TravelStage.IDLE;
            }
            else
            {
                rb.velocity = displacement.normalized * retreatSpeed;
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Direction from trap to player, so the knockback pushes the player away from the
            // trap.
            FaceDirection dir = FaceDirectionUtil.GetNearestFaceDirection(new Vector2(other.transform.position.x, other.transform.position.y) - new Vector2(transform.position.x, transform.position.y));
            if(other.gameObject.GetComponent<PlayerKnockBack>() != null)
            {
                other.gameObject.GetComponent<PlayerKnockBack>().KnockbackAndDealDamage(dir);
            }

            // Damage applies whether or not the player has a PlayerKnockBack.
            other.gameObject.GetComponent<HasHealth>().DealDamage(damage);
        }
    }
}
