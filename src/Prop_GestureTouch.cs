using UnityEngine;

/**
 * \brief This class tracks which touches can be interacted with and helps the recognizers determine what
 * is "underneath" the touch.
 * Multitouch devices require the information per touch, because each touch event may be interpreted
 * differently. The fingerId provided by the device allows us to track the touch throughout its life.
 * 
 * If you wish to perform your own touch analysis, you can query the Prop_GestureManager for
 * information about its touches. The touches are stored as an array
 * and the size of that array is determined by how many touch source (mouse & fingers) are allowed to
 * be tracked.<br />
 * 
 * By default the touch tracking will allow up to 1 touch; it can be changed with
 * Prop_GestureManager.TouchTrackCount.
 * 
 * Accessing the gestureTouches from the Prop_GestureManager.
 * <code>Prop_GestureTouch[] gestures = gestureManager.gestureTouches</code>
 */
public class Prop_GestureTouch {
	/**
	 * \brief The fingerId provided by touch events.
	 * For the mouse on a PC, since multiple simultaneous clicks exist on the PC version,
	 * there are 3 fingerIds: 0, 1 and 2 and they may be expanded to track simulated
	 * touch data. On the mobile unity device, you can obtain the value from touch.fingerId.
	 */
	public int fingerId;
	
	/**
	 * \brief Set while touch happens and cleared when the finger may be reused.
	 * \see Prop_GestureTouch::phase
	 */
	public TouchPhase phase;
	
	/**
	 * \brief The Start position of the touch
	 * For when initial touch events arrive, we take the time to store some information
	 * in the touch such as the position of the touch. By storing this value, recognizers
	 * can tell how far away from the start point this touch has moved. This information
	 * is useful for several recognizers depending on their configuration, including, Hold,
	 * LongPress, Pan and possibly more.
	 */
	public Vector2 startPosition;

	/**
	 * \brief Touch current position
	 * For each touch update event, we track information in the structure so that
	 * recognizers can gain insight into where a user has dragged their touch. This is known
	 * currently as the "translation" or "path" of the touch.
	 */
	public Vector2 position;
	
	/**
	 * \brief Change in touch position
	 * We could compare the touch's current position to the last position it was at an manually compute the 
	 * difference. Unity makes this a snap by automatically tracking the difference, so we reference it and
	 * use it for our own purposes. If you have a touch analysis gesture, you can use this to determine
	 * the direction a touch travelled based on its previous position.
	 */
	public Vector2 deltaPosition;
	
	/**
	 * \brief Whether or not the touch struck a collider on touch down.
	 * For a number of tasks, it may be needed to determine if a touch landed on a collider at
	 * the start of the touch including, Press-Release state.
	 */
	public bool startHitSuccess;
	/// <summary>
	/// Recomputed on every event. Forced to false while a GUI control is hot or ray casts are off.
	/// </summary>
	public bool hitSuccess;			//!< \brief Discover if the touch struck a collider for each touch event
	
	/**
	 * \brief Raycast data about the start hit collider.
	 */
	public RaycastHit startHit;
	
	/**
	 * \brief Raycast data about the collider ray cast for each touch event
	 */
	public RaycastHit hit;
	
	/**
	 * \brief Tracks how long the touch has existed. 
	 * For timed gestures such as Hold and LongPress, we need to know how long the touch has progressed
	 * so that we can stop checking once the hold is no longer applicable or start checking once the
	 * LongPress has reached its time trigger.
	 */
	public float lifeSpan;
	
	/**
	 * \brief Tracks the amount of time between touch update events.
	 */
	public float deltaTime;
	
	/**
	 * \brief A recognizer can consume a gesture if they require this level of exclusivity
	 */
	public bool consumed;
	
	/**
	 * \brief Default initializer
	 */
	public Prop_GestureTouch() {
		// A fresh touch is inactive until a Began event sets a real fingerId.
		fingerId = -1;
		phase = TouchPhase.Canceled;
	}
	
	/**
	 * \brief Shortcut to tell if a touch id is active
	 */
	public bool isActive {
		// The manager sets fingerId to -1 on Ended. Mouse slots with no button activity this frame
		// read as Canceled, so idle buttons are never active.
		get { return (phase == TouchPhase.Began || phase == TouchPhase.Moved || phase == TouchPhase.Stationary) && fingerId != -1; }
	}
}
