// The start: starts the web service replacement, builds the named scene and runs its frames,
// reading commands from standard input in place of the touch screen, mouse and keyboard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Example
{
	public static class Program
	{
		/// <summary>
		/// Order matters here: the server must be listening before Setup points the services at its
		/// port, and the scene must exist before the first frame. An exception from Setup or Build
		/// is not caught and ends the program; otherwise Main returns 0 however the loop ends.
		/// </summary>
		public static int Main(string[] args)
		{
			var server = new BVIServer.Server();
			Scenes.Setup(server.Start(), Environment.GetEnvironmentVariable("BVI_DATA") ?? "data");
			Scenes.Build(args.Length > 0 ? args[0] : "app");
			// One frame runs before any input is read, then Settle runs more frames until any web
			// request started by that first frame has finished.
			Player.RunFrame();
			Shell.Settle();
			string line;
			// The loop ends on a quit request from the scripts, on end of standard input, or when
			// Run returns false for quit.
			while (!Application.quitRequested && (line = Console.ReadLine()) != null)
			{
				try
				{
					if (!Shell.Run(line)) break;
				}
				catch (Exception e)
				{
					// Tap calls scripts through reflection, which wraps their exceptions, so the
					// inner message is the script's own. A failing command is reported and the
					// loop goes on to the next line.
					Console.WriteLine((e.InnerException ?? e).Message);
				}
			}
			server.Stop();
			return 0;
		}
	}

	public static class Shell
	{
		/// <summary>Runs one command, then a frame and more while a web request is pending; false for quit.</summary>
		public static bool Run(string line)
		{
			List<string> words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToList();
			if (words.Count == 0) return true;
			string[] rest = words.Skip(1).ToArray();
			int frames = 1;
			KeyCode[] keys = new KeyCode[0];
			switch (words[0])
			{
				case "quit": return false;
				case "show": Show(); return true;
				// Too few words make rest[i] throw, and Main's loop reports the exception.
				case "tap": Tap(Find(rest[0]), rest[1], rest.Skip(2).ToArray()); break;
				case "type": Find(rest[0]).GetComponent<UIInput>().value = rest[1]; break;
				case "click": GUI.Click(rest[0]); break;
				case "mouse":
					bool up = rest[0] == "up";
					// mouse up releases the button wherever the pointer already is; mouse 100 200
					// presses it at x 100, y 200.
					UnityEngine.Input.SetMouse(!up, up ? UnityEngine.Input.mousePosition : new Vector3(Number(rest[0]), Number(rest[1]), 0));
					break;
				case "key":
					// key LeftControl+S 3 holds both keys through three frames and releases them
					// after that; each name must match a KeyCode member exactly.
					keys = rest[0].Split('+').Select(k => Enum.Parse<KeyCode>(k)).ToArray();
					foreach (KeyCode k in keys) UnityEngine.Input.SetKey(k, true);
					frames = rest.Length > 1 ? int.Parse(rest[1]) : 1;
					break;
				// An unknown command prints the list and runs no frame.
				default: Console.WriteLine("Commands: tap, type, key, mouse, click, show, quit"); return true;
			}
			// quit, show and the help return early, so only input commands reach here. Held keys
			// are released only after their frames have run, then Settle waits out any request
			// those frames began.
			for (int i = 0; i < frames; i++) Player.RunFrame();
			foreach (KeyCode k in keys) UnityEngine.Input.SetKey(k, false);
			Settle();
			return true;
		}

		/// <summary>Runs frames while a web request is pending.</summary>
		public static void Settle()
		{
			// Keeps looping as long as Player.Pending stays true; the short sleep gives the reply
			// time to arrive between frames.
			while (Player.Pending)
			{
				System.Threading.Thread.Sleep(1);
				Player.RunFrame();
			}
		}

		static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		static GameObject Find(string name)
		{
			// OrderBy puts active objects first and otherwise keeps the list order, so when names
			// repeat, an active object wins over an inactive one.
			return Player.Objects.OrderBy(go => !go.activeInHierarchy).FirstOrDefault(go => go.name == name)
				?? throw new ArgumentException("No object " + name);
		}

		/// <summary>Calls the method on each of the object's components, as a button's event would.</summary>
		static void Tap(GameObject go, string method, string[] args)
		{
			// Every component with a matching method is called, not just the first; found stays
			// false only when no component matched.
			bool found = false;
			foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
			{
				// Walks from the component's own class up to, but not into, MonoBehaviour.
				// DeclaredOnly checks each class's own methods once, and the break stops at the
				// most derived class with a match by name and parameter count.
				for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				{
					MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
					if (m == null) continue;
					m.Invoke(c, m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray());
					found = true;
					break;
				}
			}
			if (!found) Console.WriteLine("No " + method + " on " + go.name);
		}

		/// <summary>
		/// Turns a word into a parameter value: "1.5,2" gives Vector2(1.5, 2), and a Vector3 gets
		/// the same two numbers with z 0. A GameObject or Component is looked up by object name,
		/// the component being the first of that type or null. Any other type is read as a double
		/// and converted, so "3" suits an int or float parameter.
		/// </summary>
		static object Convert(string arg, Type type)
		{
			if (type == typeof(string)) return arg;
			if (type == typeof(bool)) return bool.Parse(arg);
			if (type == typeof(Vector2) || type == typeof(Vector3))
			{
				float[] xy = arg.Split(',').Select(Number).ToArray();
				return type == typeof(Vector2) ? (object)new Vector2(xy[0], xy[1]) : new Vector3(xy[0], xy[1], 0);
			}
			if (type == typeof(GameObject)) return Find(arg);
			if (typeof(Component).IsAssignableFrom(type)) return Find(arg).GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType);
			return System.Convert.ChangeType(double.Parse(arg, CultureInfo.InvariantCulture), type);
		}

		/// <summary>Prints each active object not under a disabled UIPanel, then the OnGUI texts.</summary>
		static void Show()
		{
			foreach (GameObject go in Player.Objects.Where(go => go.transform.parent == null)) Show(go, "");
			foreach (string label in GUI.labels) Console.WriteLine("GUI label: " + label);
			foreach (string button in GUI.buttons) Console.WriteLine("GUI button: " + button);
		}

		/// <summary>
		/// Skips a whole subtree when its object is inactive or carries a disabled UIPanel.
		/// Components whose Describe gives null are left out of the line, and each level indents
		/// two spaces more.
		/// </summary>
		static void Show(GameObject go, string indent)
		{
			UIPanel panel = go.GetComponent<UIPanel>();
			if (!go.activeSelf || (panel != null && !panel.enabled)) return;
			string[] shows = go.GetComponents<Component>().Select(c => c.Describe()).Where(d => d != null).ToArray();
			Console.WriteLine(indent + go.name + (shows.Length > 0 ? ": " + string.Join("; ", shows) : ""));
			for (int i = 0; i < go.transform.childCount; i++) Show(go.transform.GetChild(i).gameObject, indent + "  ");
		}
	}
}
