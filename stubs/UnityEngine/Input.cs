// Stand-in for the Unity engine: Input (keys, mouse, touches) fed by the host or tests, KeyCode, Touch, TouchPhase.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Input as the game reads it. The host or a test queues keys, taps and touches; each queued frame becomes
    /// current at the start of the next PlayerLoop step. One finger; touches drive mouse button 0 as on a device.</summary>
    public static class Input
    {
        class Frame { public HashSet<KeyCode> keys = new HashSet<KeyCode>(); public Vector3 pos; public TouchPhase? phase; }
        static readonly List<Frame> queue = new List<Frame>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static Touch[] current = new Touch[0];
        static bool down, up, held;
        static Vector3 mouse;

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition => mouse;
        public static int touchCount => current.Length;
        public static Touch[] touches => (Touch[])current.Clone();
        public static Touch GetTouch(int index) => current[index];
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetMouseButton(int button) => button == 0 && held;

        /// <summary>GetKeyDown(key) is true during exactly the next frame.</summary>
        public static void PressKey(KeyCode key) => At(0).keys.Add(key);

        /// <summary>Next free frame: mouse down + Began touch at pos; the frame after: mouse up + Ended touch.</summary>
        public static void Tap(Vector3 pos) { int i = FreeFrame(); Set(At(i), pos, TouchPhase.Began); Set(At(i + 1), pos, TouchPhase.Ended); }

        /// <summary>Queues one touch state for the next frame that has none. A finger left down reads Stationary until Ended/Canceled.</summary>
        public static void SetTouch(Vector3 pos, TouchPhase phase) => Set(At(FreeFrame()), pos, phase);

        /// <summary>Lifts the finger at once and drops queued touches.</summary>
        public static void ClearTouches() { foreach (var f in queue) f.phase = null; held = down = up = false; current = new Touch[0]; }

        internal static void Reset() { queue.Clear(); ClearTouches(); keys.Clear(); mouse = default; }

        internal static void BeginFrame()
        {
            EndFrame();
            Frame f = null;
            if (queue.Count > 0) { f = queue[0]; queue.RemoveAt(0); keys.UnionWith(f.keys); }
            TouchPhase p;
            if (f?.phase != null) p = f.phase.Value; else if (held) p = TouchPhase.Stationary; else return;
            Vector3 pos = f?.phase != null ? f.pos : mouse;
            down = p == TouchPhase.Began; up = p >= TouchPhase.Ended;
            current = new[] { new Touch { phase = p, position = pos, deltaPosition = held && !down ? (Vector2)(pos - mouse) : Vector2.zero } };
            held = !up; mouse = pos;
        }

        internal static void EndFrame() { keys.Clear(); down = up = false; current = new Touch[0]; }

        static Frame At(int i) { while (queue.Count <= i) queue.Add(new Frame()); return queue[i]; }
        static int FreeFrame() { int i = queue.FindIndex(f => f.phase == null); return i < 0 ? queue.Count : i; }
        static void Set(Frame f, Vector3 pos, TouchPhase phase) { f.pos = pos; f.phase = phase; }
    }
}
