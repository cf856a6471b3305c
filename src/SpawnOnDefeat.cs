/*
 * Counts defeats down from requiredDefeats. The first time the count reaches zero or below, it
 * deactivates the object if despawn is set, or else activates it, unless eventOnly is set, and
 * fires onDefeat; later calls only keep decrementing.
 */
using UnityEngine;
using UnityEngine.Events;

public class SpawnOnDefeat : MonoBehaviour
{
    public int requiredDefeats;
    public bool despawn;
    public bool eventOnly;
    private bool complete = false;
    public UnityEvent onDefeat;

    public void AddDefeat()
    {
        requiredDefeats -= 1;
        if (requiredDefeats <= 0 && !complete)
        {
            complete = true;
            if (!eventOnly)
                gameObject.SetActive(!despawn);
            onDefeat.Invoke();
        }
    }
}
