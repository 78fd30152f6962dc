/*
 * Turns this object every frame toward the focus position.
 */
using UnityEngine;

public class BillboardObject : MonoBehaviour {
	public Transform focus;
	void Update () {
		transform.LookAt(focus.position);
	}
}
