/*
 * Attaches this object to the left or right hand at that hand's origin so it follows the hand, and
 * detaches it when tracking stops.
 */
using UnityEngine;

public class TrailManager : MonoBehaviour
{

	// Hands.
	public Transform RightHand;
	public Transform LeftHand;
	
	
	
	// Set the hand.
	public void SetParent (TrailHand hand)
	{
		if (hand == TrailHand.Left)
		{
			transform.parent = LeftHand;
			transform.localPosition = Vector3.zero;
		}
		else if (hand == TrailHand.Right)
		{
			transform.parent = RightHand;
			transform.localPosition = Vector3.zero;
		}
	}
	
	
	// Stop.
	public void StopTracking ()
	{
		transform.parent = null;
	}
}
