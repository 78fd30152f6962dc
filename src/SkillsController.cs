/*
 * Drives the skills screen. Awake loads the skill data and lays out one item row per skill inside
 * the scroll area. Currency mirrors the coin count into its label. Coins are read from the
 * profile's StatPoints record when the screen is enabled, and written back when it is disabled and
 * after each purchase.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillsController : MonoBehaviour 
{
	public ModifiedScrollArea ScrollGroup;
	public GameObject skillItemContainer;
	public Vector3 startingPosition = new Vector3(363f, -206f, -10f);
	public Vector3 skillItemSize = new Vector3(95f, 375f, 0f);
	public Prop_InterfaceTextRotation currencyText;

	private float _currency;

	public float Currency {
		get { return _currency; }
		set
		{
			_currency = value;
			if(currencyText != null) 
			{
				// The value is rounded before formatting, so 12345.6 shows as "12,346".
				currencyText.Text = Mathf.RoundToInt(_currency).ToString("#,##0");
			}
		}
	}

	void OnEnable()
	{

		DataToBeSaved skillData = new DataToBeSaved();
		if(Prop_SaveSystem.loadData(out skillData, "StatPoints_"+Profile.ID)) 
		{
			Currency = skillData.coins;
		}
	}
	
	void OnDisable()
	{
		
		DataToBeSaved skillData = new DataToBeSaved();
		// The load supplies the record's other fields, so only coins changes when it is written
		// back. The save happens whether or not the load succeeds.
		if(Prop_SaveSystem.loadData(out skillData, "StatPoints_"+Profile.ID)) 
		{
		}
		skillData.coins = Currency;
		Prop_SaveSystem.saveData(skillData, "StatPoints_"+Profile.ID);
	}

	void Awake() {
		SkillExtension.Load();
		SetupGUI();
	}

	private void SetupGUI() {
		
		if( ScrollGroup == null ) return;
		if( SkillExtension.skillsItemGroups.Count == 0 ) return;
		// The scroll height covers one row per skill plus half a row. With 4 skills and a row
		// height of 375 it is 1687.5.
		ScrollGroup.ScrollSize = new Vector2( 1024f, (skillItemSize.y*( SkillExtension.skillsItemGroups.Count+ 0.5f)) );
		
		for(int i=0; i< SkillExtension.skillsItemGroups.Count; i++) {
			GameObject gObj = Instantiate( skillItemContainer ) as GameObject;
			gObj.transform.parent = ScrollGroup.Scroller;
			// Each row is offset by a whole item size per index. With the defaults, row 1 sits at
			// (268, -581, -10).
			gObj.transform.localPosition = startingPosition - (skillItemSize * i);
			SkillsItem item = gObj.GetComponent<SkillsItem>();
			item.Init( SkillExtension.skillsItemGroups[i] );
		}
	}

	private void IAPPopup()
	{
		// Opens the coin purchase window with OnPurchased as its callback, then logs the tap
		// together with the menu it came from.
		AlertWindowManager.ShowIAP("ADD COINS", string.Empty, "DONE", string.Empty, null, null, OnPurchased);
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		parameters.Add("menu", "skills");
		PropAnalyticsManager.LogEventWithParameters("iap_Tap", parameters);
	}
	
	public void OnPurchased( int coins ) 
	{
		Currency += coins;
		DataToBeSaved skillData = new DataToBeSaved();
		
		if(Prop_SaveSystem.loadData(out skillData, "StatPoints_"+Profile.ID)) {
		}
		skillData.coins = Currency;
		Prop_SaveSystem.saveData(skillData, "StatPoints_"+Profile.ID );
	}
}
