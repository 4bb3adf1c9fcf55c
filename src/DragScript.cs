/*
 * Moves this object with a one-finger touch drag. The finger's per-frame pixel delta is scaled by
 * speed and Time.deltaTime.
 */
using UnityEngine;

public class DragScript : MonoBehaviour { 
 
    private Vector3 movement;
    public Vector2 speed = new Vector2(0.005f, 0.005f);
 
    void Update() {
        //Single Finger - drag
        if (Input.touchCount == 1) {
            Touch touch0 = Input.GetTouch(0); //the finger
            //Transform the finger movement to world space (set z to 0 because our object (the plane) is on z=0
			movement = new Vector3(speed.x * touch0.deltaPosition.x, speed.y * touch0.deltaPosition.y, 0);
 
            //multiple with Time.deltaTime to make it constant over different framerates
            movement *= Time.deltaTime;
 
            // For example, a 100 px delta times 0.005 gives 0.5, and at a deltaTime of 0.016 that
            // becomes a 0.008-unit move.
            transform.Translate(movement);
        }
    }
}
