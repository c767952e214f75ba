using UnityEngine;

/// <summary>
/// Fits the camera viewport to a fixed aspect, adding bars top and bottom or at the sides; offset
/// trims the rect further.
/// </summary>
public class CameraLetterbox : MonoBehaviour {
	public Vector2 aspect;
	public Rect  offset;
	public bool RunAtOnce;

	void Start () {
		SetCamera();
		
		// With RunAtOnce the viewport is set once and the component removes itself, so Update
		// never runs again.
		if(RunAtOnce){
			Destroy(this);
		}
	}

	void Update () {
		SetCamera();
	}

	private void SetCamera(){
		// set the desired aspect ratio
		float targetaspect = aspect.x / aspect.y;
		
		// determine the game window's current aspect ratio
		float windowaspect = (float)Screen.width / (float)Screen.height;

		// current viewport height should be scaled by this amount
		float scaleheight = windowaspect / targetaspect;
		
		// if scaled height is less than current height, add letterbox
		if (scaleheight < 1.0f)
		{  
			// Example: target 9:16 (0.5625) on a 0.5 window gives scaleheight about 0.889, leaving
			// bars of about 0.056 of the height at top and bottom.
			Rect rect = GetComponent<Camera>().rect;
			rect.width = 1.0f - offset.width;
			rect.height = scaleheight - offset.height;
			rect.x = 0 + offset.x;
			rect.y = (1.0f - scaleheight) / 2.0f + offset.y;
			GetComponent<Camera>().rect = rect;
		}
		else // add pillarbox
		{
			float scalewidth = 1.0f / scaleheight;
			
			Rect rect = GetComponent<Camera>().rect;
			rect.width = scalewidth - offset.width;
			rect.height = 1.0f - offset.height;
			rect.x = (1.0f - scalewidth) / 2.0f + offset.x;
			rect.y = 0 + offset.y;
			
			GetComponent<Camera>().rect = rect;
		}
	}
}
