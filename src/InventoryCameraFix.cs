/*
 * Narrows this object's camera viewport to 300 pixels wide on start.
 */
using UnityEngine;

public class InventoryCameraFix : MonoBehaviour
{
	
	void Start ()
	{
		Rect p = camera.pixelRect;
		p.width = 300;
		camera.pixelRect = p;
	}
}
