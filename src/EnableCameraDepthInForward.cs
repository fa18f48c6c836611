/*
 * At start, sets the required Camera to render a depth texture, but only when it had no depth
 * texture mode, so any mode already set is left unchanged.
 */
using UnityEngine;

[RequireComponent (typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Set();
	}
	
	void Set(){
		if(camera.depthTextureMode == DepthTextureMode.None){
			camera.depthTextureMode = DepthTextureMode.Depth;
		}
	}
}
