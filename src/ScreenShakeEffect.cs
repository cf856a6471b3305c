/*
 * Shakes the object it sits on through a static instance that Start sets. For the given duration,
 * each frame moves it to a random point on a sphere of the given radius, then returns it to its
 * local origin. Shake relies on instance having been set by a Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenShakeEffect : MonoBehaviour
{
    public static ScreenShakeEffect instance;
    // Start is called before the first frame update
    void Start()
    {
        if (instance != null && instance != this)
        {
            // A second copy removes only this component, leaving the first one as the instance.
            Destroy(this);
        }
        else
        {
            instance = this;
        }
    }

    public static void Shake(float duration, float radius)
    {
        instance.StartCoroutine(instance.ShakeEffect(duration, radius));
    }

    public IEnumerator ShakeEffect(float duration, float radius)
    {
        for (float t = 0.0f; t < duration; t += Time.deltaTime)
        {
            transform.localPosition = Random.onUnitSphere * radius;
            yield return null;
        }
        transform.localPosition = Vector2.zero;
    }
}
