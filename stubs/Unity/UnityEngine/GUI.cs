// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUIStyle) and renderer (GL, Material,
// Shader). GUI records the labels and buttons for the host to print and click; the renderer takes
// the calls and draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		/// <summary>The texts drawn in the last frame's OnGUI.</summary>
		public static readonly List<string> labels = new List<string>(), buttons = new List<string>();
		private static string clicked;

		/// <summary>For the host: the button with this text returns true once, at its next OnGUI.</summary>
		public static void Click(string text) { clicked = text; }

		public static void Label(Rect position, string text, GUIStyle style = null) { labels.Add(text); }

		public static bool Button(Rect position, string text, GUIStyle style = null)
		{
			buttons.Add(text);
			if (clicked != text) return false;
			clicked = null;
			return true;
		}
	}

	public class GUIStyleState { public Color textColor; }

	public class GUIStyle { public GUIStyleState normal = new GUIStyleState(); }

	public class Shader : Object { }

	public class Material : Object
	{
		public Material(Shader shader) { }
		public bool SetPass(int pass) { return true; }
	}

	public static class GL
	{
		public const int LINES = 1;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void MultMatrix(Matrix4x4 m) { }
		public static void Begin(int mode) { }
		public static void Color(Color c) { }
		public static void Vertex3(float x, float y, float z) { }
		public static void End() { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	public class ExecuteInEditMode : Attribute { }

	public class HideInInspector : Attribute { }
}
