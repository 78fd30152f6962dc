/*
 * Static helpers for pickups that share a cinematic camera found in Awake. CollectCoins adds to
 * the coin total saved under the profile's key. ShowNotfication pauses the camera and shows a
 * popup only for notes. OnCancel resumes the camera and raises CollectedItem.
 */
using UnityEngine;
using System;

public class CollectableManager : MonoBehaviour {
	public static Action CollectedItem = null;
	
	public static CinematicCamera cinematicCamera;
	public static float cameraSpeed;
	
	void Awake () {
		cinematicCamera = FindObjectOfType(typeof(CinematicCamera)) as CinematicCamera;
	}
	
	/// <summary>
	/// Only direct children are touched; deeper descendants keep their collider state.
	/// </summary>
	public void TurnOn () {
		foreach (Transform c in transform) {
			c.gameObject.collider.enabled = true;
		}
	}
	public void TurnOff () {
		foreach (Transform c in transform) {
			c.gameObject.collider.enabled = false;
		}
	}
	
	public static void CollectCoins(int amount) {
		DataToBeSaved busData = new DataToBeSaved();
			
		// The add and save below run whether or not loading returns true.
		if (Prop_SaveSystem.loadData<DataToBeSaved>(out busData, "StatPoints_" + Profile.ID)) {
		
		}
		
		busData.coins = busData.coins + amount;
		Prop_SaveSystem.saveData<DataToBeSaved>(busData, "StatPoints_" + Profile.ID);
	}

	public static void ShowNotfication(AlertWindowManager.NotificationType notificationType, int amount) {
		cinematicCamera.Pause(true);
		
		// Coin pickups skip the popup, so OnCancel runs immediately and the camera resumes in the
		// same call.
		if (notificationType == AlertWindowManager.NotificationType.Note)
			AlertWindowManager.ShowNotification(notificationType, amount, OnCancel);
		else
			OnCancel();
	}
	
	private static void OnCancel() {
		cinematicCamera.Pause(false);
		
		// CollectedItem fires once per closed notification or coin pickup, after the camera
		// resumes.
		if (CollectedItem != null)
			CollectedItem();
	}
}
