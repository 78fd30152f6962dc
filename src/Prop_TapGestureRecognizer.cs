using UnityEngine;

/**
 * \brief Tap Gesture Recognizer - Finds a single short touch that hardly moves and ends the
 * gesture when it is lifted.
 */
[AddComponentMenu("Propulsion/Gesture Recognizer/Tap")]
public class Prop_TapGestureRecognizer : Prop_GestureRecognizer {
	/**
	 * \brief Standard Initializer for the Tap Gesture Recognizer
	 */
	protected override void ConfigureGestureRecognizer() {
		base.ConfigureGestureRecognizer();
		// One slot; the base triggers (10 pixels, 0.5 s) are the limits of a tap.
		touchTrackCount = 1;
	}
	
	/**
	 * \brief Evaluates a touch event given the conditions of the gesture.
	 */
	protected override bool TouchCandidate (Prop_GestureTouch t) {
		// A touch that already moved or lived too long is no tap, so a failed tap is not adopted
		// again while the same finger stays down.
		return base.TouchCandidate(t) && IsTap(t);
	}
	
	/**
	 * \brief Overriden to end the gesture on a short lift and fail it on anything else
	 */
	protected override void TouchUpdate(int index) {
		Prop_GestureTouch change = m_gestureTouches[index];
		
		if(change.consumed) {
			isTracking[index] = false;
			if(m_state == Prop_GestureRecognizerState.Began || m_state == Prop_GestureRecognizerState.Changed) {
				m_state = Prop_GestureRecognizerState.Cancelled;
			}
		} else if(!IsTap(change)) {
			// Moved past translationTrigger (a swipe or pan) or held past timeTrigger.
			isTracking[index] = false;
			m_state = Prop_GestureRecognizerState.Failed;
		} else if(!change.isActive) {
			isTracking[index] = false;
			m_state = (m_state == Prop_GestureRecognizerState.Began) ? Prop_GestureRecognizerState.Ended : Prop_GestureRecognizerState.Failed;
		}
	}
	
	/**
	 * \brief Still short and close to where it started?
	 */
	private bool IsTap(Prop_GestureTouch t) {
		return t.lifeSpan <= timeTrigger && Vector2.Distance(t.position, t.startPosition) <= translationTrigger;
	}
}
