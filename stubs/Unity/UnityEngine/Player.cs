// Stand-in for the Unity player loop: what the engine does each frame for the scripts, and the
// calls a host program needs to run a scene built in code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Player
	{
		class Routine { public MonoBehaviour owner; public IEnumerator body; public int frame; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Routine> routines = new List<Routine>();
		static int frameCount;

		/// <summary>Every object in the scene, in the order it was created.</summary>
		public static IEnumerable<GameObject> Objects { get { return objects; } }

		/// <summary>True while a coroutine waits for a web request.</summary>
		public static bool Pending { get { return routines.Any(r => r.body.Current is WWW); } }

		/// <summary>Runs one frame: Start, Update, coroutines, LateUpdate, OnPostRender, OnGUI.</summary>
		public static void RunFrame()
		{
			frameCount++;
			List<MonoBehaviour> list = behaviours.ToList();
			foreach (MonoBehaviour b in list)
			{
				if (b.started || !b.Live) continue;
				b.started = true;
				if (b.Call("Start") is IEnumerator e) StartCoroutine(b, e);
			}
			Each(list, "Update");
			foreach (Routine r in routines.ToList())
			{
				if (r.frame == frameCount || (r.body.Current is WWW www && !www.isDone)) continue;
				if (!r.owner || !Step(r)) routines.Remove(r);
			}
			Each(list, "LateUpdate");
			Each(list.Where(b => b.GetComponent<Camera>()).ToList(), "OnPostRender");
			GUI.labels.Clear();
			GUI.buttons.Clear();
			Each(list, "OnGUI");
			Input.EndFrame();
		}

		/// <summary>Destroys every object in the scene.</summary>
		public static void Clear()
		{
			foreach (GameObject go in objects.ToList()) Destroy(go);
			routines.Clear();
			Input.EndFrame();
		}

		static void Each(List<MonoBehaviour> list, string method)
		{
			foreach (MonoBehaviour b in list) if (b.started && b.Live) b.Call(method);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			var r = new Routine { owner = owner, body = body };
			if (Step(r)) routines.Add(r);
		}

		static bool Step(Routine r)
		{
			r.frame = frameCount;
			return r.body.MoveNext();
		}

		internal static void Awaken(GameObject go)
		{
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
			{
				b.awoken = true;
				b.Call("Awake");
			}
			foreach (Transform child in go.transform.children.ToList()) if (child.gameObject.activeSelf) Awaken(child.gameObject);
		}

		internal static void Destroy(GameObject go)
		{
			if (!go) return;
			foreach (Transform child in go.transform.children.ToList()) Destroy(child.gameObject);
			go.transform.parent = null;
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			objects.Remove(go);
			behaviours.RemoveAll(b => b.gameObject == (object)go);
		}
	}
}
