// Part of the stand-in for the Unity engine: touch and key input, set by the player.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        private static Touch[] touches = new Touch[0];
        private static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        // Player hooks (not Unity API): kept until the end of the next frame.
        public static void SetTouches(params Touch[] t)
        {
            touches = t;
        }

        public static void SetKeyDown(KeyCode key)
        {
            keysDown.Add(key);
        }

        internal static void Clear()
        {
            touches = new Touch[0];
            keysDown.Clear();
        }
    }
}
