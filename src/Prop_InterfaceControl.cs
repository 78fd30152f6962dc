using UnityEngine;

/// <summary>
/// Base of the interactive sprites (buttons, touch pads). It keeps the control's State and turns
/// the gesture manager's pointer messages into state changes: Active while pressed and over the
/// control, Normal when released or dragged off, Over while the mouse rests on it. A Disabled
/// control ignores them. Subclasses map State to their atlas frame.
/// </summary>
[AddComponentMenu("Propulsion/GUI/Control")]
public class Prop_InterfaceControl : Prop_InterfaceSprite
{
	#region Declarations
	[SerializeField]
	protected Prop_GuiControlState _state = Prop_GuiControlState.Normal;

	/// <summary>
	/// Set by OnPress until the touch is released, so a drag that started elsewhere does not
	/// activate this control.
	/// </summary>
	protected bool _pressed;

	/// <summary>
	/// Only stores the state; subclasses pick their frame and enable their recognizer from it.
	/// </summary>
	public virtual Prop_GuiControlState State {
		get {
			return _state;
		}
		set {
			_state = value;
		}
	}
	#endregion

	#region Start();
	/// <summary>
	/// Applies the serialized state through the subclass (its frame, its recognizer and handler),
	/// then gives a control that has no collider a box fitted to its mesh, so touches can hit it.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		State = _state;
		if (collider == null) {
			gameObject.AddComponent<BoxCollider>();
		}
	}
	#endregion

	#region Pointer messages (sent by Prop_GestureManager and the engine)
	protected virtual void OnPress()
	{
		_pressed = true;
		SetPointerState(Prop_GuiControlState.Active);
	}

	protected virtual void OnRelease()
	{
		_pressed = false;
		SetPointerState(Prop_GuiControlState.Normal);
	}

	protected virtual void OnReleaseOutside()
	{
		_pressed = false;
		SetPointerState(Prop_GuiControlState.Normal);
	}

	protected virtual void OnDragOut()
	{
		SetPointerState(Prop_GuiControlState.Normal);
	}

	protected virtual void OnDragOver()
	{
		if (_pressed) {
			SetPointerState(Prop_GuiControlState.Active);
		}
	}

	protected virtual void OnMouseOver()
	{
		if (State == Prop_GuiControlState.Normal && !_pressed) {
			SetPointerState(Prop_GuiControlState.Over);
		}
	}

	protected virtual void OnMouseExit()
	{
		if (State == Prop_GuiControlState.Over) {
			SetPointerState(Prop_GuiControlState.Normal);
		}
	}

	/// <summary>
	/// Changes the state unless the control is disabled or already there.
	/// </summary>
	protected void SetPointerState(Prop_GuiControlState state)
	{
		if (State != Prop_GuiControlState.Disabled && State != state) {
			State = state;
		}
	}
	#endregion
}
