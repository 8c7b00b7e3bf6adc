// Stand-in for the Unity engine (immediate-mode GUI, GUI and GUILayout): nothing is drawn, so no control is ever pressed or edited.
namespace UnityEngine
{
    public static class GUI
    {
        public static string TextField(Rect position, string text) => text;
        public static bool Button(Rect position, string text) => false;
    }

    public static class GUILayout
    {
        public static void Space(float pixels) { }
    }
}
