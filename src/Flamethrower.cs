/*
 * Runs a flamethrower that draws a growing cone of flame as a mesh rebuilt every physics step and
 * burns what the cone's rays hit. Execute is a coroutine that waits until the nozzle is clear,
 * keeps the flame going while input is held (up to maxDuration), and then records endTime.
 * FixedUpdate reads the direction, startTime, endTime and tooClose values that Execute sets. It
 * casts one ray per cone slice, builds the mesh, and destroys the object once the flame's tail has
 * travelled the whole cone length. EndPlayerInput ends the holding phase by clearing
 * continueFiring.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Flamethrower : Weapons
{
    private bool continueFiring = true;
    [SerializeField]
    private Sprite[] characterSprite;
    private SpriteRenderer spriteRenderer;
    private Attack attack;
    private Rigidbody rb;
    public float coneTipDistance = 1;
    [SerializeField]
    private Vector3[] coneTipOffset;
    private Sprite currentSprite;
    private InputToAnimator inputToAnimator;
    public FaceDirection direction;
    private float startTime;
    /// <summary>
    /// Infinity means the flame is still emitting: FixedUpdate then keeps the tail at 0, keeps
    /// growing the slices, and never destroys the object.
    /// </summary>
    private float endTime = Mathf.Infinity;
    public float coneAngle = 90;
    public float coneLength = 5;
    public int coneLineCount = 10;
    public LayerMask fireHitsLayerMask = ~0;
    public float coneRenderZOffset = -1;
    public float uvScale = 0.1f;
    public float travelSpeed = 10;
    public float burnTickSpeed = 0.5f;
    public GameObject fireObject;
    public MeshRenderer fireRenderer;
    public MeshFilter meshFilter;
    public float maxDuration = 2;

    public AudioClip swishSound;
    public AudioClip flowSound;
    public float flowSoundDelay = 0.2f;
    private float lastFlowSoundTime;
    private void Awake() {
        spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.enabled = false;
        rb = GetComponent<Rigidbody>();
        attack = GameObject.FindObjectOfType<Attack>();
        inputToAnimator = attack.gameObject.GetComponent<InputToAnimator>();
    }
    public override void Init(GameObject attacker) {
        attack = attacker.GetComponent<Attack>();
        inputToAnimator = attack.gameObject.GetComponent<InputToAnimator>();
    }
    public override bool CanFire(GameObject player)
    {
        attack = player.GetComponent<Attack>();
        return !attack.GetIsAttacking();
    }
    public override GameObject GetWeaponPrefab(FaceDirection direction)
    {
        return gameObject;
    }
    /// <summary>
    /// characterSprite needs four entries, ordered Left, Right, Up, and then the sprite for any
    /// other direction.
    /// </summary>
    public override Sprite[] GetPlayerSpriteAnimation(FaceDirection direction)
    {
        if (direction == FaceDirection.Left)
            return new Sprite[] { characterSprite[0] };
        else if (direction == FaceDirection.Right)
            return new Sprite[] { characterSprite[1] };
        else if (direction == FaceDirection.Up)
            return new Sprite[] { characterSprite[2] };
        else
            return new Sprite[] { characterSprite[3] };
    }
    /// <summary>
    /// FixedUpdate sets this when the short ray toward the facing direction hits within
    /// coneTipDistance. Execute waits on it before starting and does not extend firing while it is
    /// set.
    /// </summary>
    public bool tooClose;

    public override IEnumerator Execute(GameObject player, FaceDirection direction)
    {
        AudioSource.PlayClipAtPoint(swishSound, Camera.main.transform.position);
        this.direction = direction;

        continueFiring = true;
        // With startTime at Infinity, FixedUpdate clamps the head length to 0, so nothing is drawn
        // while waiting for a clear nozzle.
        startTime = Mathf.Infinity;
        tooClose = true;
        while (tooClose && continueFiring)
            yield return null;
        if (!continueFiring) {
            Destroy(gameObject);
            yield break;
        }
        startTime = Time.fixedTime;

        // Each frame where input is held and the nozzle is clear pushes minTime to fireRate past
        // now, while maxTime caps the total and a player knockback stops it at once. E.g. fireRate
        // 0.3, released 1.0 s in, maxDuration 2: the loop ends near 1.3 s.
        float minTime = Time.fixedTime + fireRate;
        float maxTime = Time.fixedTime + maxDuration;
        Knockback playerKnockback = player.GetComponent<Knockback>();
        while (Time.fixedTime < minTime && Time.fixedTime < maxTime && !playerKnockback.IsKnocked()) {
            if (continueFiring && !tooClose)
                minTime = Mathf.Max(minTime, Time.fixedTime + fireRate);
            if (Time.fixedTime - lastFlowSoundTime > flowSoundDelay) {
                AudioSource.PlayClipAtPoint(flowSound, Camera.main.transform.position);
                lastFlowSoundTime = Time.fixedTime;
            }
            yield return null;
        }
        endTime = Time.fixedTime;
    }
    
    public override void EndPlayerInput() {
        continueFiring = false;
    }
    /// <summary>
    /// Per-slice reach limit, one entry per cone line. A hit cuts it to the hit distance, and while
    /// emitting it regrows by travelSpeed per second, up to coneLength.
    /// </summary>
    private float[] maxLength;
    void FixedUpdate()
    {
        Vector3 coneStartOffset = coneTipOffset[FaceDirectionUtil.FaceDirectionIndex(direction)];
        Vector3 baseCheckDir = FaceDirectionUtil.GetVector(direction);
        // The cone apex sits coneTipDistance along the facing plus a per-direction offset;
        // coneTipOffset needs an entry for each face direction index.
        Vector3 coneStart = baseCheckDir * coneTipDistance + coneStartOffset;
        RaycastHit hit;
        if (Physics.Raycast(transform.position - baseCheckDir * 0.2f, baseCheckDir, out hit, coneTipDistance, fireHitsLayerMask)) {
            tooClose = true;
            Burn hitBurn = hit.transform.gameObject.GetComponent<Burn>();
            if (hitBurn != null) {
                hitBurn.FireDamage(this);
            }
            BurnChild hitBurnChild = hit.transform.gameObject.GetComponent<BurnChild>();
            if (hitBurnChild != null) {
                hitBurnChild.FireDamage(this);
            }
        } else {
            tooClose = false;
        }

        Mesh mesh = meshFilter.mesh;
        if (mesh == null) {
            mesh = new Mesh();
            meshFilter.mesh = mesh;
        }

        Vector2 uvOffset = Time.fixedTime * -baseCheckDir * travelSpeed;
        Vector3[] vertices = new Vector3[coneLineCount * 6];
        Vector2[] uvs = new Vector2[coneLineCount * 6];
        int[] triangles = new int[coneLineCount * 6];
        // The tail moves out at travelSpeed from endTime, so with coneLength 5 and travelSpeed 10
        // the object is destroyed just over 0.5 s after endTime.
        if (Time.fixedTime - endTime > coneLength / travelSpeed) {
            Destroy(gameObject);
            return;
        }
        if (maxLength == null) {
            maxLength = new float[coneLineCount];
            for (int i = 0; i < coneLineCount; i++)
                maxLength[i] = coneLength;
        }
        else if (endTime == Mathf.Infinity) {
            for (int i = 0; i < coneLineCount; i++) 
                maxLength[i] = Mathf.Min(coneLength, maxLength[i] + travelSpeed * Time.fixedDeltaTime);
        }
        // Slices fan evenly from half the cone angle before the facing angle. E.g. facing 0,
        // coneAngle 90, 10 lines: slice i spans -45+9i to -36+9i degrees.
        float startAngle = FaceDirectionUtil.GetEulerAngle(direction) - coneAngle / 2;
        for (int i = 0; i < coneLineCount; i++) {
            const float DegreeToRadian = Mathf.PI / 180;
            float startDirAngle = DegreeToRadian * (startAngle + i * coneAngle / coneLineCount);
            float endDirAngle = DegreeToRadian * (startAngle + (i + 1) * coneAngle / coneLineCount);
            // The tail is 0 while emitting. The head grows at travelSpeed since startTime but is
            // held to the slice limit plus 0.2, so the ray reaches slightly past the stored limit.
            float lastMinLength = Mathf.Clamp((Time.fixedTime - endTime) * travelSpeed, 0, coneLength);
            float maxLengthForAngle = Mathf.Clamp((Time.fixedTime - startTime) * travelSpeed, 0, maxLength[i] + 0.2f);
            RaycastHit nextHit;
            Vector3 dir = new Vector3(Mathf.Cos((startDirAngle + endDirAngle) / 2), Mathf.Sin((startDirAngle + endDirAngle) / 2), 0);
            // The ray runs along the slice centre from tail to head; a hit shortens both the drawn
            // length and the stored limit to the hit, and burns the hit object.
            if (Physics.Raycast(transform.position + coneStart + dir * lastMinLength, dir, out nextHit, maxLengthForAngle - lastMinLength, fireHitsLayerMask)) {
                maxLengthForAngle = nextHit.distance + lastMinLength;
                maxLength[i] = Mathf.Min(maxLength[i], nextHit.distance + lastMinLength);
                Burn hitBurn = nextHit.transform.gameObject.GetComponent<Burn>();
                if (hitBurn != null) {
                    hitBurn.FireDamage(this);
                }
                BurnChild hitBurnChild = nextHit.transform.gameObject.GetComponent<BurnChild>();
                if (hitBurnChild != null) {
                    hitBurnChild.FireDamage(this);
                }
            }
            maxLengthForAngle = Mathf.Min(maxLength[i], maxLengthForAngle);
            Vector3 endDir = new Vector3(Mathf.Cos(endDirAngle), Mathf.Sin(endDirAngle), 0);
            Vector3 startDir = new Vector3(Mathf.Cos(startDirAngle), Mathf.Sin(startDirAngle), 0);

            // Each slice is its own quad between tail and head with no shared vertices, split into
            // triangles (start tail, end head, start head) and (end head, start tail, end tail).
            vertices[i * 6] = coneStart + startDir * lastMinLength + Vector3.forward * coneRenderZOffset;
            vertices[i * 6 + 2] = coneStart + startDir * maxLengthForAngle + Vector3.forward * coneRenderZOffset;
            vertices[i * 6 + 1] = coneStart + endDir * maxLengthForAngle + Vector3.forward * coneRenderZOffset;
            vertices[i * 6 + 3] = coneStart + endDir * maxLengthForAngle + Vector3.forward * coneRenderZOffset;
            vertices[i * 6 + 5] = coneStart + endDir * lastMinLength + Vector3.forward * coneRenderZOffset;
            vertices[i * 6 + 4] = coneStart + startDir * lastMinLength + Vector3.forward * coneRenderZOffset;
            for (int j = i * 6; j < i * 6 + 6; j++) {
                uvs[j] = (new Vector2(vertices[j].x - coneStart.x, vertices[j].y - coneStart.y) + uvOffset) * uvScale;
            }
            triangles[i * 6] = i * 6;
            triangles[i * 6 + 1] = i * 6 + 1;
            triangles[i * 6 + 2] = i * 6 + 2;
            triangles[i * 6 + 3] = i * 6 + 3;
            triangles[i * 6 + 4] = i * 6 + 4;
            triangles[i * 6 + 5] = i * 6 + 5;
        }
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;
    }
}
