using UnityEngine;

/**
 * \brief Pinch Gesture Recognizer - Recognizes two touch gesture for pinching.
 */
[AddComponentMenu("Propulsion/Gesture Recognizer/Pinch")]
public class Prop_PinchGestureRecognizer : Prop_GestureRecognizer {
	
	/**
	 * \brief The current amount of the scale
	 * 
	 * \see Prop_PinchGestureRecognizer::deltaScale
	 */
	public float scale;
	
	/**
	 * \brief The change in scale since the last gesture event
	 */
	public float deltaScale;
	
	/**
	 * \brief The distance between gesture touch events is tracked here
	 */
	protected float startDistance;
	protected float lastDistance;
	protected float distance;

	/**
	 * \brief Overriden to determine what to do when the gesture state begins
	 */	
	protected override void GestureBegan () {
		startDistance = Vector2.Distance(m_gestureTouches[0].position, m_gestureTouches[1].position);
		lastDistance = startDistance;
		distance = startDistance;
		
		scale = 1.0f;
		// A ratio, so 1 means no change since the last event.
		deltaScale = 1.0f;
	}
	
	/**
	 * \brief Overridden to determine what to do when the gesture state is updated
	 */
	protected override void GestureUpdate () {
		distance = Vector2.Distance(m_gestureTouches[0].position, m_gestureTouches[1].position);
		
		// Example: start 100, last 120, now 150 gives scale 1.5 and deltaScale 1.25.
		scale = distance / startDistance;
		deltaScale = distance / lastDistance;
		
		lastDistance = distance;
	}
}
