using UnityEngine;

/**
 * \brief Swipe Gesture Recognizer With Angle - Finds a single quick stroke in any direction and
 * tells its angle when the touch is lifted (the swipe's triggers, whatever its direction).
 */
[AddComponentMenu("Propulsion/Gesture Recognizer/Swipe With Angle")]
public class Prop_SwipeGestureRecognizerWithAngle : Prop_SwipeGestureRecognizer {
	/**
	 * \brief Angle of the stroke in degrees, -180 to 180, growing clockwise on screen:
	 * 0 right, 90 down, 180 left, -90 up.
	 */
	public float actualAngle;
	
	/**
	 * \brief Overriden to decide on the lift whether the stroke was a swipe
	 */
	protected override void TouchUpdate(int index) {
		Prop_GestureTouch change = m_gestureTouches[index];
		
		if(change.consumed || change.isActive) {
			base.TouchUpdate(index);
		} else {
			isTracking[index] = false;
			Vector2 stroke = change.position - change.startPosition;
			// Screen y grows upward, so it is negated for a clockwise angle.
			actualAngle = Mathf.Atan2(-stroke.y, stroke.x) * Mathf.Rad2Deg;
			m_state = QuickAndLong(change) ? Prop_GestureRecognizerState.Ended : Prop_GestureRecognizerState.Failed;
		}
	}
}
