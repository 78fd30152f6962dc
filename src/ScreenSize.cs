/*
 * Copies the current screen width and height into size every frame, in the editor as well as in
 * play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScreenSize : MonoBehaviour {
    public Vector2 size;

    void Update()
    {
        size = new Vector2(Screen.width, Screen.height);
    }
}
