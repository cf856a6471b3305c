/*
 * Spawns a prefab at intervals while a Player-tagged collider stays in this trigger, giving it
 * this object's path offsets shifted to world positions.
 */
using UnityEngine;

public class WallMasterSpawn : MonoBehaviour
{
    public Vector2[] path;
    public GameObject wallMasterPrefab;
    public float spawnInterval = 2.0f;
    // Start is called before the first frame update
    void Start()
    {
        
    }
    void Spawn()
    {
        Vector2[] globalPath = new Vector2[path.Length];
        for (int i = 0; i < path.Length; i++)
        {
            globalPath[i] = path[i] + new Vector2(transform.position.x, transform.position.y);
        }
        // path must be non-empty, since its first point is the spawn position.
        GameObject child = Instantiate(wallMasterPrefab, new Vector3(globalPath[0].x, globalPath[0].y, 0), Quaternion.identity);
        child.GetComponent<WallMasterForReal>().path = globalPath;
    }
    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Fires on the step that crosses a multiple of spawnInterval: with interval 2, step
            // 0.02 and fixedTime 2.00, the floors are 0 then 1.
            int passedInterval = Mathf.FloorToInt((Time.fixedTime - Time.fixedDeltaTime) / spawnInterval);
            int intervals = Mathf.FloorToInt(Time.fixedTime / spawnInterval);
            if (intervals - passedInterval > 0) Spawn();
        }
    }
}
