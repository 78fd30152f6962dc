/*
 * Moves and rotates a target transform to a preset local position and rotation for each
 * CharacterFocus value, easing with the configured type and time. FocusOn stops any running
 * position and rotation animations first, so a new focus never competes with an old tween over the
 * same transform.
 */
using UnityEngine;
using System.Collections.Generic;
using Prop_Animation;

public class MenuDirectorController : MonoBehaviour 
{
	public Transform Target;

	private Prop_Animator positionAnimator;
	private Prop_Animator rotationAnimator;

	public Prop_EasingEquations.EaseType easeType;
	public float easeTime;
	
	/// <summary>
	/// A focus value missing from this table makes FocusOn throw KeyNotFoundException. Belts,
	/// Chest, Head and Pants share Default's position, while Shoes pulls back to z = 6 and rises to
	/// y = -0.38.
	/// </summary>
	public Dictionary<CharacterFocus, Vector3> cameraPositions = new Dictionary<CharacterFocus, Vector3>
	{
		{CharacterFocus.Default, new Vector3(0.5f, -1.2f, 5.25f)},
		{CharacterFocus.Arms, new Vector3(0.45f, -1.2f, 4.4f)},
		{CharacterFocus.Belts, new Vector3(0.5f, -1.2f, 5.25f)},
		{CharacterFocus.Chest, new Vector3(0.5f, -1.2f, 5.25f)},
		{CharacterFocus.Shoes, new Vector3(0.53f, -0.38f, 6f)},
		{CharacterFocus.Weapon, new Vector3(0.42f, -0.92f, 4.6f)},
		{CharacterFocus.Head, new Vector3(0.5f, -1.2f, 5.25f)},
		{CharacterFocus.Pants, new Vector3(0.5f, -1.2f, 5.25f)}
	};

	/// <summary>
	/// Only the y angle varies; Arms, for example, turns 60 degrees past Default's 200.
	/// </summary>
	public Dictionary<CharacterFocus, Vector3> cameraRotation = new Dictionary<CharacterFocus, Vector3>
	{
		{CharacterFocus.Default, new Vector3(0.0f, 200.0f, 0.0f)},
		{CharacterFocus.Arms, new Vector3(0.0f, 260.0f, 0.0f)},
		{CharacterFocus.Belts, new Vector3(0.0f, 200.0f, 0.0f)},
		{CharacterFocus.Chest, new Vector3(0.0f, 200.0f, 0.0f)},
		{CharacterFocus.Weapon,	new Vector3(0.0f, 181.18f, 0.0f)},
		{CharacterFocus.Head, new Vector3(0.0f, 245.36f, 0.0f)},
		{CharacterFocus.Shoes, new Vector3(0.0f, 200.0f, 0.0f)},
		{CharacterFocus.Pants, new Vector3(0.0f, 187.26f, 0.0f)}
	};

	public void FocusOn(CharacterFocus bodypart)
	{
		if (positionAnimator != null)		
			positionAnimator.AnimationControl.Stop();
		
		if (rotationAnimator != null)
			rotationAnimator.AnimationControl.Stop();
		
		positionAnimator = Target.MoveToLocal(cameraPositions[bodypart], easeTime, easeType);
		
		rotationAnimator = Target.RotateToLocal(cameraRotation[bodypart], easeTime, easeType);
	}
}
