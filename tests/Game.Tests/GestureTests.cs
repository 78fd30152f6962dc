using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// The game's gesture manager and recognizers, driven by the host's input.
public class GestureTests
{
	GameHost host;
	GameObject target;
	readonly List<string> messages = new List<string>();

	/// Records the touch messages the manager sends to the target's collider.
	public class TouchMessages : MonoBehaviour
	{
		public List<string> seen;
		void OnPress() { seen.Add("OnPress"); }
		void OnRelease() { seen.Add("OnRelease"); }
		void OnDragOut() { seen.Add("OnDragOut"); }
		void OnReleaseOutside() { seen.Add("OnReleaseOutside"); }
	}

	/// As a scene has it: a GUI camera (screen pixel = world point + (512, 384)), the gesture manager
	/// raycasting through it with the given mask, and a 200 x 200 box at the screen centre carrying the
	/// recognizer. One frame runs so that the manager takes the recognizer in.
	T Setup<T>(int mask = -1, int layer = 0) where T : Prop_GestureRecognizer
	{
		host = new GameHost(new StringWriter(), Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));
		Camera cam = Scenes.Make<Camera>("GUICamera");
		cam.orthographic = true;
		cam.orthographicSize = 384;
		Prop_GestureManager manager = Scenes.Make<Prop_GestureManager>("GestureManager");
		manager.raycastCameras.Add(cam);
		manager.layerMasks.Add(mask);
		manager.TouchTrackCount = 2;
		target = Scenes.Make("Target", null, typeof(BoxCollider), typeof(TouchMessages), typeof(T));
		target.transform.position = new Vector3(0, 0, 10);
		target.transform.localScale = new Vector3(200, 200, 1);
		target.layer = layer;
		target.GetComponent<TouchMessages>().seen = messages;
		T recognizer = target.GetComponent<T>();
		recognizer.requireCollision = true;
		host.Frames(1);
		return recognizer;
	}

	/// The states the recognizer's handler is called with, in order.
	static List<Prop_GestureRecognizerState> Record(Prop_GestureRecognizer r)
	{
		List<Prop_GestureRecognizerState> seen = new List<Prop_GestureRecognizerState>();
		r.gestureRecognizerEventHandler += g => seen.Add(g.state);
		return seen;
	}

	[Fact]
	public void DragGivesPanTranslation()
	{
		Prop_PanGestureRecognizer pan = Setup<Prop_PanGestureRecognizer>();
		List<Prop_GestureRecognizerState> states = Record(pan);
		host.Command("swipe 512 384 662 334 0.25");
		Assert.Equal(Prop_GestureRecognizerState.Began, states.First());
		Assert.Contains(Prop_GestureRecognizerState.Changed, states);
		Assert.Equal(Prop_GestureRecognizerState.Ended, states.Last());
		Assert.Equal(new Vector2(150, -50), pan.translation);
		// The drag left the box (it ends 150 px right of the centre), and the box was told so.
		Assert.Equal(new[] { "OnPress", "OnDragOut", "OnReleaseOutside" }, messages);
	}

	[Fact]
	public void TwoTouchesGivePinchScaleAndRotationAngle()
	{
		Prop_PinchGestureRecognizer pinch = Setup<Prop_PinchGestureRecognizer>();
		pinch.requireCollision = false;
		Prop_RotationGestureRecognizer rotation = target.AddComponent<Prop_RotationGestureRecognizer>();
		host.Frames(1);
		List<Prop_GestureRecognizerState> pinchStates = Record(pinch), rotationStates = Record(rotation);
		// From 200 px apart side by side to 400 px apart one above the other: twice as far, a quarter
		// turn counterclockwise.
		host.Touches(new[] { new Vector2(612, 384), new Vector2(412, 384) }, new[] { new Vector2(512, 584), new Vector2(512, 184) }, 0.5f);
		Assert.Equal(Prop_GestureRecognizerState.Ended, pinchStates.Last());
		Assert.Equal(2f, pinch.scale, 3);
		Assert.Equal(Prop_GestureRecognizerState.Ended, rotationStates.Last());
		Assert.Equal(-90f, rotation.rotation, 2);
	}

	[Fact]
	public void RotationAcrossTheNegativeXAxisIsASmallTurn()
	{
		Prop_RotationGestureRecognizer rotation = Setup<Prop_RotationGestureRecognizer>();
		rotation.requireCollision = false;
		List<float> deltas = new List<float>();
		rotation.gestureRecognizerEventHandler += g => deltas.Add(rotation.deltaRotation);
		// The second finger 200 px to the right; the first moves from 10 px above its line to 10 px
		// below: a turn of about 5.7 degrees counterclockwise.
		host.Touches(new[] { new Vector2(412, 394), new Vector2(612, 384) }, new[] { new Vector2(412, 374), new Vector2(612, 384) }, 0.5f);
		Assert.Equal(-5.72f, rotation.rotation, 2);
		Assert.All(deltas, d => Assert.InRange(d, -1f, 0f));
	}

	[Fact]
	public void PressLengthDecidesHoldAndLongPress()
	{
		Prop_HoldGestureRecognizer hold = Setup<Prop_HoldGestureRecognizer>();
		Prop_LongPressGestureRecognizer longPress = target.AddComponent<Prop_LongPressGestureRecognizer>();
		longPress.requireCollision = true;
		host.Frames(1);
		List<Prop_GestureRecognizerState> holdStates = Record(hold), longStates = Record(longPress);

		host.Command("tap 512 384");
		Assert.Equal(new[] { Prop_GestureRecognizerState.Began, Prop_GestureRecognizerState.Ended }, holdStates);
		Assert.Empty(longStates);
		Assert.Equal(new[] { "OnPress", "OnRelease" }, messages);

		host.Command("hold 512 384 1");
		Assert.Equal(Prop_GestureRecognizerState.Began, longStates.First());
		Assert.Equal(Prop_GestureRecognizerState.Ended, longStates.Last());

		longStates.Clear();
		host.Command("swipe 512 384 592 384 1");
		// Past 40 px it fails (and, the finger still down, is taken up and fails again); it never ends.
		Assert.Equal(Prop_GestureRecognizerState.Began, longStates.First());
		Assert.Contains(Prop_GestureRecognizerState.Failed, longStates);
		Assert.DoesNotContain(Prop_GestureRecognizerState.Ended, longStates);
	}

	[Fact]
	public void ObjectOutsideTheManagersMaskGetsNoTouch()
	{
		Prop_HoldGestureRecognizer hold = Setup<Prop_HoldGestureRecognizer>(1 << 0, LayerMask.NameToLayer("HUD"));
		List<Prop_GestureRecognizerState> states = Record(hold);
		host.Command("tap 512 384");
		Assert.Empty(states);
		Assert.Empty(messages);

		target.layer = 0;
		host.Command("tap 512 384");
		Assert.Equal(Prop_GestureRecognizerState.Ended, states.Last());
	}
}
