using System;
using System.IO;
using UnityEngine;
using Xunit;

public class TweenTests
{
	static GameHost NewHost()
	{
		return new GameHost(new StringWriter(), Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));
	}

	static MenuDirectorController Director(float easeTime)
	{
		MenuDirectorController director = Scenes.Make<MenuDirectorController>("MenuDirector");
		director.Target = Scenes.Make("CameraHolder").transform;
		director.easeType = Prop_EasingEquations.EaseType.easeInOutQuad;
		director.easeTime = easeTime;
		return director;
	}

	static void AssertAt(MenuDirectorController director, CharacterFocus part)
	{
		Assert.True(Vector3.Distance(director.cameraPositions[part], director.Target.localPosition) < 0.001f, "position " + director.Target.localPosition);
		Assert.True(Quaternion.Angle(Quaternion.Euler(director.cameraRotation[part]), director.Target.localRotation) < 0.1f, "rotation " + director.Target.localEulerAngles);
	}

	[Fact]
	public void FocusOnMovesAndTurnsTheCameraOverTheEaseTime()
	{
		GameHost host = NewHost();
		MenuDirectorController director = Director(0.5f);
		director.Target.localPosition = director.cameraPositions[CharacterFocus.Default];
		director.Target.localEulerAngles = director.cameraRotation[CharacterFocus.Default];
		director.FocusOn(CharacterFocus.Arms);
		host.Wait(0.25f);
		// Half way with easeInOutQuad: z from 5.25 to 4.4, the turn from 200 to 260 degrees.
		Assert.InRange(director.Target.localPosition.z, 4.7f, 4.95f);
		Assert.InRange(director.Target.localEulerAngles.y, 222f, 238f);
		host.Wait(0.3f);
		AssertAt(director, CharacterFocus.Arms);
	}

	[Fact]
	public void FocusOnStopsTheFocusStillRunning()
	{
		GameHost host = NewHost();
		MenuDirectorController director = Director(1f);
		director.FocusOn(CharacterFocus.Arms);
		host.Wait(0.2f);
		director.easeTime = 0.2f;
		director.FocusOn(CharacterFocus.Shoes);
		// Past the end of the first (slower) focus too: it must not pull the camera back to the arms.
		host.Wait(1.2f);
		AssertAt(director, CharacterFocus.Shoes);
	}

	[Fact]
	public void FocusOnWithNoEaseTimeIsThereAtOnce()
	{
		NewHost();
		MenuDirectorController director = Director(0f);
		director.FocusOn(CharacterFocus.Weapon);
		AssertAt(director, CharacterFocus.Weapon);
	}

	[Fact]
	public void ArrowMovesOnRealTimeWhileTimeIsFrozen()
	{
		GameHost host = NewHost();
		GameObject go = new GameObject("Arrow");
		go.SetActive(false);
		go.AddComponent<MeshRenderer>();
		ArrowAnimations arrow = go.AddComponent<ArrowAnimations>();
		arrow.positions = new[] { Vector3.zero, new Vector3(100f, 0f, 0f) };
		Time.timeScale = 0f;
		go.SetActive(true);
		// Shown at the start after startDelay; the move (rate 0.6 s) starts rate later, at 1.25 s.
		host.Wait(1f);
		Assert.True(go.renderer.enabled);
		Assert.Equal(0f, go.transform.localPosition.x);
		host.Wait(0.55f);
		Assert.InRange(go.transform.localPosition.x, 30f, 70f);
		host.Wait(0.5f);
		Assert.Equal(100f, go.transform.localPosition.x, 3);
	}
}
