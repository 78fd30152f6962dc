using UnityEngine;
using System.Collections;

/// <summary>
/// One fight location's viewpoints. Camera 0 is the view the fight opens on; rounds pick from the
/// others. The viewpoints do not render: the user camera flies to them and keeps which one it
/// reached as the rig's current camera.
/// </summary>
public class CameraRig : MonoBehaviour
{
	#region Declarations
	public Camera[] cameras;
	
	private int currentCamera = 0;
	#endregion
	
	private void Awake()
	{
		for (int i = 0; i < cameras.Length; i++)
		{
			cameras[i].enabled = false;
		}
	}
	
	// Switch off camera i of the rig.
	public void DeactivateCamera(int index)
	{
		cameras[index].enabled = false;
	}
	
	// The viewpoint the user camera is at (or flying to).
	public Camera GetCurrentCamera()
	{
		return cameras[currentCamera];
	}
	
	// Called by the user camera as it flies to a viewpoint.
	public void SetCurrentCamera(int index)
	{
		currentCamera = index;
	}
}
