// Stand-in for the Unity engine's UnityEngine.Input and UnityEngine.KeyCode (not the real engine): a key
// released by the host (Engine.ReleaseKey) reads as released during the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        UpArrow = 273,
        DownArrow = 274
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> releasedThisFrame = new HashSet<KeyCode>();

        private static readonly HashSet<KeyCode> releasedNextFrame = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetKeyUp(KeyCode key)
        {
            return releasedThisFrame.Contains(key);
        }

        internal static void Release(KeyCode key)
        {
            releasedNextFrame.Add(key);
        }

        /// <summary>Called by Engine at the start of a frame.</summary>
        internal static void BeginFrame()
        {
            releasedThisFrame.Clear();
            releasedThisFrame.UnionWith(releasedNextFrame);
            releasedNextFrame.Clear();
        }
    }
}
