/*
 * Zooms the attached camera with a two-finger pinch, changing either the orthographic size or the
 * field of view depending on the camera's projection; any other touch count is ignored.
 */
using UnityEngine;

public class PinchZoom : MonoBehaviour
{
	public float perspectiveZoomSpeed = 0.5f;        // The rate of change of the field of view in perspective mode.
	public float orthoZoomSpeed = 0.5f;        // The rate of change of the orthographic size in orthographic mode.
	
	void Update()
	{
		// If there are two touches on the device...
		if (Input.touchCount == 2)
		{
			// Store both touches.
			Touch touchZero = Input.GetTouch(0);
			Touch touchOne = Input.GetTouch(1);
			
			// Find the position in the previous frame of each touch.
			Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
			
			// Find the magnitude of the vector (the distance) between the touches in each frame.
			float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
			
			// Find the difference in the distances between each frame.
			float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

			Camera camera = GetComponent<Camera>();

			// ... change the orthographic size based on the change in distance between the touches.
			if(camera.orthographic)
			{
				// Spreading the fingers gives a negative difference and zooms in, while pinching
				// them together gives a positive one and zooms out. For example, a distance going
				// from 300 to 250 gives 50, so the size grows by 25 at speed 0.5.
				camera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;
				
				// Make sure the orthographic size never drops below zero.
				camera.orthographicSize = Mathf.Max(camera.orthographicSize, 0.1f);
			}
			else
			{
				camera.fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;
				
				// Keeps the field of view strictly between 0 and 180 degrees, however large the
				// pinch step is.
				camera.fieldOfView = Mathf.Clamp(camera.fieldOfView, 0.1f, 179.9f);
			}
		}
	}
}
