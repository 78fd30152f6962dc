/*
 * Keeps itself alive across scene loads and starts a coroutine that waits one second. It runs its
 * registration step each time the application resumes from pause; the listener and registration
 * methods have empty bodies.
 */
using UnityEngine;
using System.Collections;


public class PushNotifications : MonoBehaviour {
	public bool pushNotificationIsDev = true;

   	// Use this for initialization
	void Awake () {
		DontDestroyOnLoad(this);
		StartCoroutine(InitPushNotification(1));
	}

	void OnEnable(){
		EnableListeners();
	}
	
	void OnDisable(){
		DisableListeners();
	}

	/// <summary>
	/// Unity passes true when the app pauses and false when it resumes. Only the resume branch does
	/// any work.
	/// </summary>
	public void OnApplicationPause( bool theState ) {
		if(theState == true){
			
		}else{
			UrbanAirshipRegisterNotifications();
		}
	}
	
    private void EnableListeners() {
	}
    
	private void DisableListeners() {
    }


	public IEnumerator InitPushNotification(float theDelay){
		yield return new WaitForSeconds(theDelay);
	}


    private void UrbanAirshipRegisterNotifications(){
    }
}
