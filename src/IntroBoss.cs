/*
 * Walks an animated object along a curve built from the nodes array. StartSequence sets the
 * Animator's "Walk" flag, passes the nodes to MovementPath.SetupCurve and starts Walk, which
 * steers position and facing toward points on the curve for five seconds and then clears the flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IntroBoss : MonoBehaviour {

	Animator myAnim;
	MovementPath path;

	public Transform[] nodes;
	List<Transform> theNodes;

	float duration;

	void Awake() {
		myAnim = GetComponent<Animator>();
		path = GetComponent<MovementPath>();
		theNodes = new List<Transform>();
	}

	public void StartSequence() {
		myAnim.SetBool("Walk", true);
		duration = 5;

		foreach(Transform t in nodes) {
			theNodes.Add(t);
		}

		path.SetupCurve(theNodes);

		StartCoroutine(Walk());
	}
	

	IEnumerator Walk() {
		float time = 0;

		// duration is the walk's length in seconds, so time/duration runs the curve parameter from
		// 0 to just under 1.
		while(time < duration) {
			if(time == 0) {
				transform.position = path.GetCurvePoint(0.0f);
				transform.LookAt(path.GetCurvePoint((Time.deltaTime/duration)));
			}
			else {
				
					Vector3 next_position = path.GetCurvePoint(time/duration);
				    Vector3 look_dir = next_position - transform.position;
					Vector3 current_look_vec = transform.TransformDirection(Vector3.forward);
					float dist = Vector3.Distance(transform.position, next_position);
					float dist2 = Vector3.Distance(current_look_vec, look_dir);				
					// A Lerp factor of 1/dist moves the object one unit toward the point each
					// frame: 4 units away gives t = 0.25. Closer than one unit, Lerp clamps t to 1
					// and the object snaps onto the point.
					transform.position = Vector3.Lerp(transform.position, next_position, 1/dist);
					transform.LookAt(transform.position + Vector3.Slerp(current_look_vec, look_dir, 1/dist2));
			}
			
			time += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForEndOfFrame();
		myAnim.SetBool("Walk", false);

	}

}
