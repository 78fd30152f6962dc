/*
 * Test viewer for swapping clothing parts on a ModelLoader with IMGUI buttons. theType chooses
 * both the button set and the camera: cams[0], cams[1] and cams[2] go with torso, legs and head. A
 * swap writes the chosen item into both theLodaout and savedLoadout and reloads the model. Isolate
 * blanks every slot of theLodaout and copies back only the selected category's slot. Back assigns
 * savedLoadout to theLodaout and returns to the category menu.
 */
using UnityEngine;

public class ModelTest : MonoBehaviour
{
	public Camera[] cams;
	
	public Item_Stats[] hands;
	
	public ModelLoader theModel;
	public Item_Stats[] torsos;
	public Item_Stats[] legs;
	public Item_Stats[] heads;
	public Item_Stats blankPart;
	/// <summary>
	/// None shows the category menu; the other values show that category's part buttons.
	/// </summary>
	private enum ModelSelectedType{Torso,Legs,Head,None}
	
	private ModelSelectedType theType;
	
	private BodyLoadout theLodaout;
	
	//Used to restore to old state when isolating parts
	private BodyLoadout savedLoadout;
	// Use this for initialization
	void Start ()
	{
		// Only the first camera is left on at start.
		TurnOffCams();
		cams[0].enabled = true;
		theType = ModelSelectedType.None;
		theLodaout = theModel.CurrentBodyLoadout;
		savedLoadout = theModel.CurrentBodyLoadout;
	}
	void IsolatePart(Item_Stats part)
	{
		//Make sure all items are blank to start
		theLodaout.belt_item = blankPart;
		theLodaout.feet_item = blankPart;
		theLodaout.head_item = blankPart;
		theLodaout.hands_item = blankPart;
		theLodaout.head_accessory  = blankPart;
		theLodaout.legs_accessory = blankPart;
		theLodaout.legs_item = blankPart;
		theLodaout.chest_item = blankPart;
		// With None no slot is restored, though Isolate buttons only appear when a category is
		// selected.
		switch(theType)
		{
		case ModelSelectedType.Torso:
			theLodaout.chest_item = savedLoadout.chest_item;
			break;
		case ModelSelectedType.Legs:
			theLodaout.legs_item = savedLoadout.legs_item;
			break;
		case ModelSelectedType.Head:
			theLodaout.head_accessory = savedLoadout.head_accessory;
			break;
		}
		SwapParts();
	}
	
	/// <summary>
	/// The hands item is chosen by the torso's slot type: Nude uses hands[0], SemiNude hands[1] and
	/// Clothed hands[2]; any other type leaves the hands unchanged.
	/// </summary>
	void SwapTorso(Item_Stats item)
	{
		theLodaout.chest_item = item;
		savedLoadout.chest_item = item;
		switch(item.theType)
		{		
		case StatItemSlotType.Nude:
			theLodaout.hands_item = hands[0];
			savedLoadout.hands_item = hands[0];
			break;
		case StatItemSlotType.SemiNude:
			theLodaout.hands_item = hands[1];
			savedLoadout.hands_item = hands[1];
			break;
		case StatItemSlotType.Clothed:
			theLodaout.hands_item = hands[2];
			savedLoadout.hands_item = hands[2];
			break;
		}
		SwapParts();
	}
	void SwapLegs(Item_Stats item)
	{
		theLodaout.legs_item = item;
		savedLoadout.legs_item = item;
		SwapParts();
	}
	void SwapHead(Item_Stats item)
	{
		theLodaout.head_accessory = item;
		savedLoadout.head_accessory = item;
		SwapParts();
	}
	
	/// <summary>
	/// Every swap goes through this method: it pushes theLodaout onto the model and reloads all of
	/// its parts.
	/// </summary>
	void SwapParts()
	{
		theModel.CurrentBodyLoadout = theLodaout;
		theModel.LoadAllParts();
	}
	void Reset()
	{
		theLodaout = savedLoadout;
		SwapParts();
		// The category is cleared after reloading, so the next OnGUI pass shows the category menu
		// again.
		theType = ModelSelectedType.None;
	}
	void TurnOffCams()
	{
		foreach(Camera c in cams)
			c.enabled = false;
	}
	/// <summary>
	/// GUI.Button returns true during the pass in which it is clicked, so each branch acts once per
	/// click. The part buttons index torsos, legs and heads from 0 to 3, so each array needs four
	/// entries.
	/// </summary>
	void OnGUI ()
	{
		switch(theType)
		{
		case ModelSelectedType.None:
			if(GUI.Button(new Rect(0,0,100,30), "Torso"))
			{
				TurnOffCams();
				cams[0].enabled = true;
				theType = ModelSelectedType.Torso;
			}
			if(GUI.Button(new Rect(0,50,100,30), "Legs"))
			{
				TurnOffCams();
				cams[1].enabled = true;
				theType = ModelSelectedType.Legs;
			}
			if(GUI.Button(new Rect(0,100,100,30), "Head"))
			{
				TurnOffCams();
				cams[2].enabled = true;
				theType = ModelSelectedType.Head;
			}
		// The break in each case keeps a category chosen this pass from drawing its part buttons
		// before the next OnGUI call.
		break;
		case ModelSelectedType.Torso:
			if(GUI.Button(new Rect(0,0,100,30), "Biker"))
			{
				SwapTorso(torsos[0]);
			}
			if(GUI.Button(new Rect(0,50,100,30), "Long Sleeve"))
			{
				SwapTorso(torsos[1]);
			}
			if(GUI.Button(new Rect(0,100,100,30), "Short Sleeve"))
			{
				SwapTorso(torsos[2]);
			}
			if(GUI.Button(new Rect(0,150,100,30), "Tight"))
			{
				SwapTorso(torsos[3]);
			}
			if(GUI.Button(new Rect(0,300,100,30), "Isolate"))
			{
				IsolatePart(theLodaout.chest_item);
			}			
			if(GUI.Button(new Rect(0,500,100,30), "Back"))
			{
				Reset();
			}
		break;
		case ModelSelectedType.Legs:
			if(GUI.Button(new Rect(0,0,100,30), "BDUs"))
			{
				SwapLegs(legs[0]);
			}
			if(GUI.Button(new Rect(0,50,100,30), "Biker A"))
			{
				SwapLegs(legs[1]);
			}		
			if(GUI.Button(new Rect(0,100,100,30), "Biker B"))
			{
				SwapLegs(legs[2]);
			}	
			if(GUI.Button(new Rect(0,150,100,30), "Jeans"))
			{
				SwapLegs(legs[3]);
			}	
			if(GUI.Button(new Rect(0,300,100,30), "Isolate"))
			{
				IsolatePart(theLodaout.legs_item);
			}			
			if(GUI.Button(new Rect(0,500,100,30), "Back"))
			{
				Reset();
			}
		break;
		case ModelSelectedType.Head:
			if(GUI.Button(new Rect(0,0,100,30), "Bandana"))
			{
				SwapHead(heads[0]);
			}
			if(GUI.Button(new Rect(0,50,100,30), "Gasmask"))
			{
				SwapHead(heads[1]);
			}
			if(GUI.Button(new Rect(0,100,100,30), "Hard Hat"))
			{
				SwapHead(heads[2]);
			}
			if(GUI.Button(new Rect(0,150,100,30), "Helmet"))
			{
				SwapHead(heads[3]);
			}
			if(GUI.Button(new Rect(0,300,100,30), "Isolate"))
			{
				IsolatePart(theLodaout.head_accessory);
			}			
			if(GUI.Button(new Rect(0,500,100,30), "Back"))
			{
				Reset();
			}
		break;	
		}
	}
}
