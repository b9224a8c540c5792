// Stand-in for Unity's UnityEngine.Screen (the engine is not here; see README).
namespace UnityEngine
{
    public static class Screen
    {
        // A fixed 1920x1080 screen; settable here so a test can choose another size.
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }
}
