/*
 * Each LateUpdate, sizes this camera's viewport to the screen rectangle spanned by two transforms
 * as seen from a source camera, and scales its orthographic size to match.
 */
using UnityEngine;


[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
    public float fullSize = 1.0f;

	private Camera	mCam;

	void Start ()
	{
		mCam = camera;

		if (sourceCamera == null)
		{
			sourceCamera = Camera.main;
		}
	}

	void LateUpdate ()
	{
        if (topLeft != null && bottomRight != null)
        {
            Vector3 p0 = sourceCamera.WorldToScreenPoint(topLeft.position);
            Vector3 p1 = sourceCamera.WorldToScreenPoint(bottomRight.position);
                
            // Screen 1000x500 with p0=(100,400) and p1=(300,100) gives rect (0.1, 0.2, 0.2, 0.6);
            // the bottom edge comes from bottomRight because screen y grows upward.
            Rect rect = new Rect(p0.x / Screen.width, p1.y / Screen.height,
                (p1.x - p0.x) / Screen.width, (p0.y - p1.y) / Screen.height);

            float param = fullSize * rect.height;

            // Values are assigned only when they differ.
            if (rect != mCam.rect) mCam.rect = rect;
            if (mCam.orthographicSize != param) mCam.orthographicSize = param;
        }
	}
}
