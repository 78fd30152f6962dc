using UnityEngine;

/// <summary>
/// Plain atlas button: a quad whose frame follows State (0 Normal, 1 Over, 2 Active, 3 Disabled)
/// unless IsStatic. A tap, seen through its hold recognizer, sends MethodToRun with VariableToPass
/// to ScriptToCall and plays its sound when AudioFeedback is set; a press that slides off or is
/// held too long sends nothing.
/// </summary>
[AddComponentMenu("Propulsion/GUI/Button")]
public class Prop_InterfaceButton : Prop_InterfaceControl
{
	#region Declarations
	[SerializeField]
	protected bool _isStatic;
	[SerializeField]
	protected bool _audioFeedback;
	[SerializeField]
	protected GameObject _scriptToCall;
	[SerializeField]
	protected string _methodToRun;
	[SerializeField]
	protected string _variableToPass;

	protected Prop_HoldGestureRecognizer _holdGestureRecognizer;
	private bool goingDown = false;

	public bool IsStatic {
		get { return _isStatic; }
		set { _isStatic = value; }
	}

	public bool AudioFeedback {
		get { return _audioFeedback; }
		set { _audioFeedback = value; }
	}

	public GameObject ScriptToCall {
		get { return _scriptToCall; }
		set { _scriptToCall = value; }
	}

	public string MethodToRun {
		get { return _methodToRun; }
		set { _methodToRun = value; }
	}

	public string VariableToPass {
		get { return _variableToPass; }
		set { _variableToPass = value; }
	}

	public override Prop_GuiControlState State {
		get {
			return base.State;
		}
		set {
			// The state's value is the frame index, so a static button keeps its one frame.
			if (!IsStatic) {
				Index = (int)value;
			}
			base.State = value;
			HoldGestureRecognizer.enabled = (State != Prop_GuiControlState.Disabled);
		}
	}

	/// <summary>
	/// Finds or adds the recognizer; one added here requires a hit on this object's collider.
	/// </summary>
	public Prop_HoldGestureRecognizer HoldGestureRecognizer {
		get {
			if (_holdGestureRecognizer != null) {
				return _holdGestureRecognizer;
			}
			_holdGestureRecognizer = gameObject.GetComponent<Prop_HoldGestureRecognizer>();
			if (_holdGestureRecognizer == null) {
				_holdGestureRecognizer = gameObject.AddComponent<Prop_HoldGestureRecognizer>();
				_holdGestureRecognizer.requireCollision = true;
			}
			_holdGestureRecognizer.gestureRecognizerEventHandler = OnButtonHold;
			return _holdGestureRecognizer;
		}
	}
	#endregion

	#region Awake(); OnButtonHold();
	protected override void Awake()
	{
		base.Awake();
		if (AudioFeedback && GetComponent<AudioSource>() == null) {
			gameObject.AddComponent<AudioSource>().playOnAwake = false;
		}
		HoldGestureRecognizer.enabled = (State != Prop_GuiControlState.Disabled);
	}

	/// <summary>
	/// A touch that begins on the button presses it (one taken again after it slid off does not);
	/// Ended releases it and sends the message; any other state (the touch moved too far, was
	/// taken by another recognizer) releases it silently.
	/// </summary>
	protected virtual void OnButtonHold(Prop_GestureRecognizer gestureRecognizer)
	{
		Prop_GestureRecognizerState gesture = gestureRecognizer.state;
		if (gesture == Prop_GestureRecognizerState.Began || gesture == Prop_GestureRecognizerState.Changed) {
			if (!goingDown && gestureRecognizer.gestureTouches[0].phase == TouchPhase.Began) {
				goingDown = true;
				State = Prop_GuiControlState.Active;
			}
		} else if (goingDown) {
			goingDown = false;
			State = Prop_GuiControlState.Normal;
			if (gesture == Prop_GestureRecognizerState.Ended) {
				if (AudioFeedback && audio != null) {
					audio.Play();
				}
				if (ScriptToCall) {
					ScriptToCall.SendMessage(MethodToRun, VariableToPass, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
	#endregion
}
