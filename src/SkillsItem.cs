/*
 * SkillItemInfo holds one skill's per-level arrays, all indexed by level. SkillsItem shows one
 * skill: Init stores the info, and UpdateInfo reads the level from SkillExtension and fills the
 * labels. Upgrade opens either a confirm prompt or a not-enough-coins prompt and sets showIAP to
 * record which one. OnAccepted reads showIAP to either pay and level up, or open the coin purchase
 * window. When that window closes, Upgrade runs again.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillItemInfo {

	public string 	title;
	public string[]	description;
	public int[] 	percents;
	public int[]	costs;
	public string[]	image;

	public override string ToString ()
	{
		return string.Format ("[SkillItemInfo]: [title:{0}, description:{1}, percents:{2}", title, description, percents.Length);
	}
}

public class SkillsItem : MonoBehaviour {
	
	public Prop_InterfaceTextRotation Title;
	public Prop_InterfaceTextRotation Details;
	public Prop_InterfaceTextRotation Next;
	public Prop_InterfaceTextRotation Cost;
	public Prop_InterfaceSprite Icon;
	public Prop_InterfaceNineSliceRotationButton UpgradeButton;

	public int currentLevel;
	public SkillItemInfo skillInfo;

	SkillsController skillController;

	bool showIAP;
	
	void Awake() {
		// Takes the first SkillsController found in the scene; coins are read from and charged to
		// it.
		skillController = FindObjectOfType( typeof(SkillsController) ) as SkillsController;
	}

	public void Init( SkillItemInfo _skillInfo ) {
		skillInfo = _skillInfo;
		UpdateInfo();
	}
	
	public void UpdateInfo( ) {
	
		// The icon always uses the image of level 0, whatever the current level is.
		Icon.SetAtlasNameAtIndex("SkillIcons/"+skillInfo.image[0], 0);
		Icon.UpdateMesh();
		currentLevel = SkillExtension.GetSkillLevel( skillInfo.title );
		string currentPercent = string.Empty;
		string itemCost = string.Empty;
		currentPercent = skillInfo.percents[currentLevel].ToString();
		// A cost is shown only if a level exists past the current one. With 3 costs and level 2,
		// itemCost stays empty, so SetCost shows "MAXED" and hides the button.
		if( skillInfo.costs.Length > currentLevel+1 ) {
			// A next cost of 1500 is shown as "1,500".
			itemCost = skillInfo.costs[currentLevel+1].ToString("0,0");
		}
		
		SetTitle(skillInfo.title);
		SetDescription(skillInfo.description[currentLevel]);
		SetCurrent(currentPercent);
		SetCost(itemCost);
	}

	void SetTitle( string title ) {
		Title.Text = title.ToUpper();
	}

	void SetDescription( string content ) {
		Details.Text = content;
	}
	
	void SetCurrent(string percent) {
		// An empty percent hides the current-level label instead of showing it blank.
		if(string.IsNullOrEmpty(percent)) {
			Next.gameObject.SetActive(false);
			return;
		}
		Next.gameObject.SetActive(true);
		Next.Text = string.Format("CURRENT LEVEL: {0}%", percent);
	}
	
	void SetCost(string cost) {
		if(string.IsNullOrEmpty(cost)) {
			UpgradeButton.gameObject.SetActive(false);
			cost = "MAXED";
		} else {
			UpgradeButton.gameObject.SetActive(true);
		}
		Cost.Text = cost;
	}

	public void Upgrade() 
	{
		showIAP = false;
		// Compares the coins held with the cost of the next level, not the current one.
		if(skillController.Currency >= skillInfo.costs[currentLevel+1]) {
			AlertWindowManager.ShowAlert("UPGRADE", 
				 "Are you sure you want to purchase "+skillInfo.title+" upgrade for "+skillInfo.costs[currentLevel+1].ToString("#,##0")+" coins?", 
				"BUY", 
				"CANCEL", 
				OnAccepted,
				null);
		}else {
			showIAP = true;
			AlertWindowManager.ShowAlert("UPGRADE", 
				 "You don't have enough coins to purchase "+skillInfo.title+", would you like to purchase some more coins (You need "+( skillInfo.costs[currentLevel+1] - skillController.Currency)+" coins)?", 
				"GET COINS", 
				"CANCEL", 
				OnAccepted,
				OnCanceled);
		}
	}

	public void OnUpgrade() 
	{
		// The level is clamped to the last entry of percents, so it cannot pass the top level.
		currentLevel++;
		if(currentLevel >= skillInfo.percents.Length)
		{
			currentLevel = skillInfo.percents.Length -1;
		}

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("skillLevel", currentLevel.ToString());
		
		PropAnalyticsManager.LogEventWithParameters("sk_"+SkillExtension.skillLevels[skillInfo.title], parameters);
		PropAnalyticsManager.LogEvent("sk_Purchase");
		
		SkillExtension.skillLevels[skillInfo.title] = currentLevel.ToString();
		SkillExtension.SaveItemLevel();
		UpdateInfo();
	}

	public void OnAccepted() {

		if(showIAP) {
			PropAnalyticsManager.LogEvent("iap_NotEnough_GetCoins");
			AlertWindowManager.ShowIAP("ADD COINS", string.Empty, "DONE", string.Empty, OnIAPWindowClosed, null, OnPurchased);
		}else {
			// Coins are charged before OnUpgrade, because OnUpgrade increments currentLevel and
			// would shift the cost index.
			skillController.Currency -= skillInfo.costs[ currentLevel+1 ];
			OnUpgrade();
			showIAP = false;
		}
	}

	void OnCanceled() {
		PropAnalyticsManager.LogEvent("iap_NotEnough_Cancel");
		showIAP = false;
	}

	void OnPurchased(int coins) {
		skillController.OnPurchased(coins);
	}

	/// <summary>
	/// Reopening Upgrade repeats the coin check with whatever was bought.
	/// </summary>
	void OnIAPWindowClosed() {
		Upgrade();
	}
}
