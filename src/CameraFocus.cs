using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// On the player: the camera follows it from room to room. While the camera scrolls the player stands
/// still; then it walks a short way into the new room, and onForceEnd fires.
/// </summary>
public class CameraFocus : MonoBehaviour
{
    public UnityEvent onForceEnd = new UnityEvent();
    public float walkDuration = 0.3f;

    private ArrowKeyMovement movement;
    private CameraController cameraController;

    // Start is called before the first frame update
    void Start()
    {
        movement = GetComponent<ArrowKeyMovement>();
        cameraController = Camera.main.GetComponent<CameraController>();
        cameraController.OnTransitionStart.AddListener(OnTransitionStart);
        cameraController.OnTransitionFinish.AddListener(OnTransitionFinish);
    }

    private void OnTransitionStart()
    {
        movement.forceInput = true;
        movement.forcedInput = Vector2.zero;
    }

    // Portal's walkAfterPortal comes here too.
    private void OnTransitionFinish()
    {
        StartCoroutine(WalkIntoRoom());
    }

    private IEnumerator WalkIntoRoom()
    {
        movement.forceInput = true;
        movement.forcedInput = FaceDirectionUtil.GetVector(cameraController.roomChangeDirection);
        yield return new WaitForSeconds(walkDuration);
        movement.forcedInput = Vector2.zero;
        movement.forceInput = false;
        onForceEnd.Invoke();
    }
}
