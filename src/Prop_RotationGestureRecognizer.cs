using UnityEngine;

/**
 * \brief Rotation Gesture Recognizer - Recognizes two touch gesture for rotating.
 */
[AddComponentMenu("Propulsion/Gesture Recognizer/Rotation")]
public class Prop_RotationGestureRecognizer : Prop_GestureRecognizer {

	/**
	 * \brief The angle at the start of the gesture event
	 */
	protected float startAngle;
	protected float lastAngle;
	
	/**
	 * \brief Returns the rotation value
	 * \see Prop_RotationGestureRecognizer::deltaRotation
	 */
	public float rotation;
	
	/**
	 * \brief Returns the delta rotation value
	 * \see Prop_RotationGestureRecognizer::rotation
	 */
	public float deltaRotation;
	
	/**
	 * \brief Overriden to determine what to do when the gesture state begins
	 */
	protected override void GestureBegan () {
		// Angle in radians of the vector from touch 1 to touch 0, in the range -π to π.
		startAngle = Mathf.Atan2(m_gestureTouches[0].position.y - m_gestureTouches[1].position.y,
		                         m_gestureTouches[0].position.x - m_gestureTouches[1].position.x);
		lastAngle = startAngle;
	}
	
	/**
	 * \brief Overridden to determine what to do when the gesture state is updated
	 */
	protected override void GestureUpdate () {
		float a = Mathf.Atan2(m_gestureTouches[0].position.y - m_gestureTouches[1].position.y,
		                      m_gestureTouches[0].position.x - m_gestureTouches[1].position.x);
		
		// Start minus current, so a counterclockwise turn from 0 to π/2 gives rotation -90
		// degrees. Wrapped to -180..180, so crossing the negative x axis is no jump of 360.
		rotation = Mathf.Repeat((startAngle - a) * Mathf.Rad2Deg + 180f, 360f) - 180f;
		deltaRotation = Mathf.Repeat((lastAngle - a) * Mathf.Rad2Deg + 180f, 360f) - 180f;
		
		// Keeping the last angle makes deltaRotation the change since the previous update only.
		lastAngle = a;
	}
}
