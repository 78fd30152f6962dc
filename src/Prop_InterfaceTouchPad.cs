/*
 * Sends named messages to another GameObject from a hold gesture: an Ended state sends
 * MethodToRunOn with VariableToPassOn, and any other reported state sends MethodToRunOff with
 * VariableToPassOff. The hold recognizer on the same GameObject is found or added on first use and
 * is disabled while the control is Disabled. With isStatic set, press, hover, exit, drag-out and
 * release-outside never reach the base control, and a failed hold keeps the state.
 */
using UnityEngine;
using System;

[AddComponentMenu("Propulsion/GUI/Touch Pad")]
public class Prop_InterfaceTouchPad : Prop_InterfaceControl
{
		[SerializeField]
		protected bool _isStatic;
	
		[SerializeField]
		protected GameObject _scriptToCall;
		[SerializeField]
		protected string _methodToRunOn;
		[SerializeField]
		protected string _methodToRunOff;
		[SerializeField]
		protected string _variableToPassOn;
		[SerializeField]
		protected string _variableToPassOff; 
	
		public Prop_InterfaceSprite content;	
		[SerializeField]
		protected Prop_InterfaceSprite _content;

		protected Prop_HoldGestureRecognizer _holdGestureRecognizer;
	
		public bool isStatic {
				get {
						return _isStatic;
				}
				set {
						_isStatic = value;
				}
		}
	
		public GameObject ScriptToCall {
				get {
						return _scriptToCall;
				}
				set {
						_scriptToCall = value;
				}
		}
	
		public string MethodToRunOn {
				get {
						return _methodToRunOn;
				}
				set {
						_methodToRunOn = value;
				}
		}
	
		public string MethodToRunOff {
				get {
						return _methodToRunOff;
				}
				set {
						_methodToRunOff = value;
				}
		}
	
		public string VariableToPassOn {
				get {
						return _variableToPassOn;
				}
				set {
						_variableToPassOn = value;
				}
		}
	
		public string VariableToPassOff {
				get {
						return _variableToPassOff;
				}
				set {
						_variableToPassOff = value;
				}
		}
	
		public Prop_InterfaceSprite Content {
				get { return content; }
				set {
						_content = value;
						content = value;
				}
		}
	
		public override Prop_GuiControlState State {
				get {
						return base.State;
				}
				set {
						// The state's numeric value is copied into Index and the content sprite's
						// Index before the base state is set.
						Index = (int)value;
						if (Content != null) {
								Content.Index = Index;
						}
						base.State = value;
				
						HoldGestureRecognizer.enabled = (State != Prop_GuiControlState.Disabled);
				}
		}
	
		public Prop_HoldGestureRecognizer HoldGestureRecognizer {
				get {
						if (_holdGestureRecognizer != null) {
								return _holdGestureRecognizer;
						}
						// An added recognizer requires a collision; the handler is reassigned on
						// every access, replacing any other handler.
						_holdGestureRecognizer = gameObject.GetComponent<Prop_HoldGestureRecognizer>();
						if (_holdGestureRecognizer == null) {
								_holdGestureRecognizer = gameObject.AddComponent<Prop_HoldGestureRecognizer>();
								_holdGestureRecognizer.requireCollision = true;
						}
						_holdGestureRecognizer.gestureRecognizerEventHandler = OnButtonHold;
						return _holdGestureRecognizer;
				}
		}
	
		protected override void Awake ()
		{
				base.Awake ();
				HoldGestureRecognizer.enabled = true;	
		}
	
		protected virtual void OnButtonHold (Prop_GestureRecognizer gestureRecognizer)
		{
				// A failed hold returns a non-static, enabled pad to Normal.
				if (!isStatic && gestureRecognizer.state == Prop_GestureRecognizerState.Failed && State != Prop_GuiControlState.Disabled) {
						State = Prop_GuiControlState.Normal;
				}
				if (gestureRecognizer.state != Prop_GestureRecognizerState.Ended) {
						if (ScriptToCall) {
								// DontRequireReceiver means no error when no component has the
								// method.
								ScriptToCall.SendMessage (MethodToRunOff, VariableToPassOff, SendMessageOptions.DontRequireReceiver);
						}
						return;
				}
				if (ScriptToCall) {
						ScriptToCall.SendMessage (MethodToRunOn, VariableToPassOn, SendMessageOptions.DontRequireReceiver);
				}
		}

		override protected void OnPress ()
		{
				if (isStatic) {
						return;
				}		
				if (!isStatic) {
						base.OnPress ();	
				}
		}		
	
		override protected void OnMouseOver ()
		{
				if (isStatic) {
						return;
				}		
				if (!isStatic) {
						base.OnMouseOver ();	
				}
		}
	
		override protected void OnMouseExit ()
		{
				if (isStatic) {
						return;
				}		
				if (!isStatic) {
						base.OnMouseExit ();	
				}
		}
	
		override protected void OnReleaseOutside ()
		{
				if (isStatic) {
						return;
				}		
				if (!isStatic) {
						base.OnReleaseOutside ();	
				}
		}
	
		override protected void OnDragOut ()
		{
				if (isStatic) {
						return;
				}		
				if (!isStatic) {
						base.OnDragOut ();	
				}
		}
}
