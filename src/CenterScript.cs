using UnityEngine;

/// <summary>Centers the attached UI RectTransform to position(0, 0) in it's parents local space by setting its local position.</summary>
[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
public class CenterScript : MonoBehaviour
{
    void Awake()
    {
        RectTransform rt = GetComponent<RectTransform>();
        rt.transform.localPosition = new Vector3(0, 0, 0);
    }
}
