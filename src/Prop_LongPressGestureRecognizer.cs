using UnityEngine;

/**
 * \brief Long Press Gesture Recognizer - Recognizes a gesture based on its conditions.
 */
[AddComponentMenu("Propulsion/Gesture Recognizer/Long Press")]
public class Prop_LongPressGestureRecognizer : Prop_GestureRecognizer {
	/**
	 * \brief Standard Initializer for Long Press Gesture Recognizer
	 */
	protected override void ConfigureGestureRecognizer() {
		base.ConfigureGestureRecognizer();
		touchTrackCount = 1;
		translationTrigger = 40;
	}
	
	/**
	 * \brief Evaluates a touch event given the conditions of the gesture.
	 */
	protected override bool TouchCandidate (Prop_GestureTouch t) {
		bool candidate = base.TouchCandidate(t);
		// Adopts a touch only once it has lived past timeTrigger, 0.5 s by default.
		return candidate && t.lifeSpan > timeTrigger;
	}
	
	/**
	 * \brief Overriden to determine what to do when the gesture state begins
	 */
	protected override void TouchUpdate(int index) {
		Prop_GestureTouch change = m_gestureTouches[index];
		
		if(change.consumed) {
			if(m_state == Prop_GestureRecognizerState.Began || m_state == Prop_GestureRecognizerState.Changed) {
				m_state = Prop_GestureRecognizerState.Cancelled;
			}
			isTracking[index] = false;
		} else if(Vector2.Distance(change.position, change.startPosition) > translationTrigger) {
			m_state = Prop_GestureRecognizerState.Failed;
			isTracking[index] = false;
		} else if(change.phase == TouchPhase.Ended) {
			// A release before the gesture began leaves the state unchanged and only frees the
			// slot.
			if(m_state == Prop_GestureRecognizerState.Began || m_state == Prop_GestureRecognizerState.Changed) {
				m_state = Prop_GestureRecognizerState.Ended;
			}
			isTracking[index] = false;
		}
	}
}
