// Stand-in for UnityEngine's Input and KeyCode: the state of this frame, taken by EngineHost from what the host queued.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32
    }

    public static class Input
    {
        internal sealed class State
        {
            public Vector3 position;
            public bool down, held, up;
            public readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        }

        internal static State current = new State();

        public static Vector3 mousePosition
        {
            get { return current.position; }
        }

        /// <summary>
        /// Only the left button (0) is tracked, so buttons 1 and 2 always give false here, while
        /// Unity reports them.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && current.down;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && current.held;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && current.up;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return current.keys.Contains(key);
        }
    }
}
