/*
 * Unlock spends one key from the caller's Inventory to swap the locked objects for the unlocked
 * one, play a sound at the camera and turn off the door's collider.
 */
using UnityEngine;

/// <summary>
/// Creates a locked door requiring keys to open
/// </summary>
public class LockedDoor : MonoBehaviour
{
    public GameObject[] lockedObjects;
    public GameObject unlockedObject;
    public AudioClip unlockDoorSoundClip;

    private Collider collider;

    // Start is called before the first frame update
    void Start()
    {
        // Cached here, so Unlock relies on Start having run before it is called.
        collider = GetComponent<Collider>();
    }

    public void Unlock(GameObject unlocker)
    {
        var inventory = unlocker.GetComponent<Inventory>();
        // With no Inventory or zero keys, Unlock changes nothing.
        if (inventory != null)
        {
            if (inventory.GetKeys() > 0)
            {
                inventory.AddKeys(-1);
                if (lockedObjects!=null)
                {
                    foreach (var item in lockedObjects)
                    {
                        item.SetActive(false);
                    }
                }
                unlockedObject.SetActive(true);
                AudioSource.PlayClipAtPoint(unlockDoorSoundClip, Camera.main.transform.position);
                // Disabling the collider removes the barrier.
                collider.enabled = false;
            }
        }        
    }
}
