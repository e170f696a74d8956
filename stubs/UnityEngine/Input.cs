// Stand-in for Unity's Input, fed by the host: mouse, the first touch as the mouse's left button, keys (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only three keys are defined here, unlike Unity's full KeyCode list.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Menu = 319
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static Vector3 mouse, lastMouse;
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition
        {
            get { return mouse; }
        }

        public static bool GetMouseButton(int button)
        {
            return held[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return down[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return up[button];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            // Every axis name gives 0 in this stub, unlike Unity, which returns the axis value and
            // throws an ArgumentException for an axis that is not set up.
            return 0f;
        }

        public static int touchCount
        {
            // The left mouse button counts as one touch here, which Unity does not do by default.
            get { return held[0] || up[0] ? 1 : 0; }
        }

        public static Touch GetTouch(int index)
        {
            if (index >= touchCount)
                throw new System.ArgumentException("Index out of bounds.");
            TouchPhase phase = down[0] ? TouchPhase.Began : up[0] ? TouchPhase.Ended : mouse != lastMouse ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { fingerId = 0, position = new Vector2(mouse.x, mouse.y), phase = phase };
        }

        public static void SetMousePosition(Vector3 position)
        {
            mouse = position;
        }

        public static void SetMouseButton(int button, bool pressed)
        {
            if (held[button] == pressed)
                return;
            held[button] = pressed;
            (pressed ? down : up)[button] = true;
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        internal static void EndFrame()
        {
            lastMouse = mouse;
            for (int i = 0; i < 3; i++)
                down[i] = up[i] = false;
            keysDown.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            mouse = lastMouse = Vector3.zero;
            held[0] = held[1] = held[2] = false;
        }
    }
}
