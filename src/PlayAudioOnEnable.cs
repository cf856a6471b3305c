/*
 * Plays up to two clips when the object is enabled and up to two when it is disabled, each at the
 * main camera's position; unassigned slots are skipped.
 */
using UnityEngine;

public class PlayAudioOnEnable : MonoBehaviour
{

    public AudioClip onEnable;
    public AudioClip onEnable2;
    public AudioClip onDisable;
    public AudioClip onDisable2;
    private void OnEnable()
    {
        if(onEnable != null)
        {
            // PlayClipAtPoint makes its own temporary audio source, so the clip keeps playing even
            // once this object is disabled.
            AudioSource.PlayClipAtPoint(onEnable, Camera.main.transform.position);
        }
        if (onEnable2 != null)
        {
            AudioSource.PlayClipAtPoint(onEnable2, Camera.main.transform.position);
        }
    }

    private void OnDisable()
    {
        if (onDisable != null)
        {
            AudioSource.PlayClipAtPoint(onDisable, Camera.main.transform.position);
        }
        if (onDisable2 != null)
        {
            AudioSource.PlayClipAtPoint(onDisable2, Camera.main.transform.position);
        }
    }
}
