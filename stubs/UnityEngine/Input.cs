// A stand-in for the Unity engine, written for this project (not Unity's code).
// Keyboard input (the host holds and releases keys) and the frame clock.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Space = 32,
        Alpha1 = 49,
        Alpha4 = 52,
        X = 120,
        Z = 122,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        // The frame in which each key last went down.
        private static readonly Dictionary<KeyCode, int> downFrame = new Dictionary<KeyCode, int>();

        // True only during the frame the key went down.
        public static bool GetKeyDown(KeyCode key)
        {
            return downFrame.TryGetValue(key, out int frame) && frame == Engine.frame;
        }

        // "Horizontal" from the left and right arrows, "Vertical" from down and up: -1, 0 or 1.
        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal":
                    return (held.Contains(KeyCode.RightArrow) ? 1f : 0f) - (held.Contains(KeyCode.LeftArrow) ? 1f : 0f);
                case "Vertical":
                    return (held.Contains(KeyCode.UpArrow) ? 1f : 0f) - (held.Contains(KeyCode.DownArrow) ? 1f : 0f);
                default:
                    throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        // No smoothing: the same as GetAxisRaw.
        public static float GetAxis(string axisName)
        {
            return GetAxisRaw(axisName);
        }

        // A key pressed between frames counts as going down in the next frame.
        internal static void Hold(KeyCode key)
        {
            if (held.Add(key))
            {
                downFrame[key] = Engine.frame;
            }
        }

        internal static void Release(KeyCode key)
        {
            held.Remove(key);
        }

        internal static void ReleaseAll()
        {
            held.Clear();
        }

        internal static void Clear()
        {
            held.Clear();
            downFrame.Clear();
        }
    }

    // A fixed step of 1/60 s. Time.time is 0 in the first frame and grows by 1/60 each frame.
    public static class Time
    {
        public static float time
        {
            get { return (float)Engine.Now; }
        }

        public static float deltaTime
        {
            get { return Engine.FrameTime; }
        }
    }
}
