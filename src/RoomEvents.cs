/*
 * On start, registers this component in its parent Level's rooms, keyed by the room grid position
 * that the main camera's CameraController computes from this object's position; GetRoomPos returns
 * a copy of that key.
 */
using UnityEngine;
using UnityEngine.Events;

public class RoomEvents : MonoBehaviour
{
    private Vector2Int room;
    public UnityEvent onPlayerEnter = new UnityEvent();
    public UnityEvent onPlayerEnterFirstTime = new UnityEvent();
    public UnityEvent onPlayerExit = new UnityEvent();
    public bool playerEntered = false;

    // Start is called before the first frame update
    void Start()
    {
        CameraController cam = Camera.main.GetComponent<CameraController>();
        room = cam.GetRoom(new Vector2(transform.position.x, transform.position.y));
        transform.parent.GetComponent<Level>().rooms.Add(room, this);
    }

    public Vector2Int GetRoomPos()
    {
        return new Vector2Int(room.x, room.y);
    }
}
