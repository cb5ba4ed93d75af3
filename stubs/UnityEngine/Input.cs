// A plain stand-in for the Unity engine, written for this game; not Unity's code.
// Input (state set by the host), PlayerPrefs in memory, Screen, Cursor and the perspective Camera.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Reads what the host set. Host-facing setters (not Unity API): SetAxis (GetAxis and GetAxisRaw
    /// read it), SetButton, SetKey, SetMouseButton (each held state shows from the next frame on, with
    /// its Down/Up edge true for that first frame), SetMousePosition.
    /// </summary>
    public static class Input
    {
        /// <summary>Held switches by name, with the state of this frame and of the last one.</summary>
        sealed class Switches
        {
            readonly Dictionary<string, bool> next = new Dictionary<string, bool>();
            Dictionary<string, bool> now = new Dictionary<string, bool>(), before = new Dictionary<string, bool>();

            public void Set(string name, bool held) { next[name] = held; }
            public void Begin()
            {
                before = now;
                now = new Dictionary<string, bool>(next);
            }
            public void Clear() { next.Clear(); now.Clear(); before.Clear(); }
            static bool Get(Dictionary<string, bool> d, string name) { bool v; return d.TryGetValue(name, out v) && v; }
            public bool Held(string name) => Get(now, name);
            public bool Down(string name) => Get(now, name) && !Get(before, name);
            public bool Up(string name) => !Get(now, name) && Get(before, name);
        }

        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Switches buttons = new Switches(), keys = new Switches(), mouse = new Switches();

        public static Vector3 mousePosition { get; private set; }

        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetButton(string name, bool held) => buttons.Set(name, held);
        public static void SetKey(string name, bool held) => keys.Set(name, held);
        public static void SetMouseButton(int button, bool held) => mouse.Set(button.ToString(), held);
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }

        internal static void BeginFrame()
        {
            buttons.Begin();
            keys.Begin();
            mouse.Begin();
        }

        internal static void Clear()
        {
            axes.Clear();
            buttons.Clear();
            keys.Clear();
            mouse.Clear();
            mousePosition = Vector3.zero;
        }

        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetButton(string buttonName) => buttons.Held(buttonName);
        public static bool GetButtonDown(string buttonName) => buttons.Down(buttonName);
        public static bool GetButtonUp(string buttonName) => buttons.Up(buttonName);
        public static bool GetKeyDown(string name) => keys.Down(name);
        public static bool GetMouseButton(int button) => mouse.Held(button.ToString());
        public static bool GetMouseButtonDown(int button) => mouse.Down(button.ToString());
        public static bool GetMouseButtonUp(int button) => mouse.Up(button.ToString());
    }

    /// <summary>Kept in memory for the life of the process.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void DeleteAll() => values.Clear();
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        static Texture2D texture;
        static Vector2 hotspot;

        public static void SetCursor(Texture2D cursorTexture, Vector2 hotspot, CursorMode cursorMode)
        {
            texture = cursorTexture;
            Cursor.hotspot = hotspot;
        }
    }

    /// <summary>A perspective camera looking along its transform's forward, over the whole screen.</summary>
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;

        /// <summary>The first enabled, active camera in the scene tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.cameras)
                {
                    if (Engine.Live(c) && c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        float HalfHeight => (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        static float Aspect => (float)Screen.width / Screen.height;

        /// <summary>Pixels from the bottom left; z is the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight, w = h * Aspect;
            return new Vector3((v.x / (v.z * w) + 1f) * 0.5f * Screen.width, (v.y / (v.z * h) + 1f) * 0.5f * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = HalfHeight, w = h * Aspect;
            Vector3 v = new Vector3((2f * position.x / Screen.width - 1f) * w * position.z,
                (2f * position.y / Screen.height - 1f) * h * position.z, position.z);
            return transform.position + transform.rotation * v;
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) =>
            new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);

        public Ray ScreenPointToRay(Vector3 position)
        {
            position.z = nearClipPlane;
            Vector3 start = ScreenToWorldPoint(position);
            return new Ray(start, start - transform.position);
        }
    }
}
