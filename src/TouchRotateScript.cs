/*
 * Spins the object slowly around z, maps the pinch distance onto the base slider, and applies
 * two-finger turns as extra rotation.
 */
using UnityEngine;

public class TouchRotateScript : MonoBehaviour 
{
	float speed = 1.4f;
	
	// Update is called once per frame
	void Update() 
	{
		transform.Rotate(0, 0, -speed * Time.deltaTime);

		float delta = 0;
		Quaternion rotation = transform.rotation;

		DetectTouchMovementScript.Calculate();
			
		// Distance pinched
		if (Mathf.Abs(DetectTouchMovementScript.pinchDistanceDelta) > 0) 
		{
			// A 40-unit pinch gives 0.2, moving the slider from 0.5 to 0.3; results outside 0 to 1
			// are dropped rather than clamped.
			delta = DetectTouchMovementScript.pinchDistanceDelta / 200;
			delta = GameManager.instance.pnlBaseSlider.value - delta;

            if(delta >= 0 && delta <= 1)
			    GameManager.instance.pnlBaseSlider.value = delta;
        }

		// Turn rotation
		if(Mathf.Abs(DetectTouchMovementScript.turnAngleDelta) > 0)
		{
			Vector3 rotationDeg = Vector3.zero;
			rotationDeg.z = DetectTouchMovementScript.turnAngleDelta;
			rotation *= Quaternion.Euler(rotationDeg);
		}
		
		transform.rotation = rotation;
	}
}
