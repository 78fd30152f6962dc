using UnityEngine;

/**
 * \brief Swipe Gesture Recognizer - Finds a single quick stroke in one direction and ends the
 * gesture when the touch is lifted.
 */
[AddComponentMenu("Propulsion/Gesture Recognizer/Swipe")]
public class Prop_SwipeGestureRecognizer : Prop_GestureRecognizer {
	/**
	 * \brief Screen directions a swipe can take. Up is a finger moving toward the top of the screen.
	 */
	public enum SwipeDirection {
		Up,
		Down,
		Left,
		Right
	}
	
	/**
	 * \brief The direction this recognizer ends for
	 */
	public SwipeDirection direction;
	
	/**
	 * \brief Standard Initializer for the Swipe Gesture Recognizer
	 */
	protected override void ConfigureGestureRecognizer() {
		base.ConfigureGestureRecognizer();
		// A swipe is at least translationTrigger pixels long, lifted within timeTrigger (0.5 s).
		touchTrackCount = 1;
		translationTrigger = 50;
	}
	
	/**
	 * \brief Evaluates a touch event given the conditions of the gesture.
	 */
	protected override bool TouchCandidate (Prop_GestureTouch t) {
		return base.TouchCandidate(t) && t.lifeSpan <= timeTrigger;
	}
	
	/**
	 * \brief Overriden to decide on the lift whether the stroke was a swipe this way
	 */
	protected override void TouchUpdate(int index) {
		Prop_GestureTouch change = m_gestureTouches[index];
		
		if(change.consumed || change.isActive) {
			base.TouchUpdate(index);
		} else {
			isTracking[index] = false;
			m_state = IsSwipe(change) ? Prop_GestureRecognizerState.Ended : Prop_GestureRecognizerState.Failed;
		}
	}
	
	/**
	 * \brief Lifted within timeTrigger, at least translationTrigger pixels from where it started?
	 */
	protected bool QuickAndLong(Prop_GestureTouch t) {
		return t.lifeSpan <= timeTrigger && (t.position - t.startPosition).magnitude >= translationTrigger;
	}
	
	/**
	 * \brief Quick and long enough, mostly along this recognizer's direction?
	 */
	private bool IsSwipe(Prop_GestureTouch t) {
		Vector2 stroke = t.position - t.startPosition;
		if(!QuickAndLong(t))
			return false;
		// The larger axis of the stroke decides its direction.
		if(Mathf.Abs(stroke.x) >= Mathf.Abs(stroke.y))
			return direction == (stroke.x > 0 ? SwipeDirection.Right : SwipeDirection.Left);
		return direction == (stroke.y > 0 ? SwipeDirection.Up : SwipeDirection.Down);
	}
}
