using UnityEngine;
using System;

/**
 * \section Gesture Recognizers
 * Gesture Recognizers are scripts which watch for touches to evaluate a gesture.
 * Each gesture is brokered/managed by the Prop_GestureManager, the one gesture
 * manager can handle as many gestures as you care to add to each gesture recognizer.
 * 
 * \subsection Broker
 * Broker objects manage the evaluation of Touch objects. Each Gesture Recognizer that
 * has been assigned to the same Gesture Manager.
 * 
 * \subsection Recognizer
 * Recognizers make up one portion of a gesture, they will manage the tracking of all the
 * touches required to complete a gesture and watch for triggers which would signal the
 * gesture is active.
 * 
 * \subsection Gesture
 * A gesture consists of one or more gesture recognizers and can even refer to one or more
 * gesture brokers. The recognizers could be spread out between different brokers if the
 * recognizers are sure to not collide with each other.<br />
 * For example if you have a rotation gesture recognizer which also has UI elements placed
 * near in the scene, you may need to disable raycasting for your rotation gesture touches
 * to prevent your UI from receiving input. This in turns leads to writing a custom
 * recognizer and broker which shares the touch tracking with the raycast system so that
 * both are satisfied with the touch cycle.
 */

/**
 * \brief Gesture Recognizer Run Loop Brain
 * 
 * Each recognizer must be evaluated every update cycle of the game with information about
 * touches. The Gesture Manager will generally handle these evaluations for the user and manage
 * touch information so that recognizer scripts don't need to track if another recognizer is
 * already using a touch.<br />
 * The base class handles generic functionality, such as new touch evaluation and tracking,
 * evaluating enough touches have been tracked to begin the gesture, etc.<br />
 * Implementing classes should generally extend the TouchCandidate, TouchUpdate, GestureBegan,
 * GestureUpdate, and/or GestureEnded methods for specific tasks for their own recognizer.<br />
 * To catch notifications about updated gesture information and state changes, the recognizer can
 * be assigned a delegate method like so:<br />
 * <code>recognizer.gestureRecognizerEventHandler += OnGesture;</code>
 */
public class Prop_GestureRecognizer : MonoBehaviour, System.IComparable<Prop_GestureRecognizer> {
	/**
	 * \brief Gesture event handler signature
	 */
	public Action<Prop_GestureRecognizer> gestureRecognizerEventHandler;

	/**
	 * \brief Fired when a gesture recognizer is enabled
	 */
	public static event Action<Prop_GestureRecognizer> gestureEnabled;

	/**
	 * \brief Fired when a gesture recognizer is disabled
	 */
	public static event Action<Prop_GestureRecognizer> gestureDisabled;
	
	// Internal touch and gesture data
	protected Prop_GestureRecognizerState m_state;	//!< Tracks the state of the recognizer
	
	/**
	 * \brief Order in which gesture recognizers should be evaluated
	 * Recognizers with higher weights will be able to intercept touches from recognizers
	 * with lower weight. The gesture manager will order the recognizers based on this
	 * weight as part of the evaluation process.
	 */
	public int weight;

	/**
	 * \brief The exact number of touches required before the gesture should start.
	 */
	public int numberOfTouches;
	
	/**
	 * \brief The number of tracks the recognizer should look for that it could be manipulating.
	 * \see Prop_GestureTouch
	 */
	protected int touchTrackCount;
	/// <summary>
	/// Set in InitGestureRecognizer to the larger of touchTrackCount and numberOfTouches. Both
	/// tracking arrays are sized from it, and it is never recomputed.
	/// </summary>
	protected int maxTouchTrackCount;
	
	// Specifics for subclasses
	/**
	 * \brief Used to determine if a touch is still active and may affect the gesture.
	 * 
	 * The translationTrigger property in a gesture recognizer can be interpreted different
	 * ways by each gesture recognizer or even two instances of the same recognizer.
	 * For the pan gesture recognizer, for example, this should be seen as the amount of
	 * translation that has occurred since the pan gesture started. Until the touches have
	 * travelled beyond this point, the gesture is not detected. Once the touches have gone
	 * beyond this point, the gesture becomes a pan gesture.
	 * 
	 * For the hold gesture recognizer, this could be interpreted as the distance allowed
	 * between the start touch position and the current touch position before it is known
	 * that there is no longer interest in the touch.
	 *
	 * For the long press gesture recognizer, this could be interpreted as the distance allowed
	 * between the start touch position and the current touch position before it is known
	 * that there is no longer interest in the touch.
	 * 
	 * For rotation and pinch gesture recognizers, this should be interpreted the distance
	 * between two touches at any given time.
	 * 
	 * Look at the specific implementation needed for desired behavior. Ultimately the translationTrigger
	 * is used to determine if a touch is still active and may affect the gesture.
	 */
	[HideInInspector]
	public int translationTrigger;
	
	/**
	 * \brief Used to determine if a touch is still active and may affect the gesture.
	 * 
	 * The timeTrigger is used to determine when the touch time went past interesting.
	 * If past, there is no more interest in a touch.
	 * 
	 * For the hold gesture recognizer, this should be seen as a maximum point in time
	 * for the trigger event. If it occurs after this trigger has passed, the touch is
	 * no longer of interest.
	 * 
	 * For the long press gesture recognizer, this should be seen as a minimum point
	 * in time for the trigger event. If it did not occur after this time, the touch
	 * is no longer interested and its not a gesture.
	 */
	[HideInInspector]
	public float timeTrigger;

	// Yeah I bet you know what this is... references to the current touches and some other vars
	// to track if the touches are being used or not. If not, we'll accept touches we think we
	// can use. Once all touches have been found the gesture becomes active.
	protected Prop_GestureTouch[] m_gestureTouches;
	/// <summary>
	/// Matches m_gestureTouches slot for slot. A false slot is free to adopt a new touch, and the
	/// gesture can begin only when every slot is true.
	/// </summary>
	protected bool[] isTracking;
	
	
	// The remainder aren't (generally) set during gestures, but (generally) just before they are used
	// and can be used to contrain the usage of recognizers.

	/**
	 * \brief Should touches be ignored if the target is not under their caret?
	 */
	public bool requireCollision;
	
	/**
	 * \brief Should trigger the recognizer to mark touches as consumed.
	 * 
	 * Consumed means that other recognizers which haven't yet used the touch
	 * will not have an opportunity to interact with these touches. An unconsumed
	 * touch could be interacted with by other recognizers which are evaluating later
	 * or earlier. The Gesture Manager performs the list sorting which determines this.
	 */
	public bool consumeTouches;
	
	/**
	 * \brief Enabled/Disabled flag
	 */
	protected bool ready;
	
	/**
	 * \brief Current state of the gesture recognizer
	 */
	public Prop_GestureRecognizerState state {
		get { return m_state; }
	}
	
	/**
	 * \brief Tracked touches by the gesture recognizer
	 */
	public Prop_GestureTouch[] gestureTouches {
		get { return m_gestureTouches; }
	}
	
	// Engine Life Cycle Methods
	/**
	 * \brief Engine Initialization function
	 */
	private void Awake() {
		// Runs in Awake so subclass overrides of touchTrackCount and the triggers are in place
		// before Start sizes the arrays from them.
		ConfigureGestureRecognizer();
	}
	
	/**
	 * \brief Engine Second Initialization function
	 */
	private void Start () {
		InitGestureRecognizer();
	}
	
	/**
	 * \brief Tells the gesture manager that this recognizer is ready to start tracking and notifying.
	 */
	private void OnEnable() {
		// The manager queues this and applies it at the end of its Update, so the recognizer first
		// receives touches on the following frame.
		if(gestureEnabled != null)
			gestureEnabled (this);
		Prop_GestureManager.TouchesEnded += OnTouchesEnded;
	}
	
	/**
	 * \brief Tells the gesture manager that this recognizer is disabled and to stop tracking and notifying.
	 */
	private void OnDisable() {
		if(gestureDisabled != null)
			gestureDisabled (this);
		Prop_GestureManager.TouchesEnded -= OnTouchesEnded;
	}
	
	// Gesture Recognizer Methods
	/**
	 * \brief Configure internal settings for a gesture
	 */
	protected virtual void ConfigureGestureRecognizer() {
		// Two tracks by default, which Pinch and Rotation rely on. Single-touch subclasses lower
		// this after calling the base.
		touchTrackCount = 2;
		translationTrigger = 10; // 120hz iPhone 4G should scroll about this far
		timeTrigger = 0.5f; // 500ms
	}
	
	/**
	 * \brief Initializes the gesture recognzier
	 */
	protected virtual void InitGestureRecognizer() {
		// With touchTrackCount 1 and numberOfTouches 0, this gives one slot; with numberOfTouches
		// 3, it gives three slots.
		maxTouchTrackCount = Mathf.Max(touchTrackCount, numberOfTouches);
		m_gestureTouches = new Prop_GestureTouch[maxTouchTrackCount];
		for(int i = 0; i < maxTouchTrackCount; ++i) {
			gestureTouches[i] = new Prop_GestureTouch();
		}
		isTracking = new bool[maxTouchTrackCount];
		ready = true;
	}
	
	/**
	 * \brief Find the index of a gesture touch
	 */
	protected int TouchIndex(Prop_GestureTouch t) {
		int index = -1;
		for(int i = 0; i < maxTouchTrackCount; ++i) {
			// Matches by reference. The manager passes the same object for a given finger every
			// frame until TouchTrackCount rebuilds its array.
			if(t == m_gestureTouches[i]) {
				index = i;
				break;
			}
		}
		return index;
	}
	
	/**
	 * \brief Have all the touches been aquired?
	 */
	protected bool FoundAllTouches() {
		bool isFound = true;
		for(int i = 0; i < isTracking.Length; ++i) {
			bool track = isTracking[i];
			if(track == false) {
				isFound = false;
				break;
			}
		}
		return isFound;
	}
	
	/**
	 * \brief Subclasses should provide a method to handle a touch event to ascertain
	 * the tracking information specific to each subclass.
	 */
	protected virtual bool TouchCandidate (Prop_GestureTouch t) {
		// Default Event - translate and scale require gestures to start on colliders
		bool candidate = !t.consumed && t.isActive;
		// The start hit must be a collider on this very GameObject, so a touch that began on a
		// child's collider is rejected.
		if(requireCollision) {
			if(!t.startHitSuccess
			   || !t.startHit.collider
			   || (t.startHitSuccess && t.startHit.collider.gameObject != gameObject))
				candidate = false;
		}
		return candidate;
	}
	
	/**
	 * \brief Subclasses should provide a method to ensure they are managing their changes.
	 */
	protected virtual void TouchUpdate(int index) {
		Prop_GestureTouch change = m_gestureTouches[index];

		// The manager clears consumed before each round, so this means a recognizer earlier in the
		// descending-weight order claimed the touch this frame.
		if(change.consumed) {
			isTracking[index] = false;
			if(m_state == Prop_GestureRecognizerState.Began || m_state == Prop_GestureRecognizerState.Changed) {
				m_state = Prop_GestureRecognizerState.Cancelled;
			}
		} else if(!change.isActive) {
			isTracking[index] = false;
			// Ended stays Ended here, so a second lifted touch does not turn a finished gesture
			// into Failed.
			if(m_state == Prop_GestureRecognizerState.Began || m_state == Prop_GestureRecognizerState.Changed || m_state == Prop_GestureRecognizerState.Ended) {
				m_state = Prop_GestureRecognizerState.Ended;
			} else {
				m_state = Prop_GestureRecognizerState.Failed;
			}
		} else {
			// If we are concerned about the touches travelling too far/not far enough...
			if(m_state == Prop_GestureRecognizerState.Began &&
				(Vector2.Distance(change.position, change.startPosition) > translationTrigger)) {
				m_state = Prop_GestureRecognizerState.Changed;
			}
		}
	}

	/**
	 * \brief Called when the gesture recognizer is "evaluated".
	 */
	protected virtual void GestureBegan() {
	}
	
	/**
	 * \brief Called when the gesture is evaluated after the gesture began.
	 */
	protected virtual void GestureUpdate() {
	}
	
	/**
	 * \brief Called when the gesture is no longer recognized.
	 */
	protected virtual void GestureEnded() {
	}
	
	/**
	 * \brief Recognizers will receive touch events about touches the system recognizes.
	 * 
	 * This message is sent to the Gesture Recognizer by the Gesture Manager for evaluation.
	 * This method handles tracking per gesture recognizer which is tracking touches, and tells
	 * the recognizer about each touch event if the recognizer currently has interest in the touch.
	 */
	public void TouchEvent(Prop_GestureTouch t) {
		if(!ready)
			return;
		
		
		// The index is taken before any adoption below. A touch adopted by this call keeps index
		// -1 and is not consumed until its next event.
		int index = TouchIndex(t);
		if(index != -1 && isTracking[index]) {
			// Update
			TouchUpdate(index);
		}
		else if(m_state == Prop_GestureRecognizerState.Possible && TouchCandidate(t)) {
			// Fills the first free slot. When every slot is taken, the touch is silently ignored.
			for(int i = 0; i < maxTouchTrackCount; ++i) {
				if(isTracking[i] == false) {
					m_gestureTouches[i] = t;
					isTracking[i] = true;
					break;
				}
			}
		}

		if(m_state != Prop_GestureRecognizerState.Possible &&
		   index != -1 &&
		   isTracking[index] &&
		   consumeTouches) {
			t.consumed = true;
		}
	}

	/**
	 * \brief Evaluating a gesture is part of the touch managment process and tells
	 * if a gesture recognizer is currently "recognizing" that a gesture is in progress.
	 * 
	 * This method should be called by the Prop_GestureManager.
	 */
	public void Evaluate() {
		if(!ready)
			return;
		
		// Manager runs all TouchEvent calls before Evaluate in a frame, so Began sees every touch
		// adopted this frame.
		if(m_state == Prop_GestureRecognizerState.Possible && FoundAllTouches()) {
			m_state = Prop_GestureRecognizerState.Began;
			GestureBegan();
		}
		
		if(m_state != Prop_GestureRecognizerState.Possible) {
			GestureUpdate();
			// The handler sees a terminal state (Ended, Cancelled or Failed) for exactly one frame
			// before it is reset to Possible below.
			if(gestureRecognizerEventHandler != null)
				gestureRecognizerEventHandler(this);
		}
		if (m_state == Prop_GestureRecognizerState.Cancelled
		    || m_state == Prop_GestureRecognizerState.Failed
		    || m_state == Prop_GestureRecognizerState.Ended) {
			m_state = Prop_GestureRecognizerState.Possible;
		}
	}

	/**
	 * \brief Reset the index of tracked touches when the manager tells us the touches have ended.
	 */
	protected void OnTouchesEnded(Prop_GestureManager gm) {
		// Null before Start has run. The manager fires this after Evaluate, so handlers have
		// already seen the final state.
		if(isTracking != null) {
			for(int i = 0; i < isTracking.Length; ++i) {
				isTracking[i] = false;
			}
		}
		m_state = Prop_GestureRecognizerState.Possible;
	}

	/**
	 * \brief Sort the gesture recognizers by descending weight.
	 */
	public int CompareTo(Prop_GestureRecognizer other) {
		// Reversed comparison gives a descending order. Weights 5 and 1 sort as 5 then 1, so the
		// weight-5 recognizer sees and can consume touches first.
		return other.weight.CompareTo(weight);
	}
}
