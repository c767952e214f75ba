// Stand-in for the Unity engine (UnityEngine): the immediate-mode GUI; nothing is drawn, each call returns its value.
namespace UnityEngine
{
	public class GUIStyle
	{
		public int fontSize;
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle();
		public GUIStyle button = new GUIStyle();
	}

	public static class GUI
	{
		public static GUISkin skin { get; set; } = new GUISkin();
		public static Color color { get; set; } = Color.white;
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void Label(string text) { }
		public static float HorizontalSlider(float value, float leftValue, float rightValue) => value;
	}
}
