/*
 * Keeps one ItemStatsController alive across scenes, instantiating the prefab only when no
 * instance already exists.
 */
using UnityEngine;

public class ItemStatsManager : MonoBehaviour {

	public GameObject itemStatsCronterollerPrefab;

	void Awake () {
		ItemStatsController sc = FindObjectOfType( typeof(ItemStatsController) ) as ItemStatsController;

		if( sc != null ){
			return;
		}
		DontDestroyOnLoad( Instantiate( itemStatsCronterollerPrefab ) );
	}

}
