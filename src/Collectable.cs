/*
 * Handles a level pickup and remembers in PlayerPrefs whether it was taken. The key joins the
 * level index, notification type and CollectableID, so a pickup already taken is destroyed on
 * Awake. Collect shows a notification, adds the parsed amount as coins, and hides and removes the
 * object.
 */
using UnityEngine;

public class Collectable : MonoBehaviour {
	public MeshRenderer modelMesh;
	public string CollectableID;
	public bool isTutorial;
	public bool collectable = true;
	public AlertWindowManager.NotificationType notificationType = AlertWindowManager.NotificationType.Coins;
	
	void Awake () {		
		if (PlayerPrefs.HasKey("Collected_Collectable_" + Application.loadedLevel + "_" + notificationType.ToString() + "_"  + CollectableID)) 
		{
			// Example: level 2, Coins, ID "a" checks "Collected_Collectable_2_Coins_a".
			Destroy(gameObject);
		}
	}
	
	public void Collect(string amount) {
		if (collectable) {
			CollectableManager.ShowNotfication(notificationType, int.Parse(amount));
			
			// Tutorial pickups are never recorded, so they come back on each load.
			if (!isTutorial)
				PlayerPrefs.SetInt("Collected_Collectable_" + Application.loadedLevel + "_" + notificationType.ToString() + "_"  + CollectableID, 1);
			
			CollectableManager.CollectCoins(int.Parse(amount));
			
			collider.enabled = false;
			modelMesh.enabled = false;
			// Collider and mesh go off at once, and the object is destroyed after 0.5 seconds.
			Destroy(gameObject, 0.5f);
		} else if (!collectable) {
			// Here CollectableID itself is parsed as the shown value, so it must be an integer
			// string.
			CollectableManager.ShowNotfication(notificationType, int.Parse(CollectableID));
		}
	}
}
