/*
 * Holds the ordered fight items Game reads from a loader resource.
 */
using UnityEngine;

public class GameLoader : MonoBehaviour 
{
	public GameLoaderItem[] gameLoaderItems;
}
