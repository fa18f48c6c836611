// Stand-in for the Unity engine's Camera: a perspective camera (60 degree field of view) at its
// transform, looking along +z over the whole Screen. It renders nothing.
using System.Linq;

namespace UnityEngine
{
	public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5;
		public float fieldOfView = 60;
		public DepthTextureMode depthTextureMode;

		public static Camera main
		{
			get { return Player.objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled); }
		}

		float Focal { get { return Screen.height / 2f / (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p);
			return new Vector3(Screen.width / 2f + l.x * Focal / l.z, Screen.height / 2f + l.y * Focal / l.z, l.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			return transform.TransformPoint(new Vector3((s.x - Screen.width / 2f) * s.z / Focal, (s.y - Screen.height / 2f) * s.z / Focal, s.z));
		}

		public override string Describe()
		{
			return string.Format("Camera rect {0}, orthographicSize {1:0.000}, depthTextureMode {2}", rect, orthographicSize, depthTextureMode);
		}
	}
}
