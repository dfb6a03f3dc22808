// Stand-in for the engine's input and screen (host program, not rebuilt): the host sets the mouse
// position; the screen has the reference resolution.
namespace UnityEngine
{
    public static class Input
    {
        /// <summary>In pixels, origin bottom left.</summary>
        public static Vector3 mousePosition { get; private set; }

        /// <summary>Host side: where the mouse now is.</summary>
        public static void SetMousePosition(Vector3 position) => mousePosition = position;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
    }
}
