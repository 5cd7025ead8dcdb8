// A stand-in for the Unity engine, written for this project (not Unity's code).
// Keyboard input (the host holds and releases keys) and the frame clock.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        RightShift = 303,
        LeftShift = 304
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        // The frame in which each key last went down.
        private static readonly Dictionary<KeyCode, int> downFrame = new Dictionary<KeyCode, int>();

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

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
