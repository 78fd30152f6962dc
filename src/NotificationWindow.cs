using UnityEngine;
using System;
using Prop_Animation;

public class NotificationWindow : MonoBehaviour
{
    /// <summary>
    /// Delegate to talk to the MainMenu
    /// </summary>
    public Action WindowSuccess;

    /// <summary>
    /// Delegate to talk to the Main Menu
    /// </summary>
    public Action WindowCanceled;

    /// <summary>
    /// The title in the window
    /// </summary>
    public Prop_InterfaceTextRotation title;

    /// <summary>
    /// The window content
    /// </summary>
    public Prop_InterfaceTextRotation content;

    /// <summary>
    /// The window accept button
    /// </summary>
    public Prop_InterfaceNineSliceRotationButton acceptButton;

    /// <summary>
    /// The window cancel button
    /// </summary>
    public Prop_InterfaceNineSliceRotationButton cancelButton;
    
    /// <summary>
    /// Needed GameObject references, can be overridden in inherriting class
    /// </summary>
    protected GameObject _gameObject;
    
    /// <summary>
    /// The transform component of the gameObject
    /// </summary>
    protected Transform _transform;
    
    /// <summary>
    /// reference to the AlertWindowManager which handles background alpha and managing window show and hide
    /// </summary>
    protected AlertWindowManager alertWindowManager;

    protected Vector3 acceptButtonDefaultPos;
    protected Vector3 cancelButtonDefaultPos;

    /// <summary>
    /// Our animator property, can be accessed via inherriting classes
    /// </summary>
    protected Prop_Animator propAnimator;


    protected virtual void Awake()
    {
        _transform = transform;
        _gameObject = gameObject;

        alertWindowManager = FindObjectOfType(typeof(AlertWindowManager)) as AlertWindowManager;

        if (acceptButton != null)
        {
            acceptButton.ScriptToCall = _gameObject;
            // The button invokes these handlers by their string name, so renaming Success or
            // Canceled means updating this string and the one for the cancel button.
            acceptButton.MethodToRun = "Success";
            // Stored so ShowWindow can undo the centering it applies when only one button is
            // shown.
            acceptButtonDefaultPos = acceptButton.gameObject.transform.localPosition;
        }
        if (cancelButton != null)
        {
            cancelButton.ScriptToCall = _gameObject;
            cancelButton.MethodToRun = "Canceled";
            cancelButtonDefaultPos = cancelButton.gameObject.transform.localPosition;
        }

        // The window starts hidden; ShowWindow reactivates it through Show.
        _gameObject.SetActive(false);
    }

    private string cancelButtonString = string.Empty;

    /// <summary>
    /// CancelButtonString
    /// </summary>
    public string CancelButtonString { get { return cancelButtonString; } set { cancelButtonString = value; } }

    private string acceptButtonString = string.Empty;

    /// <summary>
    /// AcceptButtonString
    /// </summary>
    public string AcceptButtonString { get { return acceptButtonString; } set { acceptButtonString = value; } }


    protected virtual void Start()
    {
    }

    protected virtual void OnDisable()
    {
        // Callbacks are cleared whenever the window is deactivated, so each caller must assign
        // them again before its next ShowWindow.
        WindowSuccess = null;
        WindowCanceled = null;
    }

    /// <summary>
    /// Shows the window with the settings provided before calling the Normal ShowWindow() function
    /// </summary>
    public virtual void ShowWindow(string Title, string Content, string AcceptButton, string CancelButton)
    {
        CancelButtonString = CancelButton;
        AcceptButtonString = AcceptButton;

        // Halts any window animation still running before the new contents are applied.
        alertWindowManager.StopAnimations();

        title.Text = Title;

        if (content != null)
        {
            content.Text = Content;
        }
        if (acceptButton != null)
        {
            // Restores the default position first, because an earlier call may have moved this
            // button to the centre.
            acceptButton.gameObject.transform.localPosition = acceptButtonDefaultPos;
            // A null or empty label hides the button.
            acceptButton.gameObject.SetActive(!string.IsNullOrEmpty(AcceptButton));
            if (acceptButton.gameObject.activeSelf)
            {
                // Requires the button's first child to carry the label component.
                acceptButton.transform.GetChild(0).GetComponent<Prop_InterfaceTextRotation>().Text = AcceptButton;
            }
        }
        if (cancelButton != null)
        {
            cancelButton.gameObject.transform.localPosition = cancelButtonDefaultPos;
            cancelButton.gameObject.SetActive(!string.IsNullOrEmpty(CancelButton));
            if (cancelButton.gameObject.activeSelf)
            {
                cancelButton.transform.GetChild(0).GetComponent<Prop_InterfaceTextRotation>().Text = CancelButton;
            }
        }

        // With exactly one button, that button is moved to x = 0 while y and z are kept.
        if (!string.IsNullOrEmpty(AcceptButton) && string.IsNullOrEmpty(CancelButton))
        {
            acceptButton.gameObject.transform.localPosition = new Vector3(0, acceptButton.gameObject.transform.localPosition.y, acceptButton.gameObject.transform.localPosition.z);
        }
        else if (string.IsNullOrEmpty(AcceptButton) && !string.IsNullOrEmpty(CancelButton))
        {
            cancelButton.gameObject.transform.localPosition = new Vector3(0, cancelButton.gameObject.transform.localPosition.y, cancelButton.gameObject.transform.localPosition.z);
        }

        ShowWindow();
    }

    #region ShowWindow(); HideWindow(); StopAllAnimations(); Show(); ShowFinished(); Hide(); Success(); Canceled();

    /// <summary>
    /// ShowWindow
    /// </summary>
    public virtual void ShowWindow()
    {
        alertWindowManager.ShowWindow(Show);
    }

    /// <summary>
    /// HideWindow
    /// </summary>
    protected virtual void HideWindow()
    {
        alertWindowManager.HideWindow();
        _gameObject.SetActive(false);
    }

    /// <summary>
    /// StopAllAnimations
    /// </summary>
    public virtual void StopAllAnimations()
    {
        if (propAnimator != null)
        {
            propAnimator.animatorDidComplete = null;
            propAnimator.AnimationControl.Stop();
        }
        propAnimator = null;
        // Zero scale leaves Show's animation growing from nothing.
        _transform.localScale = Vector3.zero;
        _gameObject.SetActive(false);
    }

    /// <summary>
    /// Show
    /// </summary>
    public virtual void Show()
    {
        _gameObject.SetActive(true);
        // Grows from the current scale to full size over 0.3 seconds.
        propAnimator = _transform.ScaleToLocal(Vector3.one, 0.3f, Prop_EasingEquations.EaseType.easeOutQuad, true);
        propAnimator.animatorDidComplete = ShowFinished;
    }

    /// <summary>
    /// ShowFinished
    /// </summary>
    private void ShowFinished()
    {
        // The manager sees this window as visible only once the grow animation has finished.
        alertWindowManager.currentVisibleWindow = this;
    }

    /// <summary>
    /// Hide
    /// </summary>
    public virtual void Hide()
    {
        // Cleared at the start of the hide rather than at its end, so the manager stops treating
        // this window as visible straight away.
        alertWindowManager.currentVisibleWindow = null;
        propAnimator = _transform.ScaleToLocal(Vector3.zero, 0.3f, Prop_EasingEquations.EaseType.easeOutQuad, true);
        // The window is deactivated only after the shrink completes, and that also clears the
        // callbacks.
        propAnimator.animatorDidComplete = HideWindow;
    }

    /// <summary>
    /// Success
    /// </summary>
    protected virtual void Success()
    {
        // The callback still runs, because the hide only clears it when the shrink animation ends.
        Hide();
        if (WindowSuccess != null)
        {
            WindowSuccess();
        }
    }

    /// <summary>
    /// Canceled
    /// </summary>
    public virtual void Canceled()
    {
        Hide();
        if (WindowCanceled != null)
        {
            WindowCanceled();
        }
    }

    #endregion
}
