// Stand-in for the Unity engine (UnityEngine): Input (touches, keys, mouse, gyroscope) fed by the Engine's entry points.
using System.Collections.Generic;
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId, tapCount;
        public Vector2 position, rawPosition, deltaPosition;
        public float deltaTime;
        public TouchPhase phase;
    }
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323
    }
    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get; internal set; } = Quaternion.identity;
    }
    public static class Input
    {
        internal static readonly List<(int f, int kind, Vector2 p)> queue = new List<(int, int, Vector2)>(); // kind: 0 down, 1 move, 2 up, 3 key
        static readonly List<Touch> live = new List<Touch>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Gyroscope gyro { get; private set; } = new Gyroscope();
        public static Touch[] touches => live.ToArray();
        public static int touchCount => live.Count;
        public static Touch GetTouch(int index) => live[index];
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// Keys are cleared at every Step, so GetKey is true only in the frame the key event
        /// arrived, as GetKeyDown is; Unity keeps GetKey true while the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// The mouse is never reported here: position is always zero and buttons always false,
        /// whereas Unity by default simulates mouse button 0 from touches.
        /// </summary>
        public static Vector3 mousePosition => default;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        internal static void Reset() { queue.Clear(); live.Clear(); keys.Clear(); gyro = new Gyroscope(); }
        // one change a finger a frame: later events for the same finger wait for the next frame
        internal static void Step()
        {
            keys.Clear();
            live.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < live.Count; i++) { var t = live[i]; t.phase = TouchPhase.Stationary; t.deltaPosition = default; t.deltaTime = Time.unscaledDeltaTime; live[i] = t; }
            var seen = new HashSet<int>();
            var rest = new List<(int, int, Vector2)>();
            foreach (var e in queue)
            {
                if (e.kind == 3) { keys.Add((KeyCode)e.f); continue; }
                if (!seen.Add(e.f)) { rest.Add(e); continue; }
                int i = live.FindIndex(t => t.fingerId == e.f);
                if (e.kind == 0) { if (i < 0) live.Add(new Touch { fingerId = e.f, position = e.p, rawPosition = e.p, tapCount = 1, phase = TouchPhase.Began }); continue; }
                if (i < 0) continue;
                var u = live[i];
                if (e.kind == 1) { u.deltaPosition = e.p - u.position; u.position = e.p; u.phase = TouchPhase.Moved; }
                else u.phase = TouchPhase.Ended;
                live[i] = u;
            }
            queue.Clear();
            queue.AddRange(rest);
        }
    }
}
