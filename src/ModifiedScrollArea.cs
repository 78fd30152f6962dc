/*
 * Moves a scroll area's content along a slanted line. The vertical offset is clamped to the bounce
 * limits, and the horizontal offset is derived from it using the angle in Rotation. Panning also
 * toggles IntroMenu.Loading.
 */
using UnityEngine;

public class ModifiedScrollArea : Prop_InterfaceScrollArea {

	public float Rotation;

    public override Vector2 Offset
    {
        get
        {
            return _offset;
        }
        set
        {
            float y = Mathf.Clamp(value.y, _minBounce.y, _maxBounce.y);
			// x is y divided by tan(Rotation). At 45 degrees the tangent is 1, so a clamped y of
			// 100 gives an x of 100.
			float x = y/Mathf.Tan(Rotation*Mathf.Deg2Rad);
            _offset = new Vector2(x, y);
            Scroller.localPosition = _origin + _offset;
        }
    }

	protected override void OnPan(Prop_GestureRecognizer gestureRecognizer)
    {
		// Loading is set true while the pan is changing and false when it ends, both before the
		// base class handles the pan.
		if(PanRecognizer.state == Prop_GestureRecognizerState.Ended) {
			IntroMenu.Loading = false;
		} else if(PanRecognizer.state == Prop_GestureRecognizerState.Changed) {
			IntroMenu.Loading = true;
		}
		
		base.OnPan(gestureRecognizer);
	}
}
