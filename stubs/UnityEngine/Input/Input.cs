// Stand-in for the engine's input and screen (host program, not rebuilt): the host sets the mouse
// position and its buttons; the screen has the reference resolution.
namespace UnityEngine
{
    public static class Input
    {
        /// <summary>In pixels, origin bottom left.</summary>
        public static Vector3 mousePosition { get; private set; }

        static readonly bool[] s_Held = new bool[3];
        static readonly int[] s_DownFrame = new int[3];

        /// <summary>Host side: where the mouse now is.</summary>
        public static void SetMousePosition(Vector3 position) => mousePosition = position;

        /// <summary>Host side: presses or releases a mouse button (0 left, 1 right, 2 middle), the next frame sees it go down.</summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            if (s_Held[button] == pressed)
                return;
            s_Held[button] = pressed;
            if (pressed)
                s_DownFrame[button] = Time.frameCount + 1;
        }

        public static bool GetMouseButton(int button) => s_Held[button];
        public static bool GetMouseButtonDown(int button) => s_DownFrame[button] == Time.frameCount;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
    }
}
