using UnityEngine;
using System.Collections.Generic;

/**
 * \brief This class is the brains behind creating gestures which interact with the scene
 * in predictable ways. Add this component to your gesture recognizers and it will receive events
 * associated with touches or mouse clicks and movements, and emit the ray cast hits associated with
 * colliders in the scene.
 * 
 * If you do not wish to handle a touch's collider, set handleRayCasts to false.
 */
[AddComponentMenu("Propulsion/Gesture Recognizer/Gesture Manager")]
public class Prop_GestureManager : MonoBehaviour {
	private class GestureNotice {
		public bool manage;
		public Prop_GestureRecognizer recognizer;

		public GestureNotice(bool m, Prop_GestureRecognizer r) {
			this.manage = m;
			this.recognizer = r;
		}
	}

	/**
	 * \brief Event that is fired when the touch state changes from no touches to
	 * any number of touches
	 */
	public static event System.Action<Prop_GestureManager> TouchesStarted;
	/**
	 * \brief Event that is fired when the touch state changes from one or more
	 * touches to no touches
	 */
	public static event System.Action<Prop_GestureManager> TouchesEnded;
	
	public static GestureManagerBlockingLevel BlockingLevel = GestureManagerBlockingLevel.None;

	public Prop_GestureTouch[] gestureTouches;

	private int lastFrameTouchCount;
	private int thisFrameTouchCount;

	private int _touchTrackCount = 1;
	public int TouchTrackCount {
		get {
			return _touchTrackCount;
		}
		set {
			if(_touchTrackCount == value)
				return;

			_touchTrackCount = value;
			InitGestureTouches();
		}
	}

	/**
	 * \brief Tells whether or not the Gesture Manager should interpret the touches as
	 * ray cast hits.
	 */
	public bool handleRayCasts = true;
	
	/**
	 * \brief List of cameras to consider ray casts with.
	 * 
	 * Generally, if you have 3D and 2D cameras in your scene this should contain
	 * one entry for each. However the gesture manager does support multiple 3D cameras
	 * if you need this sort of functionality.
	 * 
	 */
	public List<Camera> raycastCameras = new List<Camera>();
	/**
	 * \brief List of layer masks to use with ray cast cameras.
	 * 
	 * Tip: Your layermasks should contain an equal number of entries to your cameras.
	 * 
	 * \see Prop_GestureManager.raycastCameras
	 */
	public List<LayerMask> layerMasks = new List<LayerMask>();
	
	private bool secondTouch;
	
	/**
	 * \brief List of Gesture Recognizers to manage/watch for touches.
	 * 
	 * Do not add gesture recognizers to this list. The Gesture Manager
	 * automatically tracks this list and updates the recognizers and passes
	 * on touches for evaluation and tracking by Gesture Recognizers.
	 */
	[HideInInspector]
	public List<Prop_GestureRecognizer> recognizers = new List<Prop_GestureRecognizer>();

	[HideInInspector]
	private List<GestureNotice> notices = new List<GestureNotice>();

	/**
	 * \brief Engine Initialization function
	 */
	private void Start () {
		if(raycastCameras.Count == 0) {
			LayerMask lm = -0x01;
			layerMasks.Add(lm);
			raycastCameras.Add(Camera.main);
		}
		
		InitGestureTouches();
	}

	private Vector2 simulatedTouchPivot = Vector2.zero;
	private Vector2 simulatedTouchPoint = Vector2.zero;

	private Vector2 lastMousePoint = Vector2.zero;

	/**
	 * \brief Polls the device for interactions. Evaluates Touches and notifies recognizers of
	 * events. And sends raycast hit notices to colliders.
	 */
	private void Update () {
		thisFrameTouchCount = 0; 

		if(BlockingLevel == GestureManagerBlockingLevel.All)
			return;
		
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || Input.touchCount >= 2)
			HandleTouches();
		else
			HandleInput();
		
		if(lastFrameTouchCount == 0 && thisFrameTouchCount > 0) {
			if(null != TouchesStarted)
				TouchesStarted(this);
		}

		if(BlockingLevel != GestureManagerBlockingLevel.All && BlockingLevel != GestureManagerBlockingLevel.Gestures) {
			for(int l=0; l < recognizers.Count; ++l) {
				Prop_GestureRecognizer r = recognizers[l];
				#if UNITY_EDITOR
				if (r == null)
				{
					Debug.LogWarning("Removing null gesture recognizer.");
					recognizers.RemoveAt(l);
					l--;
					continue;
				}
				#endif
				
				if(r)
					r.Evaluate();
			}
		}
		
		if(lastFrameTouchCount > 0 && thisFrameTouchCount == 0) {
			if(null != TouchesEnded)
				TouchesEnded(this);
		}
		
		lastFrameTouchCount = thisFrameTouchCount;

		if(notices.Count > 0) {
			for(int n = notices.Count - 1; n >= 0; n--) {
				GestureNotice gn = notices[n];
				if(gn.manage) {
					if(!recognizers.Contains(gn.recognizer))
						recognizers.Add(gn.recognizer);
				} else {
					if(recognizers.Contains(gn.recognizer))
						recognizers.Remove(gn.recognizer);
				}
				notices.RemoveAt(n);
			}

			recognizers.Sort();
		}
	}

	private void OnEnable() {
		Prop_GestureRecognizer[] recs = FindObjectsOfType(typeof(Prop_GestureRecognizer)) as Prop_GestureRecognizer[];
		foreach(Prop_GestureRecognizer g in recs) {
			if(!recognizers.Contains(g))
				recognizers.Add(g);
		}

		recognizers.Sort();
		
		Prop_GestureRecognizer.gestureEnabled += OnGestureEnabled;
		Prop_GestureRecognizer.gestureDisabled += OnGestureDisabled;
	}

	private void OnDisable() {
		Prop_GestureRecognizer.gestureEnabled -= OnGestureEnabled;
		Prop_GestureRecognizer.gestureDisabled -= OnGestureDisabled;
		
		recognizers.Clear();
	}

	private void OnGestureEnabled(Prop_GestureRecognizer recognizer) {
		notices.Add(new GestureNotice(true, recognizer));
	}

	private void OnGestureDisabled(Prop_GestureRecognizer recognizer) {
		notices.Add(new GestureNotice(false, recognizer));
	}

	private void InitGestureTouches() {
		gestureTouches = new Prop_GestureTouch[_touchTrackCount];
		for(int i = 0; i < _touchTrackCount; ++i) {
			gestureTouches[i] = new Prop_GestureTouch();
		}
	}
	
	private void SendMessage(Transform t, string m) {
		if(t)
			t.SendMessage(m, SendMessageOptions.DontRequireReceiver);
	}
	
	private void HandleTouches() {
		if(Input.touchCount == 0)
			return;

		thisFrameTouchCount = Input.touchCount;

		int max = Mathf.Min(Input.touches.Length, _touchTrackCount);
		for(int i = 0; i < max; ++i) {
			Touch t = Input.touches[i];

			if(t.fingerId < 0 || t.fingerId >= _touchTrackCount)
				continue;
			
			gestureTouches[t.fingerId].phase = t.phase;

			gestureTouches[t.fingerId].position = t.position;
			Transform oldHit = gestureTouches[t.fingerId].hit.transform;
			RaycastHit info = new RaycastHit();


			if(!handleRayCasts || GUIUtility.hotControl != 0) {
				gestureTouches[t.fingerId].hitSuccess = false;
				gestureTouches[t.fingerId].hit = info;
			}
			else {
				for(int rayCam = 0; rayCam < raycastCameras.Count; ++rayCam) {
					Ray ray = raycastCameras[rayCam].ScreenPointToRay(new Vector3(t.position.x, t.position.y, 0));
					gestureTouches[t.fingerId].hitSuccess =
							Physics.Raycast(ray, out info, Mathf.Infinity, layerMasks[rayCam].value);
					gestureTouches[t.fingerId].hit = info;
					if(gestureTouches[t.fingerId].hitSuccess)
						break;
				}
			}
			gestureTouches[t.fingerId].deltaTime = t.deltaTime;
			
			if(t.phase == TouchPhase.Began) {
				gestureTouches[t.fingerId].fingerId = t.fingerId;
				gestureTouches[t.fingerId].startPosition = t.position;
				gestureTouches[t.fingerId].startHit = info;
				gestureTouches[t.fingerId].startHitSuccess = gestureTouches[t.fingerId].hitSuccess;
				gestureTouches[t.fingerId].lifeSpan = 0.0f;

				if(gestureTouches[t.fingerId].hitSuccess)
					SendMessage(info.transform, "OnPress");
			}
			else {
				gestureTouches[t.fingerId].lifeSpan += Time.deltaTime;
				gestureTouches[t.fingerId].deltaPosition = t.deltaPosition;
				
				if(oldHit != gestureTouches[t.fingerId].hit.transform) {
					if(oldHit != null)
						SendMessage(oldHit, "OnDragOut");
					if(gestureTouches[t.fingerId].hitSuccess)
						SendMessage(gestureTouches[t.fingerId].hit.transform, "OnDragOver");
				}
			}
			
			if(t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
				gestureTouches[t.fingerId].fingerId = -1;
				if(gestureTouches[t.fingerId].startHitSuccess) {
					if(gestureTouches[t.fingerId].hit.transform == gestureTouches[t.fingerId].startHit.transform)
						SendMessage(gestureTouches[t.fingerId].startHit.transform, "OnRelease");
					else
						SendMessage(gestureTouches[t.fingerId].startHit.transform, "OnReleaseOutside");
				}
			}
			
			gestureTouches[t.fingerId].consumed = false;
			for(int r = 0; r < recognizers.Count; ++r) {
				Prop_GestureRecognizer rec = recognizers[r];
				#if UNITY_EDITOR
				if (rec == null)
				{
					Debug.LogWarning("Removing null gesture recognizer.");
					recognizers.RemoveAt(r);
					r--;
					continue;
				}
				#endif
				
				if(rec)
					rec.TouchEvent(gestureTouches[t.fingerId]);
			}
		}
	}

	private void ProcessInput(int index) { 
		if((index > _touchTrackCount)
		   || gestureTouches.Length <= index)
			return;

		gestureTouches[index].phase = TouchPhase.Canceled;
		int btn = index >= 3 ? (index - 3) : index;

		if(Input.GetMouseButtonDown(btn)) {
			if((index < 3) || secondTouch) {
				thisFrameTouchCount++;
				gestureTouches[index].phase = TouchPhase.Began;
			}
		}
		else if(Input.GetMouseButton(btn)) {
			if(index < 3 || secondTouch) {
				thisFrameTouchCount++;
				gestureTouches[index].phase = TouchPhase.Moved;
				
				// If the alt key was just pressed while the button is held, this overrides
				// the move event that it would otherwise use and makes it send a Began event
				if(Input.GetKeyDown(KeyCode.LeftAlt) ||
				   Input.GetKeyDown(KeyCode.RightAlt))
					gestureTouches[index].phase = TouchPhase.Began;
			}
		}
		if(Input.GetMouseButtonUp(btn))
			gestureTouches[index].phase = TouchPhase.Ended;

		if(index >= 3 && (Input.GetKeyUp(KeyCode.LeftAlt) || Input.GetKeyUp(KeyCode.RightAlt))) {
			if(!secondTouch)
				gestureTouches[index].phase = TouchPhase.Ended;
		}

		if(gestureTouches[index].phase != TouchPhase.Canceled) {
			Transform oldHit = gestureTouches[index].hit.transform;
			if(!handleRayCasts || GUIUtility.hotControl != 0) {
				gestureTouches[index].hitSuccess = false;
				gestureTouches[index].hit = new RaycastHit();
			}
			else {
				for(int rayCam = 0; rayCam < raycastCameras.Count; ++rayCam) {
					Ray ray = raycastCameras[rayCam].ScreenPointToRay(Input.mousePosition);
					RaycastHit info;
					gestureTouches[index].hitSuccess =
						Physics.Raycast(ray, out info, Mathf.Infinity, layerMasks[rayCam].value);
					gestureTouches[index].hit = info;
					if(gestureTouches[index].hitSuccess)
						break;
				}
			}
			gestureTouches[index].deltaTime = Time.deltaTime;
			
			if(gestureTouches[index].phase == TouchPhase.Began) {
				gestureTouches[index].fingerId = index;
				if(index < 3) {
					gestureTouches[index].startPosition = Input.mousePosition;
					gestureTouches[index].position = Input.mousePosition;
				}
				else {
					gestureTouches[index].startPosition = simulatedTouchPoint;
					gestureTouches[index].position = simulatedTouchPoint;
				}
				gestureTouches[index].startHitSuccess = gestureTouches[index].hitSuccess;
				gestureTouches[index].startHit = gestureTouches[index].hit;
				gestureTouches[index].lifeSpan = 0.0f;
				gestureTouches[index].deltaPosition = Vector2.zero;
				
				if(gestureTouches[index].startHitSuccess)
					SendMessage(gestureTouches[index].startHit.transform, "OnPress");
			}
			else if(gestureTouches[index].phase == TouchPhase.Ended) {
				gestureTouches[index].fingerId = -1;
				if(gestureTouches[index].startHitSuccess) {
					if(gestureTouches[index].hit.transform == gestureTouches[index].startHit.transform)
						SendMessage(gestureTouches[index].startHit.transform, "OnRelease");
					else
						SendMessage(gestureTouches[index].startHit.transform, "OnReleaseOutside");
				}
			}
			else if(gestureTouches[index].phase == TouchPhase.Moved) { // Mouse Moved or isn't down
				if(index < 3)
					gestureTouches[index].deltaPosition = (Vector2)Input.mousePosition - gestureTouches[index].position;
				else gestureTouches[index].deltaPosition = simulatedTouchPoint - gestureTouches[index].position;
				
				if(oldHit != gestureTouches[index].hit.transform) {
					if(oldHit != null)
						SendMessage(oldHit, "OnDragOut");
					if(gestureTouches[index].hitSuccess)
						SendMessage(gestureTouches[index].hit.transform, "OnDragOver");
				}
			}
			
			if(index < 3)
				gestureTouches[index].position = Input.mousePosition;
			else gestureTouches[index].position = simulatedTouchPoint;
			gestureTouches[index].lifeSpan += Time.deltaTime;
			
			gestureTouches[index].consumed = false;
			for(int r = 0; r < recognizers.Count; ++r) {
				Prop_GestureRecognizer rec = recognizers[r];
				#if UNITY_EDITOR
				if(rec == null) 
				{
					Debug.LogWarning("Removing null gesture recognizer.");
					recognizers.RemoveAt(r);
					r--;
					continue;
				}
				#endif
				
				if(rec)
					rec.TouchEvent(gestureTouches[index]);
			}
		}
	}
	
	private void HandleInput() {
		secondTouch = Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);		

		if(Input.GetKeyDown(KeyCode.LeftAlt) || Input.GetKeyDown(KeyCode.RightAlt))
		{
			Rect tcRect = raycastCameras[0].pixelRect;
			simulatedTouchPivot = new Vector2(tcRect.xMin + (tcRect.width * 0.5f), tcRect.yMin + (tcRect.height * 0.5f));
			lastMousePoint = Input.mousePosition;
		}
	
		if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) {
			simulatedTouchPivot += ((Vector2)Input.mousePosition - lastMousePoint);
		}
		
		if(secondTouch) {
			simulatedTouchPoint = simulatedTouchPivot - (Vector2)Input.mousePosition + simulatedTouchPivot;
		}
	
		lastMousePoint = Input.mousePosition;

		for(int b = 0; b < 3; ++b)
		{
			ProcessInput(b);
			ProcessInput(3 + b);
		}
	}
}
