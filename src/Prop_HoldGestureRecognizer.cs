using UnityEngine;

/**
 * \brief Hold Gesture Recognizer - Finds single touch and performs the action if the
 * touch time is less than the given timeTrigger.
 */
[AddComponentMenu("Propulsion/Gesture Recognizer/Hold")]
public class Prop_HoldGestureRecognizer : Prop_GestureRecognizer {
	/**
	 * \brief Standard Initializer for the Hold Gesture Recognizer
	 */
	protected override void ConfigureGestureRecognizer() {
		base.ConfigureGestureRecognizer();
		// A single slot, so one adopted touch is enough to begin.
		touchTrackCount = 1;
		translationTrigger = 75;
	}
	
	/**
	 * \brief Evaluates a touch event given the conditions of the gesture.
	 */
	protected override bool TouchCandidate (Prop_GestureTouch t) {
		bool candidate = base.TouchCandidate(t);
		// Only touches younger than timeTrigger, 0.5 s by default, are adopted. A finger already
		// resting longer never starts a hold.
		return candidate && t.lifeSpan < timeTrigger;
	}
	
	/**
	 * \brief Overriden to determine what to do when the gesture state begins
	 */
	protected override void TouchUpdate(int index) {
		Prop_GestureTouch change = m_gestureTouches[index];
		
		if(change.consumed) {
			isTracking[index] = false;
			if(m_state == Prop_GestureRecognizerState.Began || m_state == Prop_GestureRecognizerState.Changed) {
				m_state = Prop_GestureRecognizerState.Cancelled;
			}
		} else if(!change.isActive) {
			isTracking[index] = false;
			// Lifting while Possible counts as Failed, not Ended.
			if(m_state == Prop_GestureRecognizerState.Began || m_state == Prop_GestureRecognizerState.Changed) {
				m_state = Prop_GestureRecognizerState.Ended;
			} else {
				m_state = Prop_GestureRecognizerState.Failed;
			}
		} else {
			if(m_state == Prop_GestureRecognizerState.Began || m_state == Prop_GestureRecognizerState.Changed) {
				// Moving more than 75 pixels from the start aborts the hold even after it has
				// begun.
				if(Vector2.Distance(change.position, change.startPosition) > translationTrigger) {
					isTracking[index] = false;
					m_state = Prop_GestureRecognizerState.Failed;
					return;
				}
			}
			// Moves to Changed on the very next event, moved or not.
			if(m_state == Prop_GestureRecognizerState.Began)
				m_state = Prop_GestureRecognizerState.Changed;
		}
	}
}
