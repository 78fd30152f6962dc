using UnityEngine;
using System.Collections;

public class ScrollMapValueSetter : MonoBehaviour {
    
    IEnumerator Start () {
        //add a slight delay
        yield return new WaitForEndOfFrame();
        Prop_InterfaceScrollArea scrollArea = GetComponent<Prop_InterfaceScrollArea>();
        scrollArea.Offset = new Vector2(0, 763);
    }
    
    // Update is called once per frame
    void Update () {
        
    }
}
