using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// The UI framework's input side: recognizers, controls and the back key, driven by the host's input.
public class InterfaceInputTests
{
	readonly GameHost host = new GameHost(new StringWriter(), Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));

	/// A GUI camera whose world units are screen pixels, as the framework's controls expect.
	static Camera GuiCamera()
	{
		Camera cam = Scenes.Make<Camera>("GUI Camera");
		cam.tag = "MainCamera";
		cam.orthographic = true;
		cam.orthographicSize = Screen.height / 2f;
		cam.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, -500f);
		return cam;
	}

	/// The camera, then the objects, then the gesture manager; one frame runs their Start.
	void Scene(System.Action build)
	{
		GuiCamera();
		build();
		Scenes.Make<Prop_GestureManager>("Manager");
		host.Frames(1);
	}

	static List<Prop_GestureRecognizerState> Record(Prop_GestureRecognizer r)
	{
		List<Prop_GestureRecognizerState> seen = new List<Prop_GestureRecognizerState>();
		r.gestureRecognizerEventHandler += g => seen.Add(g.state);
		return seen;
	}

	[Fact]
	public void TapAndSwipeOnOneObjectTellEachOtherApart()
	{
		Prop_TapGestureRecognizer tap = null;
		Prop_SwipeGestureRecognizerWithAngle swipe = null;
		Scene(() =>
		{
			GameObject player = Scenes.Make("Player");
			swipe = player.AddComponent<Prop_SwipeGestureRecognizerWithAngle>();
			tap = player.AddComponent<Prop_TapGestureRecognizer>();
		});
		List<Prop_GestureRecognizerState> taps = Record(tap), swipes = Record(swipe);

		host.Tap(500, 400);
		Assert.Contains(Prop_GestureRecognizerState.Ended, taps);
		Assert.DoesNotContain(Prop_GestureRecognizerState.Ended, swipes);

		taps.Clear(); swipes.Clear();
		host.Swipe(new Vector2(500, 400), new Vector2(700, 400), 0.2f);
		Assert.DoesNotContain(Prop_GestureRecognizerState.Ended, taps);
		Assert.Contains(Prop_GestureRecognizerState.Failed, taps);
		Assert.Contains(Prop_GestureRecognizerState.Ended, swipes);

		// A press held past half a second is neither.
		taps.Clear(); swipes.Clear();
		host.Hold(500, 400, 1f);
		Assert.DoesNotContain(Prop_GestureRecognizerState.Ended, taps);
		Assert.DoesNotContain(Prop_GestureRecognizerState.Ended, swipes);
	}

	[Fact]
	public void SwipeTellsItsDirectionAndAngle()
	{
		Dictionary<Prop_SwipeGestureRecognizer.SwipeDirection, int> ended = new Dictionary<Prop_SwipeGestureRecognizer.SwipeDirection, int>();
		Prop_SwipeGestureRecognizerWithAngle angle = null;
		List<float> angles = new List<float>();
		Scene(() =>
		{
			GameObject scroll = Scenes.Make("Scroll");
			foreach (Prop_SwipeGestureRecognizer.SwipeDirection d in System.Enum.GetValues(typeof(Prop_SwipeGestureRecognizer.SwipeDirection)))
			{
				Prop_SwipeGestureRecognizer s = scroll.AddComponent<Prop_SwipeGestureRecognizer>();
				s.direction = d;
				ended[d] = 0;
				s.gestureRecognizerEventHandler += g => { if (g.state == Prop_GestureRecognizerState.Ended) ended[s.direction]++; };
			}
			angle = scroll.AddComponent<Prop_SwipeGestureRecognizerWithAngle>();
			angle.gestureRecognizerEventHandler += g => { if (g.state == Prop_GestureRecognizerState.Ended) angles.Add(angle.actualAngle); };
		});

		// Screen y grows upward: a finger moving up the screen is Up, at -90 degrees (270, Player's up sector).
		host.Swipe(new Vector2(500, 200), new Vector2(520, 500), 0.2f);
		Assert.Equal(1, ended[Prop_SwipeGestureRecognizer.SwipeDirection.Up]);
		Assert.Equal(1, ended.Values.Sum());
		Assert.InRange(angles[0], -95f, -85f);

		host.Swipe(new Vector2(600, 400), new Vector2(300, 300), 0.2f);
		Assert.Equal(1, ended[Prop_SwipeGestureRecognizer.SwipeDirection.Left]);
		Assert.InRange(angles[1], 115f, 225f);

		host.Swipe(new Vector2(500, 500), new Vector2(510, 300), 0.2f);
		Assert.Equal(1, ended[Prop_SwipeGestureRecognizer.SwipeDirection.Down]);
		Assert.InRange(angles[2], 45f, 115f);

		// Too short, and too slow: no swipe either way.
		host.Swipe(new Vector2(500, 400), new Vector2(530, 400), 0.2f);
		host.Swipe(new Vector2(500, 400), new Vector2(800, 400), 1.5f);
		Assert.Equal(0, ended[Prop_SwipeGestureRecognizer.SwipeDirection.Right]);
		Assert.Equal(3, angles.Count);
	}

	[Fact]
	public void PlainButtonSendsItsMessageOnATapNotWhenThePressSlidesOff()
	{
		Receiver receiver = null;
		Prop_InterfaceButton button = null;
		Scene(() =>
		{
			Scenes.Make<Prop_AtlasManager>("Atlas Manager");
			receiver = Scenes.Make<Receiver>("Receiver");
			GameObject go = Scenes.Make("Buy Button");
			go.transform.position = new Vector3(300, 200, 0);
			button = go.AddComponent<Prop_InterfaceButton>();
			button.SetAtlasNameAtIndex("InventoryMenu/Arrows", 0);
			button.SetAtlasNameAtIndex("InventoryMenu/Arrows", 1);
			button.SetAtlasNameAtIndex("InventoryMenu/checkmark", 2);
			button.SetAtlasNameAtIndex("InventoryMenu/Arrows_Disabled", 3);
			button.AnchorPoint = AnchorPoint.MiddleMiddle;
			button.ScriptToCall = receiver.gameObject;
			button.MethodToRun = "Clicked";
			button.VariableToPass = "coins";
		});

		Assert.True(host.Press("Buy Button"));
		Assert.Equal(new[] { "coins" }, receiver.got);
		Assert.Equal(Prop_GuiControlState.Normal, button.State);

		// Pressed, the button shows its Active frame (checkmark, 48 wide); slid off, it sends nothing, also
		// when its recognizer takes the young touch again just before the lift.
		Input.SetMouse(new Vector3(300, 200, 0), true);
		host.Frames(2);
		Assert.Equal(48f, button.Size.x);
		host.Swipe(new Vector2(300, 200), new Vector2(300, 450), 0.2f);
		Assert.Single(receiver.got);
		Assert.Equal(Prop_GuiControlState.Normal, button.State);

		// Disabled, it ignores taps.
		button.State = Prop_GuiControlState.Disabled;
		host.Frames(1);
		host.Tap(300, 200);
		Assert.Single(receiver.got);
	}

	[Fact]
	public void SliderValueFollowsAPanAcrossIt()
	{
		Prop_InterfaceSlider slider = null;
		List<float> changes = new List<float>();
		Scene(() =>
		{
			Scenes.Make<Prop_AtlasManager>("Atlas Manager");
			GameObject go = Scenes.Make("Volume");
			go.transform.position = new Vector3(512, 300, 0);
			slider = go.AddComponent<Prop_InterfaceSlider>();
			slider.SetAtlasNameAtIndex("InventoryMenu/experience_bar_fg", 0);
			slider.SetAtlasNameAtIndex("InventoryMenu/experience_bar_bg", 1);
			slider.SetAtlasNameAtIndex("InventoryMenu/checkmark", 2);
			slider.AnchorPoint = AnchorPoint.MiddleMiddle;
			slider.valueChanged = s => changes.Add(s.SliderValue);
		});

		// Track 256 wide, thumb 48: the thumb travels +-104 about the centre, so x +52 is 0.75.
		host.Swipe(new Vector2(512, 300), new Vector2(564, 300), 0.2f);
		Assert.Equal(0.75f, slider.SliderValue, 3);
		Assert.Equal(0.75f, changes[changes.Count - 1], 3);

		// Past the end it stops at 1; a pan that starts off the slider does nothing.
		host.Swipe(new Vector2(512, 300), new Vector2(900, 300), 0.2f);
		Assert.Equal(1f, slider.SliderValue, 3);
		host.Swipe(new Vector2(512, 500), new Vector2(300, 300), 0.2f);
		Assert.Equal(1f, slider.SliderValue, 3);
	}

	[Fact]
	public void SliderThumbSitsAtItsValueOnEachRedisplay()
	{
		Prop_InterfaceSlider slider = null;
		Prop_InterfaceSliderWithRotation rotated = null;
		Scene(() =>
		{
			Scenes.Make<Prop_AtlasManager>("Atlas Manager");
			slider = Scenes.Make<Prop_InterfaceSlider>("Volume");
			slider.SetAtlasNameAtIndex("InventoryMenu/experience_bar_fg", 0);
			slider.SetAtlasNameAtIndex("InventoryMenu/experience_bar_bg", 1);
			slider.SetAtlasNameAtIndex("InventoryMenu/checkmark", 2);
			// Set before Start, while the travel range is not known yet.
			slider.SliderValue = 0.25f;
			rotated = Scenes.Make<Prop_InterfaceSliderWithRotation>("Music");
			rotated.SetAtlasNameAtIndex("InventoryMenu/experience_bar_fg", 0);
			rotated.SetAtlasNameAtIndex("InventoryMenu/experience_bar_bg", 1);
			rotated.SetAtlasNameAtIndex("InventoryMenu/checkmark", 2);
			rotated.Size = new Vector2(200, 32);
			rotated.thumbSize = new Vector2(48, 48);
			rotated.thumbOffset = new Vector2(5, 3);
		});

		// Travel +-104: a quarter puts the thumb, and the fill's cut on a redisplay, at x -52.
		Assert.Equal(-52f, slider.transform.Find("Container/Thumb").localPosition.x, 3);
		slider.UpdateDisplay();
		Assert.Equal(-52f, slider.transform.Find("Container/MinimumTrack").GetComponent<MeshFilter>().sharedMesh.vertices[1].x, 3);

		// The offset is added once, however often the slider is redisplayed.
		rotated.UpdateDisplay();
		Assert.Equal(new Vector3(5, 3, -10), rotated.transform.Find("Container/Thumb").localPosition);
	}

	[Fact]
	public void ScrollAreaFollowsAPanAndBouncesBack()
	{
		Prop_InterfaceScrollArea area = null;
		int scrolled = 0;
		Scene(() =>
		{
			GameObject go = Scenes.Make("List");
			go.transform.position = new Vector3(512, 384, 0);
			area = go.AddComponent<Prop_InterfaceScrollArea>();
			area.AnchorPoint = AnchorPoint.MiddleMiddle;
			area.Size = new Vector2(400, 300);
			area.ScrollSize = new Vector2(400, 900);
			area.ScrollsHorizontally = false;
			area.scrollAreaDidScroll = a => scrolled++;
		});
		Vector3 origin = area.Scroller.localPosition;
		Assert.Equal(new Vector3(-200, 150, 0), origin);

		// Pulled down past the top, it stretches out and springs back to 0.
		host.Swipe(new Vector2(512, 480), new Vector2(512, 200), 0.2f);
		host.Wait(0.05f);
		Assert.True(area.Offset.y < 0f);
		host.Wait(3f);
		Assert.InRange(area.Offset.y, -1f, 0.5f);

		// Dragged up 100 px: the content follows the finger while held.
		Input.SetMouse(new Vector3(512, 300, 0), true);
		host.Frames(1);
		for (int y = 320; y <= 400; y += 20)
		{
			Input.SetMouse(new Vector3(512, y, 0), true);
			host.Frames(1);
		}
		Assert.True(scrolled > 0);
		Assert.InRange(area.Offset.y, 75f, 100f);
		Assert.Equal(origin.y + area.Offset.y, area.Scroller.localPosition.y, 3);
		Assert.Equal(0f, area.Offset.x);

		// Released, it glides on, past its end (600), and settles back there.
		float released = area.Offset.y;
		Input.SetMouse(new Vector3(512, 400, 0), false);
		host.Wait(1f);
		Assert.True(area.Offset.y > released + 100f);
		host.Wait(5f);
		Assert.InRange(area.Offset.y, 599f, 600.1f);
	}

	[Fact]
	public void ScrollAreaWithItsRecognizerSetScrollsAndGoesBackToTop()
	{
		Prop_InterfaceScrollArea area = null;
		Scene(() =>
		{
			GameObject go = Scenes.Make("List");
			go.transform.position = new Vector3(512, 384, 0);
			area = go.AddComponent<Prop_InterfaceScrollArea>();
			// As a saved prefab has it: the recognizer already in the area's serialized field.
			typeof(Prop_InterfaceScrollArea).GetField("_panRecognizer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.SetValue(area, go.AddComponent<Prop_PanGestureRecognizer>());
			area.AnchorPoint = AnchorPoint.MiddleMiddle;
			area.Size = new Vector2(400, 300);
			area.ScrollSize = new Vector2(400, 900);
			area.ScrollsHorizontally = false;
		});

		// Dragged up 100 px, the content follows the finger.
		Input.SetMouse(new Vector3(512, 300, 0), true);
		host.Frames(1);
		for (int y = 320; y <= 400; y += 20)
		{
			Input.SetMouse(new Vector3(512, y, 0), true);
			host.Frames(1);
		}
		Input.SetMouse(new Vector3(512, 400, 0), false);
		host.Frames(1);
		Assert.InRange(area.Offset.y, 75f, 100f);

		// Back to the top, the scroller sits at the area's top left again, where it started.
		area.ScrollToTop();
		host.Frames(1);
		Assert.Equal(Vector2.zero, area.Offset);
		Assert.Equal(new Vector3(-200, 150, 0), area.Scroller.localPosition);
	}

	[Fact]
	public void JoyStickAxisFollowsTheHeldTouch()
	{
		Prop_InterfaceJoyStick stick = null;
		Scene(() =>
		{
			Scenes.Make<Prop_AtlasManager>("Atlas Manager");
			GameObject go = Scenes.Make("Stick");
			go.transform.position = new Vector3(200, 200, 0);
			stick = go.AddComponent<Prop_InterfaceJoyStick>();
			stick.SetAtlasNameAtIndex("InventoryMenu/inventory_item_background", 0);
			stick.SetAtlasNameAtIndex("InventoryMenu/Arrows", 1);
			stick.AnchorPoint = AnchorPoint.MiddleMiddle;
			// Set smaller than the 128 px base artwork it takes on.
			stick.Size = new Vector2(64, 64);
		});
		Assert.Equal(new Vector2(128, 128), stick.Size);

		// Pressed 50 px right of the centre, on the drawn base; at 32 px up it is half way out.
		Input.SetMouse(new Vector3(250, 200, 0), true);
		host.Frames(1);
		foreach (float y in new[] { 210f, 220f, 232f })
		{
			Input.SetMouse(new Vector3(200, y, 0), true);
			host.Frames(1);
		}
		Assert.Equal(0f, stick.Axis.x, 3);
		Assert.Equal(0.5f, stick.Axis.y, 3);

		// Beyond the rim the axis stays at length 1; released, the stick recentres.
		Input.SetMouse(new Vector3(400, 200, 0), true);
		host.Frames(1);
		Assert.Equal(1f, stick.Axis.magnitude, 3);
		Assert.Equal(1f, stick.Axis.x, 3);
		Input.SetMouse(new Vector3(400, 200, 0), false);
		host.Frames(1);
		Assert.Equal(Vector2.zero, stick.Axis);
	}

	[Fact]
	public void TouchPadSendsOffWhileHeldAndOnWhenTapped()
	{
		Receiver receiver = null;
		Prop_InterfaceTouchPad pad = null;
		Scene(() =>
		{
			Scenes.Make<Prop_AtlasManager>("Atlas Manager");
			receiver = Scenes.Make<Receiver>("Receiver");
			GameObject go = Scenes.Make("Pad");
			go.transform.position = new Vector3(700, 300, 0);
			pad = go.AddComponent<Prop_InterfaceTouchPad>();
			for (int i = 0; i < 4; i++) pad.SetAtlasNameAtIndex("InventoryMenu/inventory_item_background", i);
			pad.AnchorPoint = AnchorPoint.MiddleMiddle;
			pad.ScriptToCall = receiver.gameObject;
			pad.MethodToRunOn = "On";
			pad.VariableToPassOn = "1";
			pad.MethodToRunOff = "Off";
			pad.VariableToPassOff = "0";
		});

		host.Press("Pad");
		Assert.Equal(new[] { "off 0", "on 1" }, receiver.got);

		// Held, it says Off each frame; pressed at the edge and dragged away, it fails back to Normal with no On.
		receiver.got.Clear();
		host.Swipe(new Vector2(740, 300), new Vector2(900, 300), 0.2f);
		Assert.DoesNotContain("on 1", receiver.got);
		Assert.True(receiver.got.Count > 2);
		Assert.Equal(Prop_GuiControlState.Normal, pad.State);
	}

	[Fact]
	public void RotationButtonSendsItsMessageOnATapNotWhenThePressSlidesOff()
	{
		Receiver receiver = null;
		Prop_InterfaceNineSliceRotationButton button = null;
		Scene(() =>
		{
			Scenes.Make<Prop_AtlasManager>("Atlas Manager");
			receiver = Scenes.Make<Receiver>("Receiver");
			GameObject go = Scenes.Make("Next Button");
			go.transform.position = new Vector3(600, 300, 0);
			button = go.AddComponent<Prop_InterfaceNineSliceRotationButton>();
			button.Size = new Vector2(44, 123);
			button.Rotation = -15;
			button.Type = RotationType.HorizontalRombus;
			for (int i = 0; i < 3; i++) button.SetAtlasNameAtIndex("InventoryMenu/Arrows", i);
			button.SetAtlasNameAtIndex("InventoryMenu/Arrows_Disabled", 3);
			button.PreventClickDelay = 0.1f;
			button.VisualFeedback = true;
			button.ScriptToCall = receiver.gameObject;
			button.MethodToRun = "Clicked";
			button.VariableToPass = "next";
		});

		Assert.True(host.Press("Next Button"));
		Assert.Equal(new[] { "next" }, receiver.got);
		host.Wait(0.2f);
		Assert.Equal(Vector3.one, button.transform.localScale);

		// Held, it shrinks to 90%; slid 150 px off, it springs back and sends nothing.
		host.Wait(0.2f);
		Input.SetMouse(new Vector3(600, 300, 0), true);
		host.Frames(2);
		Assert.Equal(0.9f, button.transform.localScale.x, 3);
		host.Swipe(new Vector2(600, 300), new Vector2(750, 300), 0.2f);
		host.Wait(0.2f);
		Assert.Single(receiver.got);
		Assert.Equal(Vector3.one, button.transform.localScale);

		// Disabled, taps do nothing.
		button.State = Prop_GuiControlState.Disabled;
		host.Frames(1);
		host.Press("Next Button");
		Assert.Single(receiver.got);
	}

	[Fact]
	public void GuiButtonTakesTapsOverItsLabelsBackgroundOnly()
	{
		Receiver receiver = null;
		GUIButton wide = null, narrow = null;
		Scene(() =>
		{
			Scenes.Make<Prop_AtlasManager>("Atlas Manager");
			Scenes.Make<Prop_FontManager>("Font Manager");
			Scenes.Make<Prop_MaterialManager>("Material Manager");
			receiver = Scenes.Make<Receiver>("Receiver");
			wide = GUIButton.Create("Continue the fight");
			wide.transform.position = new Vector3(500, 500, 0);
			narrow = GUIButton.Create("Go");
			narrow.transform.position = new Vector3(500, 200, 0);
			foreach (GUIButton b in new[] { wide, narrow })
			{
				b.InterfaceBackground.ScriptToCall = receiver.gameObject;
				b.InterfaceBackground.MethodToRun = "Clicked";
				b.InterfaceBackground.VariableToPass = b.Text;
				b.InterfaceBackground.State = Prop_GuiControlState.Normal;
			}
		});

		// Near the end of a long label's background, and just past a short one's.
		float wideHalf = wide.InterfaceBackground.Size.x / 2f, narrowHalf = narrow.InterfaceBackground.Size.x / 2f;
		Assert.InRange(wideHalf, 110f, 400f);
		Assert.InRange(narrowHalf, 0f, 80f);
		host.Tap(500 + wideHalf - 10, 500);
		host.Tap(500 + narrowHalf + 10, 200);
		Assert.Equal(new[] { "CONTINUE THE FIGHT" }, receiver.got);
	}
}

/// A scene object a control sends its message to.
public class Receiver : MonoBehaviour
{
	public List<string> got = new List<string>();
	void Clicked(string arg) { got.Add(arg); }
	void On(string arg) { got.Add("on " + arg); }
	void Off(string arg) { got.Add("off " + arg); }
}
