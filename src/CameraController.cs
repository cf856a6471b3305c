using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Keeps the camera on the room of the CameraFocus. A room is gridWidth by gridHeight world units, as
/// in GridData; walking into another room scrolls the camera there.
/// </summary>
public class CameraController : MonoBehaviour
{
    public Vector2Int currentRoom;
    public Vector2Int prevRoom;
    public FaceDirection roomChangeDirection;
    public UnityEvent OnTransitionStart = new UnityEvent();
    public UnityEvent OnTransitionFinish = new UnityEvent();
    public float transitionDuration = 0.5f;

    private CameraFocus focus;
    private bool transitioning = false;

    // Start is called before the first frame update
    void Start()
    {
        focus = FindObjectOfType<CameraFocus>();
        currentRoom = GetRoom(focus.transform.position);
        prevRoom = currentRoom;
        transform.position = GetRoomCenter(currentRoom);
    }

    // Update is called once per frame
    void Update()
    {
        if (transitioning)
            return;
        Vector2Int room = GetRoom(focus.transform.position);
        if (room != currentRoom)
            StartCoroutine(Transition(room));
    }

    /// <summary>
    /// The room that holds the point: (20, 5) gives (1, 0), as GridData.GetAIWalkableGridAt.
    /// </summary>
    public Vector2Int GetRoom(Vector2 position)
    {
        return new Vector2Int(Mathf.FloorToInt(position.x / GridData.gridWidth), Mathf.FloorToInt(position.y / GridData.gridHeight));
    }

    /// <summary>
    /// Jumps to the room at once; Portal and WallMasterForReal call it after they move the player.
    /// </summary>
    public void SetCurrentRoom(Vector2Int room)
    {
        prevRoom = currentRoom;
        currentRoom = room;
        transform.position = GetRoomCenter(room);
    }

    private Vector3 GetRoomCenter(Vector2Int room)
    {
        return new Vector3((room.x + 0.5f) * GridData.gridWidth, (room.y + 0.5f) * GridData.gridHeight, transform.position.z);
    }

    private IEnumerator Transition(Vector2Int room)
    {
        transitioning = true;
        Vector3 start = transform.position;
        roomChangeDirection = FaceDirectionUtil.GetNearestFaceDirection(room - currentRoom);
        SetCurrentRoom(room);
        Vector3 end = transform.position;
        OnTransitionStart.Invoke();
        for (float t = 0; t < transitionDuration; t += Time.deltaTime)
        {
            transform.position = Vector3.Lerp(start, end, t / transitionDuration);
            yield return null;
        }
        transform.position = end;
        transitioning = false;
        OnTransitionFinish.Invoke();
    }
}
