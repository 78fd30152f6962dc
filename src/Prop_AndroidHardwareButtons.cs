using UnityEngine;
using System;

/// <summary>
/// Watches the device's hardware buttons and tells the listeners. Android reports its back key as
/// KeyCode.Escape.
/// </summary>
[AddComponentMenu("Propulsion/Input/Android Hardware Buttons")]
public class Prop_AndroidHardwareButtons : MonoBehaviour {
	/// <summary>
	/// The scene's instance, set in Awake. Listeners add themselves in their OnEnable, so this
	/// object must awake before them.
	/// </summary>
	public static Prop_AndroidHardwareButtons s_Instance;
	
	/// <summary>
	/// Called with the key code each time the back key goes down.
	/// </summary>
	private Action<KeyCode> hardwareBackButtonInputDelegate;
	
	#region Engine
	void Awake() {
		s_Instance = this;
	}
	
	void Update() {
		if(Input.GetKeyDown(KeyCode.Escape) && hardwareBackButtonInputDelegate != null)
			hardwareBackButtonInputDelegate(KeyCode.Escape);
	}
	#endregion
	
	#region Delegates
	public void AddHardwareBackButtonInputDelegate(Action<KeyCode> inputDelegate) {
		hardwareBackButtonInputDelegate += inputDelegate;
	}
	
	public void RemoveHardwareBackButtonInputDelegate(Action<KeyCode> inputDelegate) {
		hardwareBackButtonInputDelegate -= inputDelegate;
	}
	#endregion
}
