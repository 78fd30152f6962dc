/*
 * Pulses the loading object's alpha in and out once a second while PauseMenu.IsLoading is true,
 * then hides it and fades in the next object. Every enable restarts this sequence from a hidden,
 * transparent state.
 */
using UnityEngine;
using System.Collections;
using Prop_Animation;

public class NextButtonLoadingHandler : MonoBehaviour 
{
	public GameObject next;
	public GameObject loading;
	
	private void Awake() 
	{
		Reset();
	}
	
	private void OnEnable()
	{
		AnimateShowLoading();
	}
	
	/// <summary>
	/// A duration of 0 is passed so both objects become transparent before they are deactivated.
	/// </summary>
	private void Reset()
	{
		loading.RecursiveMaterialColorTo(new Color(0.5f, 0.5f, 0.5f, 0.0f), 0.0f);
		loading.SetActive(false);
		
		next.RecursiveMaterialColorTo(new Color(0.5f, 0.5f, 0.5f, 0.0f), 0.0f);
		next.SetActive(false);
	}
	
	public void AnimateShowLoading()
	{
		// Stopping by name before restarting keeps only one pulse loop running.
		StopCoroutine("AnimateLoading");
		Reset();
		
		StartCoroutine("AnimateLoading");
	}
	
	IEnumerator AnimateLoading()
	{
		// Waits until the end of the frame before the first IsLoading check.
		yield return new WaitForEndOfFrame();
		
		while (PauseMenu.IsLoading)
		{
			loading.SetActive(true);
			loading.RecursiveMaterialColorTo(new Color(0.5f, 0.5f, 0.5f, 1.0f), 0.5f);
			
			yield return new WaitForSeconds(0.5f);
			
			loading.RecursiveMaterialColorTo(new Color(0.5f, 0.5f, 0.5f, 0.0f), 0.5f);
			
			yield return new WaitForSeconds(0.5f);
		}
		
		loading.SetActive(false);
		
		next.SetActive(true);
		next.RecursiveMaterialColorTo(new Color(0.5f, 0.5f, 0.5f, 1.0f), 0.5f);
	}
}
