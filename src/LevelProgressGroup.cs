/*
 * Groups one level's progress bar, texts, label and image so other code can set them together.
 */
using UnityEngine;

public class LevelProgressGroup : MonoBehaviour 
{
	public Prop_InterfaceNineSliceProgressBar progressBar;
	public Prop_InterfaceTextRotation progressText;
	public Prop_InterfaceTextRotation label;
	public Prop_InterfaceSprite image;
	public Prop_InterfaceTextRotation statPoint;
}
