// Stand-in for the Unity engine's device and application services (Input, KeyCode, Screen, Time,
// Random, Application, Debug): state that the host program sets, in place of a phone or a desktop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None, Escape, C, LeftShift, RightShift, UpArrow, DownArrow, LeftArrow, RightArrow }

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static bool mouseHeld, mouseDown, mouseUp;

		public static Vector3 mousePosition { get; private set; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

		/// <summary>For the host: holds or releases keys; a newly held key is down for one frame.</summary>
		public static void SetKey(KeyCode key, bool isHeld)
		{
			if (isHeld && held.Add(key)) down.Add(key);
			if (!isHeld) held.Remove(key);
		}

		/// <summary>For the host: holds the left button at a screen point, or releases it.</summary>
		public static void SetMouse(bool isHeld, Vector3 position)
		{
			mouseDown = isHeld && !mouseHeld;
			mouseUp = !isHeld && mouseHeld;
			mouseHeld = isHeld;
			mousePosition = position;
		}

		internal static void EndFrame()
		{
			down.Clear();
			mouseDown = mouseUp = false;
		}
	}

	public static class Screen
	{
		public static int width = 800, height = 600;
	}

	public static class Time
	{
		public static float deltaTime { get { return 1f / 60; } }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static float value { get { return (float)random.NextDouble(); } }
	}

	public static class Application
	{
		public static string persistentDataPath = ".";
		public static string dataPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Data");

		/// <summary>Set by Quit; the host stops when it sees it.</summary>
		public static bool quitRequested;

		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		public static void Quit() { quitRequested = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}
}
