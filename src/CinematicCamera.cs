using UnityEngine;
using System.Collections;

/// <summary>
/// The opening fly-through: the camera travels along its path over the duration. When it ends, or
/// is skipped with EndEarly, it switches off and starts the pre-fight (Game.SetPreFightMode), once.
/// </summary>
public class CinematicCamera : MonoBehaviour
{
	#region Declarations
	// The fly-through's points, in order.
	public Transform[] path;
	
	// Seconds the fly-through takes.
	public float duration = 8.0f;
	
	private Camera myCamera;
	private Game game;
	private bool playing;
	private bool paused;
	#endregion
	
	private void Awake()
	{
		myCamera = GetComponent<Camera>();
		game = FindObjectOfType(typeof(Game)) as Game;
	}
	
	/// <summary>
	/// Starts the fly-through after delay seconds.
	/// </summary>
	public void DoCamera(float delay)
	{
		playing = true;
		paused = false;
		myCamera.enabled = true;
		StartCoroutine("FlyThrough", delay);
	}
	private IEnumerator FlyThrough(float delay)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		float t = 0f;
		while (t < duration)
		{
			if (path.Length > 0)
			{
				float along = t / duration * (path.Length - 1);
				int from = Mathf.Min(Mathf.FloorToInt(along), path.Length - 1);
				int to = Mathf.Min(from + 1, path.Length - 1);
				transform.position = Vector3.Lerp(path[from].position, path[to].position, along - from);
				transform.rotation = Quaternion.Slerp(path[from].rotation, path[to].rotation, along - from);
			}
			yield return null;
			if (!paused)
			{
				t += Time.deltaTime;
			}
		}
		Finish();
	}
	
	// Skip the rest of the fly-through.
	public void EndEarly()
	{
		StopCoroutine("FlyThrough");
		Finish();
	}
	
	// Hold the fly-through while a popup shows.
	public void Pause(bool paused)
	{
		this.paused = paused;
	}
	
	private void Finish()
	{
		if (!playing)
		{
			return;
		}
		playing = false;
		Debug.Log("Fly-through ends");
		myCamera.enabled = false;
		game.SetPreFightMode();
	}
}
