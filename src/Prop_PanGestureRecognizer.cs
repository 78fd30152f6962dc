using UnityEngine;

/**
 * \brief Pan Gesture Recognizer - Recognizes a gesture based on its conditions
 */
[AddComponentMenu("Propulsion/Gesture Recognizer/Pan")]
public class Prop_PanGestureRecognizer : Prop_GestureRecognizer {
	/**
	 * \brief The amount of translation since gesture's start
	 * \see Prop_PanGestureRecognizer::deltaTranslation
	 */
	public Vector2 translation;
	
	public Vector2 Velocity { 
		get {
			// Guards against a zero frame time. Otherwise, deltaTranslation (12, 0) over 0.02 s
			// gives (600, 0) pixels per second.
			if(deltaTime == 0) {
				return Vector2.zero;
			} else {
				return deltaTranslation / deltaTime;
			}
		}
	}
	
	/**
	 * \brief Amount of translation since last gesture event
	 * \see Prop_PanGestureRecognizer::translation
	 */
	public Vector2 deltaTranslation;
	protected Vector2 lastTranslation;
	
	/**
	 * \brief Change in time between gesture events
	 */
	public float deltaTime;
	protected float lastTime;
	
	/**
	 * \brief Standard configuration for Pan Gesture Recognizer
	 */
	protected override void ConfigureGestureRecognizer () {
		base.ConfigureGestureRecognizer ();
		// Override defaults
		touchTrackCount = 1;
	}
	
	/**
	 * \brief Evaluates a touch event given the conditions of the gesture.
	 */
	protected override bool TouchCandidate (Prop_GestureTouch t) {
		// Configure's call to base sets the default handler, we want to add to that
		// since we don't want the pan gesture to begin automatically if its not
		// interaction with our object.
		bool candidate = base.TouchCandidate(t);
		// The touch must already be more than translationTrigger pixels from its start, 10 by
		// default, so taps never start a pan.
		return candidate && Vector2.Distance(t.position, t.startPosition) > translationTrigger;
	}
	
	/**
	 * \brief Overriden to determine what to do when the gesture state begins
	 */
	protected override void GestureBegan () {
		translation = Vector2.zero;
		deltaTranslation = Vector2.zero;
		lastTranslation = m_gestureTouches[0].position;
		deltaTime = 0.0f;
		lastTime = Time.time;
	}
	
	/**
	 * \brief Overridden to determine what to do when the gesture state is updated
	 */
	protected override void GestureUpdate () {
		// Measured from where the touch started, not from where the gesture began.
		translation = m_gestureTouches[0].position - m_gestureTouches[0].startPosition;
		// Movement since the previous update. lastTranslation starts at the position at
		// GestureBegan.
		deltaTranslation = m_gestureTouches[0].position - lastTranslation;
		lastTranslation = m_gestureTouches[0].position;
		deltaTime = Time.deltaTime;
	}
}
