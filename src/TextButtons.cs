using UnityEngine;
using System.Collections;

/// <summary>
/// Text that turns into a tappable button and forwards each tap through SendMessage to a method on
/// another object.
/// </summary>
public class TextButtons : MonoBehaviour {
    //what script are you calling?
    [SerializeField]
    protected GameObject _scriptToCall;               
    //what method inside that script are you calling?
    [SerializeField]
    protected string _methodToRun;                       
    //what variable do you need to pass, if any?
    [SerializeField]
    protected string _variableToPass;
    //tap input for when the button is clicked
    protected Prop_TapGestureRecognizer _tapGestureRecognizer;
    
    public static TextButtons CreateInstance(string gameObjectName, string content, int layer, TextAsset font, Material mat){
        GameObject textButton = new GameObject(gameObjectName);
        textButton.layer = layer;
        TextButtons button = textButton.AddComponent<TextButtons>();
        
        //the main difference between regular text and interface text
        //interface text rotates like a wheel, regular interface rotates in normal orthographic 
        Prop_InterfaceTextRotation textRotation = textButton.AddComponent<Prop_InterfaceTextRotation>();
        textRotation.FontAsset = font;
        textRotation.Rotation = -15f;
        textRotation.Type = RotationType.HorizontalRombus;
        textRotation.AnchorPoint = AnchorPoint.TopLeft;
        textRotation.HorizontalJustification = Prop_HorizontalJustification.Center;
        textRotation.VerticalJustification = Prop_VerticalJustification.Center;
        textRotation.CharacterSize =  1f;

        textRotation.Text = content;
        // Relies on the rotated text component having added a MeshRenderer.
        textRotation.GetComponent<MeshRenderer>().material = mat;
        textRotation.UpdateMesh();
        
        // The mesh is built before the collider is added so Unity can size the collider to the
        // text bounds.
        textButton.AddComponent<BoxCollider>();
        // Reading this property creates the tap recognizer, requiring a collision hit, and hooks
        // up OnButtonTap.
        button.TapGestureRecognizer.consumeTouches = true;
        
        return button;
    }
    
    //used for the script
    public GameObject ScriptToCall
    {
        get { return _scriptToCall; }
        set { _scriptToCall = value; }
    }
    
    //method inside the script
    public string MethodToRun
    {
        get { return _methodToRun; }
        set { _methodToRun = value; }
    }
    
    //variable to pass if any
    public string VariableToPass
    {
        get { return _variableToPass; }
        set { _variableToPass = value; }
    }
    
    //handle the on click behaviors.
    public Prop_TapGestureRecognizer TapGestureRecognizer
    {
        get
        {
            if(_tapGestureRecognizer != null){
                return _tapGestureRecognizer;
            }
            _tapGestureRecognizer = gameObject.GetComponent<Prop_TapGestureRecognizer>();
            if (_tapGestureRecognizer == null) {
                _tapGestureRecognizer = gameObject.AddComponent<Prop_TapGestureRecognizer>();
                // Set only on a newly added recognizer; an existing one keeps its own setting.
                _tapGestureRecognizer.requireCollision = true;
            }
            // Assignment replaces any other handlers on this recognizer.
            _tapGestureRecognizer.gestureRecognizerEventHandler = OnButtonTap;
            return _tapGestureRecognizer;            
        }
    }
    
    //handles the tap on the button.
    protected virtual void OnButtonTap(Prop_GestureRecognizer gestureRecognizer)
    {
        if (gestureRecognizer.state != Prop_GestureRecognizerState.Ended) {
            return;
        }

        //simulates popper effect.
        StartCoroutine(Popper());
        
        //if the script isn't null, send a message.
        if(ScriptToCall){
            // Only one string argument can be passed. DontRequireReceiver keeps a missing method
            // from logging an error.
            ScriptToCall.SendMessage(MethodToRun, VariableToPass, SendMessageOptions.DontRequireReceiver); 
        } 
    }

    //the scale before the first of the pops running; a quick second tap restores it too.
    Vector3 popScale;
    int pops;

    //shrinks the button briefly, then restores its scale.
    IEnumerator Popper(){
        if(pops++ == 0){
            popScale = transform.localScale;
        }
        transform.localScale = popScale * 0.9f;
        yield return new WaitForSeconds(0.1f);
        if(--pops == 0){
            transform.localScale = popScale;
        }
    }
}
