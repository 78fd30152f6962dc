/*
 * Shows a notification window holding either a coin amount or a note card, hiding the other before
 * the window opens. Note materials are loaded from Resources by id and cached, so each id loads at
 * most once for each window instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGameNotificationWindow : NotificationWindow 
{
	public Prop_InterfaceCard noteCard;
	
	public Prop_InterfaceText coinsText;
	public GameObject coinsObject;
	
	private Dictionary<int, Material> materialList = new Dictionary<int, Material>();
	
	public void ShowCoins(int coinsValue)
	{
		if (coinsText != null && coinsObject != null)
		{	
			coinsText.Text = coinsValue.ToString();
				
			coinsText.gameObject.SetActive(true);
			coinsObject.SetActive(true);
		}
		
		if (noteCard != null)
			noteCard.gameObject.SetActive(false);
		
		ShowWindow();
	}
	
	public void ShowNotes(int notesID)
	{
		if (coinsText != null && coinsObject != null)
		{
			coinsText.gameObject.SetActive(false);
			coinsObject.SetActive(false);
		}
		
		if (noteCard != null)
			noteCard.gameObject.SetActive(true);
		
		Material noteMat = null;
		
		// Id 3 loads "Notes/NoteBase_3". A failed load is not cached, so it is retried on the next
		// call, and the card keeps whatever material it already had.
		if (materialList.ContainsKey(notesID))
			noteMat = materialList[notesID];
		else
		{
			noteMat = Resources.Load("Notes/NoteBase_" + notesID, typeof(Material)) as Material;
			
			if (noteMat != null)
				materialList.Add(notesID, noteMat);
		}
		
		if (noteMat != null && noteCard != null)
			noteCard.renderer.material = noteMat;
		
		// The card is rebuilt after any new material is assigned.
		if (noteCard != null)
			noteCard.CreateCard();
		
		ShowWindow();
	}
	
}
