// Stand-in for the Unity engine (UnityEngine): Input fed by the start program, with Touch, TouchPhase, KeyCode and DeviceOrientation.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }

    public enum TouchPhase { Began, Moved }

    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        static readonly Queue<System.Action> queued = new Queue<System.Action>();

        internal static Vector2 guiMouse;   // GUI coordinates, origin top-left
        internal static bool held;
        internal static bool pressed;
        internal static bool clickEnded;
        static KeyCode keyDown;
        static float scroll;

        public static DeviceOrientation deviceOrientation { get; set; }

        public static Vector3 mousePosition
        {
            get { return new Vector3(guiMouse.x, Screen.height - guiMouse.y, 0f); }
        }

        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }

        public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && pressed; }
        public static bool GetButton(string buttonName) { return buttonName == "Fire1" && held; }
        public static bool GetButtonUp(string buttonName) { return buttonName == "Fire1" && clickEnded; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && pressed; }
        public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && key == keyDown; }

        public static float GetAxis(string axisName)
        {
            return axisName == "Mouse ScrollWheel" ? scroll : 0f;
        }

        // Stand-in hooks for the start program: x, y in GUI coordinates (origin top-left);
        // one queued event is applied per frame, in BeginFrame.
        public static void QueuePress(float x, float y) { queued.Enqueue(() => { guiMouse = new Vector2(x, y); held = true; pressed = true; }); }
        public static void QueueMove(float x, float y) { queued.Enqueue(() => { guiMouse = new Vector2(x, y); }); }
        public static void QueueRelease(float x, float y) { queued.Enqueue(() => { guiMouse = new Vector2(x, y); held = false; clickEnded = true; }); }
        public static void QueueKey(KeyCode key) { queued.Enqueue(() => { keyDown = key; }); }
        public static void QueueScroll(float amount) { queued.Enqueue(() => { scroll = amount; }); }

        // Stand-in hook: called by the frame loop before any Update.
        public static void BeginFrame()
        {
            ClearFrameState();
            if (queued.Count > 0) queued.Dequeue()();
        }

        // Stand-in hook: called by the frame loop after the OnGUI passes.
        public static void EndFrame()
        {
            ClearFrameState();
        }

        // Stand-in hook: forgets queued events, the held button and the mouse position.
        public static void Reset()
        {
            queued.Clear();
            ClearFrameState();
            held = false;
            guiMouse = new Vector2(0f, 0f);
        }

        static void ClearFrameState()
        {
            pressed = false;
            clickEnded = false;
            keyDown = KeyCode.None;
            scroll = 0f;
        }
    }
}
