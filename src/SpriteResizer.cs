/*
 * On Awake, multiplies the object's vertical scale by the ratio of the horizontal to the vertical
 * auto-scale factor for a 1024 by 768 layout, leaving x and z unchanged.
 */
using UnityEngine;

public class SpriteResizer : MonoBehaviour {
	void Awake () {
		
		Vector3 fitScale = Prop_InterfaceItem.GetAutoScale(new Vector2(1024, 768), ScaleTarget.NonUniform);
		float ratio = fitScale.x / fitScale.y;
		transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y*ratio,transform.localScale.z );
	}
}
