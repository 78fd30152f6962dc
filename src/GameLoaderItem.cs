/*
 * One fight: Fight picks the rig index, Enemy the enemy object.
 */
using UnityEngine;

[System.Serializable]
public class GameLoaderItem
{
	public int Fight;
	public GameObject Enemy;
}
