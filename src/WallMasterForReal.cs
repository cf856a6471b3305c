/*
 * Moves this object along the path waypoints and destroys it after the last one. If a
 * Player-tagged object without god mode touches it, that object takes damage, is hidden and
 * replaced by fakeLink. On destruction it is re-enabled at resetPosition and the camera switches
 * to that room.
 */
using UnityEngine;

public class WallMasterForReal : MonoBehaviour
{
    public Vector2[] path;
    public int pathIndex;
    private Rigidbody rb;

    public float speed = 1f;
    public GameObject fakeLink;
    private GameObject realLink;
    private bool grabbed;
    public Vector2 resetPosition;
    public int damage;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        // Running past the last waypoint destroys the object, which triggers OnDestroy.
        if (path.Length <= pathIndex) {
            Destroy(gameObject);
            return;
        }
        Vector2 target = path[pathIndex];
        Vector2 pos = new Vector2(transform.position.x, transform.position.y);
        Vector2 disp = target - pos;
        // Snaps when the target lies within one step. With speed 1 and fixedDeltaTime 0.02, that
        // means within about 0.0201 units.
        if (disp.magnitude - 0.0001f < speed * Time.fixedDeltaTime) {
            rb.velocity = Vector2.zero;
            transform.position = new Vector3(target.x, target.y, transform.position.z);
            pathIndex += 1;
            return;
        }
        rb.velocity = disp.normalized * speed;
    }

    void OnCollisionStay(Collision col) {
        Collider other = col.collider;
        if (other.CompareTag("Player")) {
            HasHealth hh = other.GetComponent<HasHealth>();
            if (!hh.godMode) {
                hh.DealDamage(damage);
                other.gameObject.SetActive(false);
                realLink = other.gameObject;
                fakeLink.SetActive(true);
                grabbed = true;
            }
        }
    }


    void OnDestroy() {
        // Set only by a grab, so realLink is assigned whenever this runs.
        if (grabbed) {
            realLink.SetActive(true);
            realLink.transform.position = resetPosition;
            CameraController cc = Camera.main.GetComponent<CameraController>();
            cc.SetCurrentRoom(cc.GetRoom(resetPosition));
        }
    }
}
