// Stand-in for the game engine: time, keys, log lines, sound, camera, scenes and events, as the
// scripts call them. Keys are held by the host (Engine.Hold); sounds and scene loads are logged.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => Engine.Frame * Engine.FrameTime;
        public static float fixedTime => time;
        public static float deltaTime => Engine.FrameTime;
        public static float fixedDeltaTime => Engine.FrameTime;
    }

    public enum KeyCode { Space }

    /// <summary>Keys by name: "left", "right", "up", "down", "space", "x", "z", "1", "2", "3".</summary>
    public static class Input
    {
        public static bool GetKey(string name) => Engine.keysNow.Contains(name);
        public static bool GetKeyDown(string name) => GetKey(name) && !Engine.keysBefore.Contains(name);
        public static bool GetKeyUp(string name) => !GetKey(name) && Engine.keysBefore.Contains(name);
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(key.ToString().ToLowerInvariant());

        /// <summary>-1, 0 or 1 from the arrow keys.</summary>
        public static float GetAxisRaw(string axis) => axis switch
        {
            "Horizontal" => (GetKey("right") ? 1 : 0) - (GetKey("left") ? 1 : 0),
            "Vertical" => (GetKey("up") ? 1 : 0) - (GetKey("down") ? 1 : 0),
            _ => throw new ArgumentException("Input axis " + axis + " is not set up"),
        };

        public static float GetAxis(string axis) => GetAxisRaw(axis);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString());
        public static void LogWarning(object message) => Engine.Log("Warning: " + message);
    }

    /// <summary>A blank placeholder with a name.</summary>
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>Logs the clip's name.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            if (clip != null) Engine.Log("Sound: " + clip.name);
        }
    }

    public class AudioListener : Behaviour { }

    public class Camera : Behaviour
    {
        /// <summary>The active object tagged "MainCamera".</summary>
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Happens at the end of the frame; the host registers the scenes (Engine.RegisterScene).</summary>
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene };
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}
