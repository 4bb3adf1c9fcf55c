/*
 * Scrolls this object's texture sideways every frame, and a larger parallax value makes it scroll
 * more slowly.
 */
using UnityEngine;

public class ParallaxScript : MonoBehaviour
{
	public float parallax = 2f;
	void Update ()
	{
		MeshRenderer mr = GetComponent <MeshRenderer> ();
		Material mat = mr.material;
		Vector2 offset = mat.mainTextureOffset;
		// With parallax 2, the offset grows by 1/160 each second.
		offset.x += Time.deltaTime / 80 / parallax;
		mat.mainTextureOffset = offset;
	}
}
