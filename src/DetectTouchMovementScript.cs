/*
 * On each call, computes how much the distance between two touches changed and how far their
 * connecting line turned since the previous frame, working from the touches' current positions and
 * deltas. Both results are reset to zero first and stay zero unless exactly two touches are down.
 */
using UnityEngine;

public static class DetectTouchMovementScript
{
    public static float pinchDistanceDelta;
    public static float turnAngleDelta;

    public static void Calculate()
    {
        pinchDistanceDelta = 0;
        turnAngleDelta = 0;

        if (Input.touchCount != 2)
        {
            return;
        }

        Touch touch1 = Input.GetTouch(0);
        Touch touch2 = Input.GetTouch(1);
        Vector2 previous = (touch1.position - touch1.deltaPosition) - (touch2.position - touch2.deltaPosition);
        Vector2 current = touch1.position - touch2.position;

        pinchDistanceDelta = current.magnitude - previous.magnitude;
        // DeltaAngle gives the shortest signed turn in -180..180, so crossing the ±180 boundary
        // does not jump by 360.
        turnAngleDelta = Mathf.DeltaAngle(Mathf.Atan2(previous.y, previous.x) * Mathf.Rad2Deg, Mathf.Atan2(current.y, current.x) * Mathf.Rad2Deg);
    }
}
