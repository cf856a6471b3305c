/*
 * Fires per-room events as the camera moves between rooms. When a camera transition finishes it
 * calls the previous room's exit event, then waits until the player's forced movement ends before
 * calling the current room's enter events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Level : MonoBehaviour
{
    public Dictionary<Vector2Int, RoomEvents> rooms = new Dictionary<Vector2Int, RoomEvents>();

    private CameraController camera;
    private CameraFocus player;

    public void Start()
    {
        player = FindObjectOfType<CameraFocus>();
        camera = Camera.main.GetComponent<CameraController>();
        camera.OnTransitionStart.AddListener(OnCameraTransitionStart);
        camera.OnTransitionFinish.AddListener(OnCameraTransitionFinish);
    }

    private void OnCameraTransitionStart()
    {
        
    }

    private void OnCameraTransitionFinish()
    {
        if(rooms.TryGetValue(camera.prevRoom, out RoomEvents prevRoom))
        {
            prevRoom.onPlayerExit.Invoke();
        }
        
        if(rooms.TryGetValue(camera.currentRoom, out RoomEvents currentRoom))
        {
            // A small object carries the room and player for a listener that removes itself after
            // one call.
            TempCameraTransitionObj temp = new();
            temp.room = currentRoom;
            temp.focus = player;
            player.onForceEnd.AddListener(temp.OnPlayerForcedInputEnd);
        }
    }

    private class TempCameraTransitionObj
    {
        public RoomEvents room;
        public CameraFocus focus;

        public void OnPlayerForcedInputEnd()
        {
            // playerEntered makes onPlayerEnterFirstTime fire once per room, while onPlayerEnter
            // fires on every entry.
            if(!room.playerEntered)
            {
                room.playerEntered = true;
                room.onPlayerEnterFirstTime.Invoke();
            }
            room.onPlayerEnter.Invoke();
            focus.onForceEnd.RemoveListener(OnPlayerForcedInputEnd);
        }
    }
}
