using System;
using System.Collections;
using System.Collections.Generic;
using Prop_Animation;
using Prop_EasingEquations;
using Prop_Utilties;
using UnityEngine;

/// <summary>
/// Moves item groups sideways and rows within the active group up and down. Columns sit 300 units
/// apart on the horizontal scroller and rows 400 units apart inside a group. VerticalScrollers and
/// VerticalScrollersGroups must have the same length and order.
/// </summary>
public class ScrollManager : Prop_InterfaceItem {
    public static Action TutorialNext;
    public static Action TutorialDown;

    public Prop_SwipeGestureRecognizer swipeRecognizerUp;
    public Prop_SwipeGestureRecognizer swipeRecognizerDown;
    public Prop_SwipeGestureRecognizer swipeRecognizerLeft;
    public Prop_SwipeGestureRecognizer swipeRecognizerRight;

    public InventoryActiveElements inventoryActiveElements;
    public Prop_InterfaceButton[] tabs;
    public Prop_InterfaceTextRotation tabTitle;
    public Prop_InterfaceNineSliceRotationButton nextButton;
    public Prop_InterfaceNineSliceRotationButton previousButton;

    /// <summary>
    /// Set by the four Go methods and cleared only in SetVerticalId. It blocks further button, key
    /// and swipe moves until a row scroll has finished.
    /// </summary>
    private bool scrolling = false;

    [SerializeField]
    protected Transform _horizontalScroller;

    protected int _currentScrollerID;       //holds the number value for which model is being shown. ref Inventory System.
    protected int _previousScrollerID;
    protected int _previousCurrentVerticalScrollerID;

    //holds onto the active vertical scroller (in the array of list)
    protected ScrollGroup _activeverticalScroller;

    public List<ScrollGroup> VerticalScrollersGroups = new List<ScrollGroup>();
    //holds the list of scroller in the inspector as we're grabbing them dynamically
    [SerializeField]
    protected List<Transform> _verticalScrollers = new List<Transform>();
    
    protected bool _userInteraction;
    
    //reference to the pan recongizer.
    [SerializeField]
    protected Prop_PanGestureRecognizer _panRecognizer;      
    protected Vector2 _offset = Vector2.zero;
    protected bool snapping = true;

    //horizontal values.
    protected Vector2 _horizontalOffset = Vector2.zero;
    protected Vector2 _horizontalOrigin = Vector2.zero;
    protected float ratio = 1f;
    
    //vertical value.
    protected Vector2 _verticalOffset = Vector2.zero;
    protected Vector2 _origin = Vector2.zero;
    
    protected Vector2 _minOffset = Vector2.zero;                // If _offset is less than this, we are dragging right
    protected Vector2 _minBounce = Vector2.zero;                // We can't drag right past this position
    
    protected Vector2 _maxOffset = Vector2.zero;                // If _offset is more than this, we are dragging left
    protected Vector2 _maxBounce = Vector2.zero;                // We can't drag left past this position
    
    protected Vector2 _startOffset = Vector2.zero;              // Start position
    protected Vector2 _targetOffset = Vector2.zero;             // Where we want to go
    protected Vector2 _velocity = Vector2.zero;                 // Where we are going, units per second
    
    private float _decelerationRate = 5.0f;
    public Vector2 velocityAdjustment = new Vector2(30.0f, 15.0f);

    private bool hasSetupInterface;
    private int direction;
    public bool debug;

    protected bool findingDestination;
    protected int floorPoint;
    protected int closestPoint;
    protected float previousDistance;
    protected Prop_Animator moveAnimator;

    public Transform HorizontalScroller
    {
        get
        {
            if(_horizontalScroller){
                return _horizontalScroller;
            }
            // Only runs when no scroller is assigned. The created child is set to half scale.
            _horizontalScroller = FindOrCreate("Horizontal Scroller", transform);
            _horizontalScroller.localScale = new Vector3(.5f, .5f, 1f);
            
            return _horizontalScroller;
        }
    }

    //handles which model to show per layer.
    //use this property to move between screens or individual items.
    public int CurrentScrollerID
    {
        get { return _currentScrollerID; }
        set
        {
            _currentScrollerID = value;
            
            // The upper bound is checked against the raw value, so any value at or past the end
            // lands on the last index.
            if(_currentScrollerID < 0){
                _currentScrollerID = 0;
            }else if (value >= VerticalScrollers.Count){
                _currentScrollerID = VerticalScrollers.Count - 1;
            }
            
            // With a single group, both the previous and next buttons end up disabled.
            if(_currentScrollerID == 0){
                previousButton.State = Prop_GuiControlState.Disabled;
            }else{
                previousButton.State = Prop_GuiControlState.Normal;
            }
            
            if(_currentScrollerID == VerticalScrollers.Count - 1){
                nextButton.State = Prop_GuiControlState.Disabled;
            }else{
                nextButton.State = Prop_GuiControlState.Normal;
            }
        }
    }

    //this is the current armor per current scroller.
    public int ActiveVerticalScrollerID
    {
        get
        {
            if(ActiveVerticalScroller != null){
                return ActiveVerticalScroller.CurrentVerticalScrollerID;
            }
            return 0;
        }
        set
        {
            // The value is stored first and then pulled back into 0..Items.Count-1. Needs at least
            // one group, because ActiveVerticalScroller is null otherwise.
            ActiveVerticalScroller.CurrentVerticalScrollerID = value;
            
            //constrains the id to prevent out of range. cap is 0 and items.count
            if(ActiveVerticalScroller.CurrentVerticalScrollerID < 0){
                ActiveVerticalScroller.CurrentVerticalScrollerID = 0;
            }else if (value >= ActiveVerticalScroller.Items.Count){
                ActiveVerticalScroller.CurrentVerticalScrollerID = ActiveVerticalScroller.Items.Count - 1;
            }
        }
    }

    //get the current vertical scroller.
    public ScrollGroup ActiveVerticalScroller
    {
        get
        {
            if(VerticalScrollers.Count == 0){
                return null;
            }
            // This calls GetComponent on every access.
            return VerticalScrollers[CurrentScrollerID].GetComponent<ScrollGroup>();
        }
        set
        {
            // A group that is not in VerticalScrollers leaves CurrentScrollerID unchanged.
            for (int a = 0; a < VerticalScrollers.Count; a++) {
                if (VerticalScrollers[a] == value.transform) {
                    CurrentScrollerID = a;
                    break;
                }
            }
        }
    }
    
    //the list of vertical scroller groups.
    public List<Transform> VerticalScrollers
    {
        get
        {
            return _verticalScrollers;
        }
        set
        {
            _verticalScrollers = value;
        }
    }
    
    public virtual Vector2 Offset
    {
        get { return _offset; }
        set
        {
            // Clamps to the bounce range and then drives only the axis with the larger magnitude;
            // a tie goes vertical. For example, (-120, 40) moves horizontally only.
            float x = Mathf.Clamp(value.x, _minBounce.x, _maxBounce.x);
            float y = Mathf.Clamp(value.y, _minBounce.y, _maxBounce.y);
            _offset = new Vector2(x, y);
            
            if(Mathf.Abs(_offset.x) > Mathf.Abs(_offset.y)){
                HorizontalOffset = _offset;
            }else{
                VerticalOffset = _offset;
            }
        }
    }

    //set the x variable.
    public virtual Vector2 HorizontalOffset
    {
        get { return _horizontalOffset; }
        set
        {
            float x = Mathf.Clamp(value.x, _minBounce.x, _maxBounce.x);
            _horizontalOffset = new Vector2(x, 0.0f);
            
            Vector3 pos = _horizontalOrigin + _horizontalOffset;
            // Caps at 0 so the scroller never moves right of the first column.
            if(pos.x > 0f){
                pos.x = 0f;
            }else if (pos.x < -300 * VerticalScrollers.Count){
                pos.x = -300 * VerticalScrollers.Count;
            }
            
            //purpose of this is check the current x axis.
            //every 300 equals to 1, we use this to see which scroller we're currently using.
            int newID = Mathf.Abs((int)(pos.x / 300f));
            // Only assigned on change, so the button states are not rewritten every frame of a
            // drag.
            if(CurrentScrollerID != newID){
                CurrentScrollerID = newID;
            }
            //this is also the same as Mathf.Floor(Mathf.Abs(pos.x / 300f)); to find the floor without int
            
            HorizontalScroller.localPosition = pos;
        }
    }

    /// <summary>
    /// Dismisses every group except the active one, then brings the active one forward.
    /// </summary>
    private void AdjustInterface(int id){
        //hides the other scroller
        for (int a = 0; a < VerticalScrollers.Count; a++) {
            if(ActiveVerticalScroller.transform != VerticalScrollers[a]){
                VerticalScrollers[a].GetComponent<ScrollGroup>().Dismiss();
            }
        }
        ActiveVerticalScroller.BringFoward();
    }
    
    //sets the proper values based on the panning amount.
    public virtual Vector2 VerticalOffset
    {
        get { return _verticalOffset; }
        set
        {
            // Rows move along a slant: x follows y as start + y / tan(69.5°). For example, y = 400
            // gives an x shift of about 400 / 2.675 ≈ 149.5.
            float y = Mathf.Clamp(value.y, ActiveVerticalScroller._minBounce.y, ActiveVerticalScroller._maxBounce.y);
            _verticalOffset = new Vector2(ActiveVerticalScroller.startingHorizontalLocation + y / Mathf.Tan(69.5f * Mathf.Deg2Rad), y);
            
            //the math used here is to determine the y position relative to the x position.
            //without this, the simple ratio of 1:1 will determine the next item without accurate depth.
            
            //each item positions is translated in an offset per index.
            Vector3 pos = _verticalOffset;
          
            // Keeps the row position within 0..Size.y of the active group.
            if(pos.y < 0f){
                pos.y = 0f;
            }else if (pos.y > ActiveVerticalScroller.Size.y) {
                pos.y = ActiveVerticalScroller.Size.y;
            }          
            
            //this is used to determine the scroller in the list to activate per animation
            //easy way to sync with animations
            int newID = Mathf.FloorToInt(Mathf.Abs(pos.y / 400f));
            if(pos.y < 0f){
                newID += 1;
            }
            ActiveVerticalScrollerID = Mathf.Clamp(newID, 0, ActiveVerticalScroller.Items.Count - 1);
            
            // Here the x position is recomputed from the clamped y with the same 69.5° slant. For
            // example, y = 400 gives start + about 149.5.
            pos.x = ActiveVerticalScroller.startingHorizontalLocation + pos.y / Mathf.Tan(69.5f * Mathf.Deg2Rad);
            ActiveVerticalScroller.localPosition = pos;  
        }
    }

    protected bool UserInteraction
    {
        get { return _userInteraction; }
        set { _userInteraction = value; }
    }

    public Prop_PanGestureRecognizer PanRecognizer
    {
        get
        {
            if(_panRecognizer){
                return _panRecognizer;
            }
            _panRecognizer = this.FindOrAdd<Prop_PanGestureRecognizer>(gameObject);    
            return _panRecognizer;
        }
        set
        {
            
        }
    }

    public bool AllowPan
    {
        get { return _panRecognizer.enabled; }
        set
        {
            // Each recognizer is toggled only if it exists; missing ones are skipped.
            if(swipeRecognizerUp != null){
                swipeRecognizerUp.enabled = value;
            }
            if(swipeRecognizerDown != null){
                swipeRecognizerDown.enabled = value;
            }
            if(swipeRecognizerLeft != null){
                swipeRecognizerLeft.enabled = value;
            }
            if(swipeRecognizerRight != null){
                swipeRecognizerRight.enabled = value;
            }
            if(_panRecognizer != null){
                _panRecognizer.enabled = value;
            }
        }
    }

    public override Rect ScreenRect
    {
        get
        {
            return new Rect(0f, 0f, Size.x, Size.y);
        }
    }
    
    // Start is called once before running Update
    // Sets the starting vertical scroller group and begin the scrolling.
    protected override void Start()
    {
        // InitActiveItem runs first so a row scroll is already under way when the other groups are
        // dismissed.
        InitActiveItem();
        // Reading the property finds or adds the recognizer and caches it in _panRecognizer. The
        // setter ignores the value.
        PanRecognizer = PanRecognizer;
        AdjustInterface(CurrentScrollerID);
        
        // Screens at least 1536 px tall use (30, 15); every smaller screen uses (15, 7.5).
        if (Screen.height >= 1536) {
            velocityAdjustment = new Vector2(30f, 15f);
        }
        else if (Screen.height >= 768) {
            velocityAdjustment = new Vector2(15f, 7.5f);
        }
        else {
            velocityAdjustment = new Vector2(15f, 7.5f);
        }
        // Set last on purpose. On first enable, OnEnable runs before Start, so it skips the
        // re-scroll until setup is done.
        hasSetupInterface = true;
    }

    private void OnEnable(){
        AllowPan = true;
        if(hasSetupInterface){
            // Re-centres the current row almost instantly each time the screen is re-enabled.
            ScrollToRow(ActiveVerticalScrollerID, .01f);   
        }
    }
    
    // Sets up the Gesture listeners
    public void AddSwipeListeners(){
        // These use +=, so calling this twice makes each swipe fire twice. All four recognizers
        // must be assigned.
        swipeRecognizerUp.gestureRecognizerEventHandler += SwipeUp;
        swipeRecognizerDown.gestureRecognizerEventHandler += SwipeDown;
        swipeRecognizerLeft.gestureRecognizerEventHandler += SwipeLeft;
        swipeRecognizerRight.gestureRecognizerEventHandler += SwipeRight;
    }
    
    /// <summary>
    /// Swiping up advances to the next row, because GoDown raises the row ID.
    /// </summary>
    protected virtual void SwipeUp(Prop_GestureRecognizer gestureRecognizer)
    {
        // Acts only on Ended, so one swipe triggers at most one move.
        if (gestureRecognizer.state != Prop_GestureRecognizerState.Ended) {
            return;
        }
        GoDown();
    }

    protected virtual void SwipeDown(Prop_GestureRecognizer gestureRecognizer)
    {
        if (gestureRecognizer.state != Prop_GestureRecognizerState.Ended) {
            return;
        }
        GoUp();
    }

    protected virtual void SwipeLeft(Prop_GestureRecognizer gestureRecognizer)
    {
        if (gestureRecognizer.state != Prop_GestureRecognizerState.Ended) {
            return;
        }
        GoToNext();
    }

    protected virtual void SwipeRight(Prop_GestureRecognizer gestureRecognizer)
    {
        if (gestureRecognizer.state != Prop_GestureRecognizerState.Ended) {
            return;
        }
        GoToPrevious();
    }

    //sets the max and min range of the scroll area to limit the distance/translation.
    public virtual void UpdateRange()
    {           
        // The leftmost limit is the viewport width minus the width of all groups after the first.
        // For example, with Size.x 600, group width 300 and 4 groups, this is 600 - 900 = -300.
        _minOffset = new Vector2(Size.x - ActiveVerticalScroller.Size.x * (VerticalScrollers.Count - 1), 0f);
        _maxOffset = new Vector2(0f, ActiveVerticalScroller.Size.y - Size.y);
        // The bounce limits allow half a viewport of overscroll past each edge. In the example
        // above, min x is -600 and max x is 300.
        _minBounce = new Vector2(_minOffset.x - Size.x * 0.5f, Size.y * -0.5f);
        _maxBounce = new Vector2(Size.x * 0.5f, _maxOffset.y + Size.y * 0.5f);            
    }

    //block all off angle (x,y)
    private void Scroll(Vector2 scrollAmount, bool simulate = false)
    {
        Vector2 scale = Vector2.one;        // Can the ScrollArea scroll on the respective axes?
        
        // The smaller axis of each drag step is zeroed, so diagonal drags move along one axis
        // only.
        if(Mathf.Abs(scrollAmount.x) < Mathf.Abs(scrollAmount.y)){
            scale.x = 0.0f;
        }else{
            
            if(Offset.x < _minOffset.x && scrollAmount.x < 0.0f){
                float range = _minOffset.x - _minBounce.x;
                float pos = _minOffset.x - Offset.x;                
                // Resistance grows linearly with overscroll. Halfway into the bounce range the
                // drag is scaled by 0.5, and at the limit by 0.
                scale.x = 1.0f - Mathf.Clamp01(pos / range);
            }
            
            if(Offset.x > _maxOffset.x && scrollAmount.x > 0.0f){
                float range = _maxBounce.x - _maxOffset.x;
                float pos = Offset.x - _maxOffset.x;         
                scale.x = 1.0f - Mathf.Clamp01(pos / range); 
            }
        }

        if(Mathf.Abs(scrollAmount.x) > Mathf.Abs(scrollAmount.y)){
            scale.y = 0.0f;
        }else{
            if(Offset.y > _maxOffset.y && scrollAmount.y > 0.0f){
                float range = _maxBounce.y - _maxOffset.y;
                float pos = Offset.y - _maxOffset.y;            
                scale.y = 1.0f - Mathf.Clamp01(pos / range);            
            }
            
            if(Offset.y < _minOffset.y && scrollAmount.y < 0.0f){
                float range = _minOffset.y - _minBounce.y; 
                float pos = _minOffset.y - Offset.y;        
                scale.y = 1.0f - Mathf.Clamp01(pos / range);
            }
        }            
        
        // Apply scaled scroll amount
        Vector2 scrollScaled = new Vector2(scrollAmount.x * scale.x, scrollAmount.y * scale.y);
        // Velocity is scaled by the same amount so momentum does not carry past the edge.
        _velocity = Vector2.Scale(_velocity, scale);

        //this is to prevent diagonal scrolling.
        //the direction is to keep the scroll going in one direction. think of it as a waterfall. it only goes one way until you scroll the other way.
        if(Mathf.Abs(scrollAmount.x) > Mathf.Abs(scrollAmount.y) && direction != -1){
            direction = 1;
            //allows panning in x axis
            HorizontalOffset += scrollScaled;
        }else if(Mathf.Abs(scrollAmount.x) < Mathf.Abs(scrollAmount.y) && direction != 1){
            direction = -1;
            //allows panning in y axis
            VerticalOffset += scrollScaled;
        }
    }
    
    protected override void Update()
    {      
        Prop_Utilties.RectExtensions.DebugDraw(ScreenRect);

        //this determines the ratio of items in the x axis to handle the fading in and out of the item
        for (int a = 0; a < VerticalScrollers.Count; a++) {
            //the ratio is to determine which screen is in view.
            //the horizontal scroller acts as a viewport
            float vis = Mathf.Abs((VerticalScrollersGroups[a].startingHorizontalLocation + HorizontalScroller.localPosition.x * 2));
            
            //fade is used to gradual show our items instead of instantly replacing.
            //dark to dark light to light transition.
            float fade = 1f - (vis / 600f);
            float itemFade = VerticalScrollersGroups[a].Fade(fade, _previousCurrentVerticalScrollerID);
            // Only the group that last finished a column snap drives the info panel fade.
            if(a == _previousScrollerID){
                inventoryActiveElements.Fade(itemFade);
            }
        }
        
        //Debugging purposes
        if (Input.GetKeyDown(KeyCode.UpArrow)){
            GoUp();
        }
        if (Input.GetKeyDown(KeyCode.DownArrow)){
            GoDown();
        }
        if(Input.GetKeyDown(KeyCode.LeftArrow)){
            GoToPrevious();
        }
        if (Input.GetKeyDown(KeyCode.RightArrow)){
            GoToNext();
        }
    }
    
    // Move/slow over time    
    private void Decelerate(){
        // Momentum pauses while a finger is down.
        if (_userInteraction){
            return;
        }
        
        bool overscrolled =
            (Offset.x < _minOffset.x - float.Epsilon) || (Offset.x > _maxOffset.x + float.Epsilon) ||
                (Offset.y > _maxOffset.y + float.Epsilon) || (Offset.y < _minOffset.y - float.Epsilon);
        
        if (overscrolled || Mathf.Abs(_velocity.x) > 1.0f || Mathf.Abs(_velocity.y) > 1.0f) {
            // Velocity shrinks by 5 × deltaTime of itself each frame. At 60 fps that keeps about
            // 92% per frame.
            Vector2 decay = _velocity * _decelerationRate * Time.deltaTime;
            _velocity -= decay;

            //the direction is used to keep the scrolling on a specific direction.
            //if more than one off the x or y, go ahead and allow scrolling in that axis   
            if(Mathf.Abs(_velocity.x) > Mathf.Abs(_velocity.y) || direction == 1){
                direction = 1;
                HorizontalOffset += _velocity;                  // dragging x                
            } else if(Mathf.Abs(_velocity.x) < Mathf.Abs(_velocity.y) || direction == -1){
                direction = -1;
                VerticalOffset += _velocity;                 // dragging y
            }

            // Column index in 600-unit steps, plus one when moving left, clamped to a valid group.
            floorPoint = Mathf.Abs(Mathf.FloorToInt(HorizontalScroller.localPosition.x / 600));
            if(_velocity.x < 0){
                floorPoint += 1;
            }
            floorPoint = Mathf.Clamp(floorPoint, 0, VerticalScrollers.Count - 1);

            closestPoint = floorPoint * -600;
            previousDistance = HorizontalScroller.localPosition.x - closestPoint;
        }
    }

    //Bounce into view if hitting a limit.
    void Bounce(){
        
        if (_userInteraction){
            return;
        }
            
        if(Offset.x < _minOffset.x - float.Epsilon) {
            Vector2 bounceFix = Offset;
            // Each frame closes 5 × deltaTime of the overshoot, so the return eases out: about 8%
            // per frame at 60 fps.
            bounceFix.x += (this._minOffset.x - Offset.x) * Time.deltaTime * 5.0f;
            Offset = bounceFix;
        } else if (Offset.x > _maxOffset.x + float.Epsilon) {
            Vector2 bounceFix = Offset;
            bounceFix.x -= (Offset.x - _maxOffset.x) * Time.deltaTime * 5.0f;
            Offset = bounceFix;
        }        
            
        if (Offset.y > _maxOffset.y + float.Epsilon) {
            Vector2 bounceFix = Offset;
            bounceFix.y -= (Offset.y - _maxOffset.y) * Time.deltaTime * 5.0f;
            Offset = bounceFix;
        } else if (Offset.y < _minOffset.y - float.Epsilon) {
            Vector2 bounceFix = Offset;
            bounceFix.y += (_minOffset.y - Offset.y) * Time.deltaTime * 5.0f;
            Offset = bounceFix;
        }
    }

    //Dictates the scrolling to the x axis. Finds the closes x axis node to where you last interacted with it and scrolls it to that snap.
    protected void HorizontalSnap() {
        
        float scrollTime = 0.3f;
        float decelerationRate = 0.4f;
        float targetVelocityAtEndOfPath = 0.0001f;
        
        // The snap time is the number of fixed steps for the speed to fall to 0.0001 at 0.6 per
        // step. For speed 10: (-4 - 1) / log10(0.6) ≈ 22.5 steps, × 0.02 s = 0.45 s, × 1.5 ≈ 0.68
        // s.
        float velocityControl = Mathf.Log10(targetVelocityAtEndOfPath);
        float velocityOfLastResort = 0.3f;
        
        // One column past the last one. A landing at or beyond it, or at or beyond 0, snaps to the
        // nearer end.
        float maxX = VerticalScrollers.Count * -300;
        // With no groups, nothing snaps.
        if(VerticalScrollers.Count < 1){
            return;
        }
                
        float ratio;
        // With no velocity, it snaps from where it stands in 0.3 s.
        if (Mathf.Approximately(_velocity.x, 0.0f)) {
            scrollTime = velocityOfLastResort;
            ratio = HorizontalScroller.localPosition.x;
        } else {
            
            // Projected landing point is the position plus velocity / 0.4, i.e. velocity × 2.5.
            ratio = HorizontalScroller.localPosition.x + _velocity.x / decelerationRate;
            
            float speed = Mathf.Abs(_velocity.x);
            scrollTime = Time.fixedDeltaTime * (velocityControl - Mathf.Log10(speed)) / Mathf.Log10((speed - speed * decelerationRate) / speed);
            scrollTime = Mathf.Max(scrollTime, velocityOfLastResort) * 1.5f;
        }
        
        if(ratio <= maxX || ratio >= 0.0f){
            if(ratio >= 0f){
                ScrollToColumn(0, scrollTime);
            }else{
                ScrollToColumn(VerticalScrollers.Count - 1, scrollTime);
            }
        }else{
            // For example, a landing at -450 gives column 1, and column 2 when moving left.
            int id = Mathf.FloorToInt(Mathf.Abs(ratio / 300));
            if(_velocity.x < 0.0f){
                id += 1;
            }
            id = Mathf.Clamp(id, 0, VerticalScrollers.Count - 1);

            ScrollToColumn(id, scrollTime);
        }
    }

    //similar to the horizontal snap, but accounts for vertical scrolling.
    protected void VerticalSnap() {
        
        float scrollTime = 0.3f;
        float decelerationRate = 0.4f;
        float targetVelocityAtEndOfPath = 0.0001f;
        
        float velocityControl = Mathf.Log10(targetVelocityAtEndOfPath);
        float velocityOfLastResort = 0.3f;
        
        // Read before the item check. Requires an active group, which is null when there are no
        // groups.
        float maxY = ActiveVerticalScroller.Size.y;
        if(ActiveVerticalScroller.Items.Count < 1){
            return;
        }
                
        float ratio;
        if (Mathf.Approximately(_velocity.y, 0.0f)) {
            scrollTime = velocityOfLastResort;
            ratio = ActiveVerticalScroller.localPosition.y;
        }else{
            
            ratio = ActiveVerticalScroller.localPosition.y + _velocity.y / decelerationRate;
            
            float speed = Mathf.Abs(_velocity.y);
            scrollTime = Time.fixedDeltaTime * (velocityControl - Mathf.Log10(speed)) / Mathf.Log10((speed - speed * decelerationRate) / speed);
            scrollTime = Mathf.Max(scrollTime, velocityOfLastResort) * 1.5f;
        }
        
        if(ratio >= maxY || ratio <= 0.0f){
            if(ratio <= 0f){
                ScrollToRow(0, scrollTime);
            }else{
                ScrollToRow(ActiveVerticalScroller.Items.Count - 1, scrollTime);
            }

        }else{
            // Same rule as columns with 400-unit rows. For example, a landing at 850 gives row 2,
            // and row 3 when moving down.
            int id = Mathf.FloorToInt(Mathf.Abs(ratio / 400));
            if(_velocity.y < 0.0f){
                id += 1;
            }
            id = Mathf.Clamp(id, 0, ActiveVerticalScroller.Items.Count - 1);

            ScrollToRow(id, scrollTime);
        }
    }
    
    private void ScrollToColumn(int id, float time){
        // Velocity is cleared so momentum does not fight the tween.
        _velocity = Vector2.zero;
        // Check the existing property of a Column Id and determines where it should be based on the current ID.
        _horizontalOffset = new Vector2(id * -300, 0f);
        
        //if the animation is already moving, stop it.
        //this is to prevent a lot of animations in very fast motions.
        if(moveAnimator != null){
            // Rows and columns share this one animator. Starting any move stops whichever tween is
            // running, horizontal or vertical.
            moveAnimator.AnimationControl.Stop();
        }
        
        //animates the horizontal view towards the next or previous screen.
        moveAnimator = HorizontalScroller.MoveToLocal(_horizontalOffset, time, EaseType.easeOutCirc);
        
        //after we scroll, we update the info on the screen. this can't be called instantly, otherwise, it won't synced.
        //the synchronization is really important.
        StartCoroutine(SetId(time, id));
    }
    
    private void ScrollToRow(int id, float time){
        _velocity = Vector2.zero;
        
        // Check the existing property of a Column Id and determines where it should be based on the current ID.
        _verticalOffset = new Vector2(ActiveVerticalScroller.startingHorizontalLocation + id * 200 * 2 / Mathf.Tan(69.5f * Mathf.Deg2Rad), id * 200 * 2);

        //if the animation is already moving, stop it.
        //this is to prevent a lot of animations in very fast motions.
        if(moveAnimator != null){
            moveAnimator.AnimationControl.Stop();
        }
        
        //animates the vertical view towards the next or previous screen.
        moveAnimator = ActiveVerticalScroller.transform.MoveToLocal(_verticalOffset, time, EaseType.easeOutCirc);
        
        //after we scroll, we update the info on the screen. this can't be called instantly, otherwise, it won't synced.
        //the synchronization is really important.
        StartCoroutine(SetVerticalId(time, id));
    }
    
    IEnumerator SetId(float time, int id){
    
        //The animation in this method is an absolute position on the row element the player has selected.
        //The info on the screen is animated using a fade in.
        inventoryActiveElements.UpdateInfo(id, VerticalScrollersGroups[id].CurrentVerticalScrollerID);
        inventoryActiveElements.AnimateFade(time);
        
        yield return new WaitForSeconds(time);
        
        // Committed only after the wait, so ActiveVerticalScroller still refers to the old group
        // during the tween.
        CurrentScrollerID = id;

        //updates the tab and title.
        tabTitle.Text = InventoryExtension.inventoryGroups[id].name.ToUpper();
        for (int a = 0; a < tabs.Length; a++) {
            tabs[a].State = Prop_GuiControlState.Normal;
        }
        // The selected tab is shown by disabling it; all the others return to Normal.
        tabs[id].State = Prop_GuiControlState.Disabled;
        
        //sets the previous id to view the text to be updated.
        _previousScrollerID = id;

        //sets the florr and centering the item to a hori angle.
        ScrollToRow(ActiveVerticalScrollerID, .3f);
    }

    /// <summary>
    /// Stopping a tween does not stop this coroutine. An earlier one still writes its id when its
    /// wait ends.
    /// </summary>
    IEnumerator SetVerticalId(float time, int id){
        inventoryActiveElements.UpdateInfo(CurrentScrollerID, id);
        inventoryActiveElements.AnimateFade(time);
        yield return new WaitForSeconds(time);
        ActiveVerticalScrollerID = id;
        _previousCurrentVerticalScrollerID = id;
        scrolling = false;
    }
    
    //four methods to handle which item to go to next.
    public void GoToNext(){
        if(!scrolling){
            if(TutorialNext != null){
                // Fires even at the last group, where no move follows.
                TutorialNext();
            }
            int id = Mathf.Clamp(CurrentScrollerID + 1, 0, VerticalScrollers.Count - 1);
            // When already at an end, nothing moves and the lock stays off.
            if(CurrentScrollerID != id){
                scrolling = true;
                nextButton.audio.Play();
                ScrollToColumn(id, 0.3f);
            }
        }
    }
    
    public void GoToPrevious(){
        if(!scrolling){
            int id = Mathf.Clamp(CurrentScrollerID - 1, 0, VerticalScrollers.Count - 1);
            if(CurrentScrollerID != id){
                scrolling = true;
                previousButton.audio.Play();
                ScrollToColumn(id, 0.3f);
            }
        }
    }
    
    public void GoDown(){
        if(!scrolling){
            if(TutorialDown != null){
                TutorialDown();
            }
            int id = Mathf.Clamp(ActiveVerticalScroller.CurrentVerticalScrollerID + 1, 0, ActiveVerticalScroller.Items.Count - 1);
            
            if(ActiveVerticalScroller.CurrentVerticalScrollerID != id){
                scrolling = true;
                previousButton.audio.Play();
                ScrollToRow(id, 0.3f);
            }
        }
    }
    
    public void GoUp(){
        if(!scrolling){
            int id = Mathf.Clamp(ActiveVerticalScroller.CurrentVerticalScrollerID - 1, 0, ActiveVerticalScroller.Items.Count - 1);    
            if(ActiveVerticalScroller.CurrentVerticalScrollerID != id){
                scrolling = true;
                previousButton.audio.Play();
                ScrollToRow(id, 0.3f);
            }
        }
    }

    //when the inventory screen is loaded, focus on the first item view.
    public void InitActiveItem(){
        inventoryActiveElements.UpdateInfo(0, 0);
        ScrollToRow(ActiveVerticalScrollerID, .3f);   
    }

    void SetupEachCurrentRow(){
        
    }
}
