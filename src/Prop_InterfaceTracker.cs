/*
 * Reports its transform's screen position through the main camera, dropping depth, and makes
 * AutoPosition a no-op.
 */
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/Tracker")]
public class Prop_InterfaceTracker : Prop_InterfaceItem {
	
		// #####################################################
		//  Properties
		// #####################################################	
	
		// Screen position of the tracked transform
		public override Vector2 Position {
				get { 			
						return Camera.main.WorldToScreenPoint(transform.position);
				}
		}
	
	public override void AutoPosition(){

	}	
}
