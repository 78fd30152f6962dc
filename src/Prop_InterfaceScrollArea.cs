/*
 * Scrolls content by moving a Scroller child to an anchor-based origin plus an Offset. A pan that
 * begins inside ScreenRect drives Scroll directly while it lasts, keeping a smoothed velocity.
 * After release, Decelerate runs each Update and keeps scrolling with decaying velocity. Bounce
 * pulls any offset that lies outside the allowed range back toward it. UpdateRange takes the
 * allowed range from Size and ScrollSize: x runs from Size.x - ScrollSize.x up to 0, and y from 0
 * up to ScrollSize.y - Size.y. With AllowBounce it also sets a band half a view wider, which the
 * Offset setter clamps to. Inside that band, Scroll damps steps that go further past an edge.
 */
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/Scroll Area")]
public class Prop_InterfaceScrollArea : Prop_InterfaceItem
{
    /// <summary>
    /// Raised from Scroll only when that call moved the offset by at least 1 unit on some axis,
    /// counting the Bounce pull.
    /// </summary>
    public System.Action<Prop_InterfaceScrollArea> scrollAreaDidScroll;
    /// <summary>
    /// Raised by the UserInteraction setter when it turns false, with the velocity, which is then
    /// zeroed. OnPan writes the field directly, so a released pan does not raise it.
    /// </summary>
    public System.Action<Prop_InterfaceScrollArea, Vector2> manualScrollDecelrate;

    [SerializeField]
    protected Transform _scroller;
    public Transform Scroller
    {
        get
        {
            if(_scroller)
            {
                return _scroller;
            }

            _scroller = FindOrCreate("Scroller", this.transform);
            return _scroller;
        }
    }

    [SerializeField]
    protected Prop_PanGestureRecognizer _panRecognizer;
    public Prop_PanGestureRecognizer PanRecognizer
    {
        get
        {
            if(_panRecognizer)
            {
                return _panRecognizer;
            }
                
            // OnPan is subscribed here on this lazy path. A recognizer already in the serialized
            // field is returned without subscribing, and Start subscribes it.
            _panRecognizer = this.FindOrAdd<Prop_PanGestureRecognizer>(gameObject);
            _panRecognizer.gestureRecognizerEventHandler += OnPan;
            return _panRecognizer;
        }
    }

    /// <summary>
    /// True from a pan that began inside ScreenRect until the pan leaves Began/Changed. While true,
    /// Decelerate and Bounce do nothing.
    /// </summary>
    protected bool _userInteraction;

    [SerializeField]
    protected bool _scrollsHorizontally = true;
    public bool ScrollsHorizontally 
    {
        get
        {
            return _scrollsHorizontally;
        }
        set
        {
            _scrollsHorizontally = value;
        }
    }

    [SerializeField]
    protected bool _scrollsVertically = true;
    public bool ScrollsVertically 
    {
        get
        {
            return _scrollsVertically;
        }
        set
        {
            _scrollsVertically = value;
        }
    }
    
    [SerializeField]
    protected Vector2 _scrollSize = Vector2.zero;
    public virtual Vector2 ScrollSize
    {
        get
        {
            return _scrollSize;
        }
        set
        {
            _scrollSize = value;
            ClampScrollSize();
            UpdateRange();
        }
    }

	protected Vector2 _offset = Vector2.zero;
    public virtual Vector2 Offset
    {
        get
        {
	        return _offset;
        }
        set
        {
            // Clamps to the bounce band, not the strict range; they coincide when AllowBounce is
            // off. Assigning a Vector2 to localPosition sets the Scroller's z to 0.
            float offsetX = Mathf.Clamp(value.x, _minBounce.x, _maxBounce.x);
            float offsetY = Mathf.Clamp(value.y, _minBounce.y, _maxBounce.y);
            _offset = new Vector2(offsetX, offsetY);

            Scroller.localPosition = _origin + _offset;
        }
    }

    protected Vector2 _origin = Vector2.zero;
    /// <summary>
    /// Strict range and bounce band, all written by UpdateRange. The bounce band is what bounds
    /// Offset.
    /// </summary>
    protected Vector2 _minOffset = Vector2.zero;
    protected Vector2 _minBounce = Vector2.zero;
    protected Vector2 _maxOffset = Vector2.zero;
    protected Vector2 _maxBounce = Vector2.zero;
    
    //Animation helpers
    protected Vector2 _startOffset = Vector2.zero;
    protected Vector2 _targetOffset = Vector2.zero;


    /// <summary>
    /// Per-call displacement: averaged during a pan, and decayed and replayed by Decelerate after
    /// it.
    /// </summary>
    protected Vector2 _velocity = Vector2.zero;
    protected bool UserInteraction
    {
        get
        {
            return _userInteraction;
        }
        set
        {
            _userInteraction = value;
            if(_userInteraction == false &&
               manualScrollDecelrate != null)
            {
                manualScrollDecelrate(this, _velocity);
                _velocity = Vector2.zero;
            }
        }
    }
    /// <summary>
    /// Fraction of the velocity removed per second. At a 0.016 s frame about 98.4% of the velocity
    /// is kept.
    /// </summary>
    private float _decelerationRate = 0.998f;
    /// <summary>
    /// Read only in UpdateRange, so a change applies at the next Size or ScrollSize set, or at
    /// Start.
    /// </summary>
    public bool AllowBounce = true;

    public override Vector2 Size
    {
        get
        {
            return base.Size;
        }
        set
        {
            // Order matters: ScrollSize is raised to the new size first, then the origin and range
            // are derived from both.
            base.Size = value;
            
            ClampScrollSize();
            UpdateOrigin();
            UpdateRange();
        }
    }

    public override AnchorPoint AnchorPoint
    {
        get
        {
            return base.AnchorPoint;
        }
        set
        {
            base.AnchorPoint = value;
            // Only the origin depends on the anchor; the range does not.
            UpdateOrigin();
        }
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        // Reading PanRecognizer here creates and subscribes it if needed. One set in the
        // serialized field comes back unsubscribed, so OnPan is taken off and put on once.
        PanRecognizer.enabled = true;
        PanRecognizer.gestureRecognizerEventHandler -= OnPan;
        PanRecognizer.gestureRecognizerEventHandler += OnPan;
        // Serialized sizes never passed through the setters, so origin and range are first
        // computed here.
        UpdateOrigin();
        UpdateRange();
    }

    protected override void Update()
    {
        Decelerate();
    }

    protected virtual void OnPan(Prop_GestureRecognizer gestureRecognizer)
    {
        if(PanRecognizer.state == Prop_GestureRecognizerState.Began)
        {
            // Only a pan that starts inside this area takes control; velocity is seeded with its
            // first delta.
            if(ScreenRect.Contains(PanRecognizer.gestureTouches[0].position))
            {
                _userInteraction = true;
                _velocity = PanRecognizer.deltaTranslation;
            }
        }

        // Pans that began outside, and events after release, are ignored.
        if(!_userInteraction)
        {
            return;
        }

        if(PanRecognizer.state == Prop_GestureRecognizerState.Began ||
            PanRecognizer.state == Prop_GestureRecognizerState.Changed)
        {
            // Weighted 2:1 toward the old velocity. Velocity (9, 0) and delta (3, 0) give (7, 0).
            // On Began both equal the delta, which stays unchanged.
            _velocity = ((2 * _velocity) + PanRecognizer.deltaTranslation)/3;
            Scroll(PanRecognizer.deltaTranslation);
        }
        else
        {
            // Any other state ends the pan. Locked axes lose their velocity, and one deceleration
            // step runs at once.
            _userInteraction = false;

            if(_scrollsHorizontally == false)
            {
                _velocity.x = 0f;
            }
            
            if(_scrollsVertically == false)
            {
                _velocity.y = 0f;
            }

            Decelerate();
        }
    }

    //Needed to be set so it acts as an 'update' callback for the animation
    protected virtual void AnimationUpdate(Prop_AnimationControl animControl)
    {
        if(animControl.IsPlaying())
        {
            // Linear blend. currentValue 0.25 from (0, 0) to (0, 400) gives (0, 100). Scrolling by
            // the difference sends it through Scroll's damping and event.
            Vector2 animOffset = (_startOffset * (1f - animControl.currentValue)) + (_targetOffset * (animControl.currentValue));
            Scroll(animOffset - Offset);
        }
    }

    protected virtual void AnimationComplete(Prop_AnimationControl animControl)
    {
        //Stop it from overscrolling
        float offsetX = Mathf.Clamp(Offset.x, _minOffset.x, _maxOffset.x);
        float offsetY = Mathf.Clamp(Offset.y, _minOffset.y, _maxOffset.y);

        Offset = new Vector2(offsetX, offsetY);
    }

    public virtual void ScrollToTop()
    {
        // Writes the field directly, skipping the clamp and scrollAreaDidScroll. Zero lies in both
        // strict ranges since ScrollSize is never below Size.
        _offset = Vector2.zero;
        Scroller.localPosition = _origin;
        _velocity = Vector2.zero;
    }

    protected virtual void ClampScrollSize()
    {
        // Raises each axis of the content size to at least the view size; it never shrinks the
        // view.
        if(_scrollSize.x < _size.x)
        {
            _scrollSize.x = _size.x;
        }

        if(_scrollSize.y < _size.y)
        {
            _scrollSize.y = _size.y;
        }
    }

    protected virtual void UpdateOrigin()
    {
        // Places the content's origin relative to the anchor. MiddleMiddle with Size (201, 100)
        // gives (-101, 50) after flooring. The current Offset is then reapplied.
        switch(this.AnchorPoint)
        {
            case AnchorPoint.TopLeft:
                _origin = Vector2.zero;
                break;
            case AnchorPoint.TopMiddle:
                _origin = new Vector2(Mathf.FloorToInt(Size.x * -0.5f), 0);
                break;
            case AnchorPoint.TopRight:
                _origin = new Vector2(-Size.x, 0);
                break;
            case AnchorPoint.MiddleLeft:
                _origin = new Vector2(0, Mathf.FloorToInt(Size.y * 0.5f));
                break;
            case AnchorPoint.MiddleMiddle:
                _origin = new Vector2(Mathf.FloorToInt((Size.x * -0.5f)), Mathf.FloorToInt(Size.y * 0.5f));
                break;
            case AnchorPoint.MiddleRight:
                _origin = new Vector2(-Size.x, Mathf.FloorToInt(Size.y * 0.5f));
                break;
            case AnchorPoint.BottomLeft:
                _origin = new Vector2(0, Size.y);
                break;
            case AnchorPoint.BottomMiddle:
                _origin = new Vector2(Mathf.FloorToInt(Size.x * -0.5f), Size.y);
                break;
            case AnchorPoint.BottomRight:
                _origin = new Vector2(-Size.x, Size.y);
                break;
        }

        Scroller.localPosition = _origin + Offset;
    }

    protected virtual void UpdateRange()
    {
        // Size (200, 300) with ScrollSize (500, 900) gives min (-300, 0) and max (0, 600). With
        // bounce the band is min (-400, -150) and max (100, 750).
        _minOffset = new Vector2(Size.x - ScrollSize.x, 0);
        _maxOffset = new Vector2(0, ScrollSize.y - Size.y);

        if(AllowBounce)
        {
            _minBounce = new Vector2(_minOffset.x - (Size.x * 0.5f), Size.y * -0.5f);
            _maxBounce = new Vector2((Size.x * 0.5f), _maxOffset.y + (Size.y * 0.5f));
        }
        else
        {
            _minBounce = _minOffset;
            _maxBounce = _maxOffset;
        }
    }

    /// <summary>
    /// Steps that push further past a bound are scaled by 1 - overshoot / band depth. With min
    /// -300, band -400 and Offset.x -350, a step of -10 becomes -5. A locked axis gets factor 0.
    /// Steps back toward the range are not damped.
    /// </summary>
    private void Scroll(Vector2 scrollAmount)
    {
        Vector2 originalOffset = Offset;
        Vector2 bounceAmount = Vector2.one;

        //Check we can actually scroll on this axis
        if(ScrollsHorizontally == false)
        {
            bounceAmount.x = 0f;
        }
        else
        {
            if(Offset.x < _minOffset.x &&
                scrollAmount.x < 0f)
            {
                float maxBounce = _minOffset.x - _minBounce.x;
                float bounce = _minOffset.x - Offset.x;
                bounceAmount.x = 1.0f - Mathf.Clamp01(bounce / maxBounce);
            }

            if(Offset.x > _maxOffset.x && scrollAmount.x > 0f)
            {
                float maxBounce = _maxBounce.x - _maxOffset.x;
                float bounce = Offset.x - _maxOffset.x;
                bounceAmount.x = 1.0f - Mathf.Clamp01(bounce / maxBounce);
            }
        }

        //Check we can actually scroll on this axis
        if(ScrollsVertically == false)
        {
            bounceAmount.y = 0f;
        }
        else
        {
            if(Offset.y > _maxOffset.y &&
                scrollAmount.y > 0f)
            {
                float maxBounce = _maxBounce.y - _maxOffset.y;
                float bounce = Offset.y - _maxOffset.y;
                bounceAmount.y = 1.0f - Mathf.Clamp01(bounce / maxBounce);
            }

            if(Offset.y < _minOffset.y &&
                scrollAmount.y < 0f)
            {
                float maxBounce = _minOffset.y - _minBounce.y;
                float bounce = _minOffset.y - Offset.y;
                bounceAmount.y = 1.0f - Mathf.Clamp01(bounce / maxBounce);
            }
        }

        Vector2 finalAmount = new Vector2(scrollAmount.x * bounceAmount.x, scrollAmount.y * bounceAmount.y);

        // Velocity gets the same factor, so momentum dies quickly past an edge.
        _velocity.Scale(bounceAmount);
        Offset += finalAmount;
        
        // Pulls back after every step unless the user is panning.
        Bounce();

        if(Mathf.Abs(originalOffset.x - Offset.x) >= 1f ||
           Mathf.Abs(originalOffset.y - Offset.y) >= 1f)
        {
            if(scrollAreaDidScroll != null)
            {
                scrollAreaDidScroll(this);
            }
        }
    }
        
    private void Decelerate()
    {
        if(_userInteraction)
        {
            return;
        }

        // Once out of range, deceleration continues even at low speed, so Scroll and Bounce keep
        // pulling the content back.
        bool isOutOfRange = 
            Offset.x < _minOffset.x - float.Epsilon || 
            Offset.x > _maxOffset.x + float.Epsilon || 
            Offset.y > _maxOffset.y + float.Epsilon || 
            Offset.y < _minOffset.y - float.Epsilon;
            
        //If the user isn't interacting with us currently, we need to animate the slowdown over time
        if(isOutOfRange || Mathf.Abs(_velocity.x) > 1f || Mathf.Abs(_velocity.y) > 1f)
        {
            // At a 0.02 s frame, velocity (100, 0) loses about (2, 0). Stepping stops when both
            // components are at most 1 and the offset is in range.
            Vector2 speedChange = ((_velocity * _decelerationRate) * Time.deltaTime);      
            _velocity -= speedChange;
            Scroll(_velocity);
        }
    }

    private void Bounce()
    {
        // Inactive during a pan, so dragging past an edge only meets Scroll's resistance.
        if(_userInteraction)
        {
            return;
        }

        // Each call closes 5 × deltaTime of the overshoot. At 0.02 s, an overshoot of 50 shrinks
        // to 45. The axes are handled independently.
        if(Offset.x < _minOffset.x - float.Epsilon)
        {
            Vector2 offset = Offset;
            offset.x += (_minOffset.x - Offset.x) * (Time.deltaTime * 5f);
            Offset = offset;
        }
        else if(Offset.x > _maxOffset.x + float.Epsilon)
        {
            Vector2 offset = Offset;
            offset.x -= (Offset.x - _maxOffset.x) * (Time.deltaTime * 5f);
            Offset = offset;
        }
        
        
        if(Offset.y > _maxOffset.y + float.Epsilon)
        {
	        Vector2 offset = Offset;
	        offset.y -= (Offset.y - _maxOffset.y) * (Time.deltaTime * 5f);
	        Offset = offset;
        }
        else if(Offset.y < _minOffset.y - float.Epsilon)
        {
            Vector2 offset = Offset;
            offset.y += (_minOffset.y - Offset.y) * (Time.deltaTime * 5f);
	        Offset = offset;
        }
    }
}
