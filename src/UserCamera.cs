using UnityEngine;
using System.Collections;

/// <summary>
/// The camera the user sees the fight through. In pre-fight it stands pulled back from the rig's
/// first viewpoint and can be panned by dragging (raising PannedCamera); FlyTo moves it to one of
/// a rig's viewpoints; hits shake it.
/// </summary>
public class UserCamera : MonoBehaviour
{
	#region Declarations
	/// <summary>
	/// Raised when the user pans the camera.
	/// </summary>
	public static System.Action PannedCamera;
	
	public Game game;
	
	// The pre-fight pose: this far behind and above the rig's first viewpoint.
	public float pullBack = 2.0f;
	public float rise = 0.5f;
	
	// Panning: degrees per dragged pixel, and at most this far either way.
	public float panSpeed = 0.1f;
	public float maxPan = 30.0f;
	
	// Seconds a fly-to takes.
	public float flyTime = 1.0f;
	
	private Camera myCamera;
	private bool allowPanning;
	private float pan;
	private Vector3 lastMouse;
	private Vector3 homePosition;
	private Quaternion homeRotation;
	private Vector3 shakeOffset;
	#endregion
	
	private void Awake()
	{
		myCamera = GetComponent<Camera>();
	}
	
	#region Activation
	// On for the pre-fight, which may be panned (the tutorial's pre-fight has no pre-fight view to allow it).
	public void Activate()
	{
		myCamera.enabled = true;
		AllowPanning(true);
	}
	
	public void Deactivate()
	{
		myCamera.enabled = false;
		allowPanning = false;
	}
	
	public void AllowPanning(bool allow)
	{
		allowPanning = allow;
		lastMouse = Input.mousePosition;
	}
	#endregion
	
	#region Poses
	/// <summary>
	/// Takes the pre-fight pose for the rig and goes there.
	/// </summary>
	public void SetNextCamera(int rig)
	{
		Transform view = game.rigs[rig].cameras[0].transform;
		homePosition = view.position - view.forward * pullBack + Vector3.up * rise;
		homeRotation = view.rotation;
		MoveCamBack();
	}
	
	// Back to the pre-fight pose.
	public void MoveCamBack()
	{
		StopCoroutine("Shake");
		shakeOffset = Vector3.zero;
		pan = 0f;
		transform.position = homePosition;
		transform.rotation = homeRotation;
	}
	
	/// <summary>
	/// Flies to viewpoint cam of rig; done when it is there.
	/// </summary>
	public IEnumerator FlyTo(int rig, int cam)
	{
		game.rigs[rig].SetCurrentCamera(cam);
		Debug.Log("Camera flies to " + game.rigs[rig].cameras[cam].name);
		Transform view = game.rigs[rig].cameras[cam].transform;
		Vector3 fromPosition = transform.position - shakeOffset;
		Quaternion fromRotation = transform.rotation;
		for (float t = 0f; t < flyTime; t += Time.deltaTime)
		{
			float k = Mathf.SmoothStep(0f, 1f, t / flyTime);
			transform.position = Vector3.Lerp(fromPosition, view.position, k) + shakeOffset;
			transform.rotation = Quaternion.Slerp(fromRotation, view.rotation, k);
			yield return null;
		}
		transform.position = view.position + shakeOffset;
		transform.rotation = view.rotation;
	}
	#endregion
	
	#region Panning and shaking
	private void Update()
	{
		if (!allowPanning || !myCamera.enabled)
		{
			return;
		}
		if (Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0))
		{
			float dx = Input.mousePosition.x - lastMouse.x;
			if (dx != 0f)
			{
				float newPan = Mathf.Clamp(pan + dx * panSpeed, -maxPan, maxPan);
				transform.RotateAround(transform.position, Vector3.up, newPan - pan);
				pan = newPan;
				if (PannedCamera != null)
				{
					PannedCamera();
				}
			}
		}
		lastMouse = Input.mousePosition;
	}
	
	/// <summary>
	/// Shakes after delay seconds, starting at intensity and losing decay each frame.
	/// </summary>
	public void ShakeCamera(float intensity, float decay, float delay)
	{
		StopCoroutine("Shake");
		transform.position -= shakeOffset;
		shakeOffset = Vector3.zero;
		StartCoroutine("Shake", new float[] { intensity, decay, delay });
	}
	private IEnumerator Shake(float[] args)
	{
		yield return new WaitForSeconds(args[2]);
		for (float amount = args[0]; amount > 0f; amount -= args[1])
		{
			transform.position -= shakeOffset;
			shakeOffset = Random.insideUnitSphere * amount;
			transform.position += shakeOffset;
			yield return null;
		}
		transform.position -= shakeOffset;
		shakeOffset = Vector3.zero;
	}
	#endregion
}
