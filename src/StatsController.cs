/*
 * Runs the stats screen. OnEnable reads level, spare points, XP and per-stat points from the
 * profile's StatPoints record, and sums bonuses from the four equipped item slots. StatIncrease
 * stages points in temp counters and slides in the edit controls. StatAccept adds the staged
 * points to the real ones, logs them, saves them, notifies listeners, and clears the staging
 * through StatCancel. UpdateViews redraws every label from the committed and staged values, and
 * UpdatePlayer copies the committed values into the Stats component.
 */
using UnityEngine;
using System.Collections;
using Prop_Animation;

public class StatsController : MonoBehaviour 
{
	public Prop_InterfaceNineSliceRotationButton MapButton;
	public Prop_InterfaceNineSliceRotationButton GearButton;
	public Prop_InterfaceNineSliceRotationButton StatsButton;
	public Prop_InterfaceNineSliceRotationButton SkillsButton;
	public Prop_InterfaceNineSliceRotationButton MoreButton;
	public Prop_InterfaceTextRotation experienceText;

	/// <summary>
	/// Static callbacks: IncreaseStat fires after each staged point, and AcceptedStats fires after
	/// a commit has been saved.
	/// </summary>
	public static System.Action IncreaseStat;
	public static System.Action AcceptedStats;

	public Stats	stats;
	
	public Prop_InterfaceTextRotation Points;
	public Prop_InterfaceNineSliceProgressBar Experience;
	public Prop_InterfaceTextRotation Level;

	public StatsGroup healthView;
	public StatsGroup staminaView;
	public StatsGroup attackView;
	public StatsGroup slamView;
	
	int level;
	int points;
	float xp;
	int healthPoints = 1;
	int staminaPoints = 1;
	int attackPoints = 1;
	int slamPoints = 1;
	/// <summary>
	/// Staged points live here until StatAccept or StatCancel. tempPointUsed counts every staged
	/// point and is subtracted from points when displaying.
	/// </summary>
	int tempHealthPoints = 0;
	int tempStaminaPoints = 0;
	int tempAttackPoints = 0;
	int tempSlamPoints = 0;
	int tempPointUsed = 0;

	/// <summary>
	/// Bonus totals from equipped items. They are recomputed on each enable and are only displayed,
	/// never saved.
	/// </summary>
	int healthItems = 0;
	int staminaItems = 0;
	int attackItems = 0;
	int slamItems = 0;
	
	public GameObject editGroup;
	Vector3 editingButtonsOnScreen;
	Vector3 editingButtonsOffScreen;

	public GameObject levelGroup;
	Vector3 levelOnScreen;
	Vector3 levelOffScreen;

	/// <summary>
	/// Base values that UpdateViews adds to each stat's points.
	/// </summary>
	float healthIncrementValue = 100f;
	float staminaIncrementValue = 100f;
	float attackIncrementValue = 10f;
	float slamIncrementValue = 10f;

	void Start () {

		InventoryExtension.Load();

		editingButtonsOnScreen = editGroup.transform.localPosition;
		// The edit group is parked 50 units left and 200 units down, then hidden until the first
		// stat increase.
		editingButtonsOffScreen = editingButtonsOnScreen + new Vector3(-50f, -200f, 0f);
		editGroup.transform.localPosition = editingButtonsOffScreen;
		editGroup.SetActive(false);

		levelOnScreen = levelGroup.transform.localPosition;
		// The level group gets the same off-screen offset but stays visible at its on-screen
		// position.
		levelOffScreen = levelOnScreen + new Vector3(-50f, -200f, 0f);

		UpdateViews();
		UpdatePlayer();
	}

	void OnEnable() 
	{
		DataToBeSaved levelData = new DataToBeSaved();
		if(Prop_SaveSystem.loadData(out levelData, "StatPoints_"+Profile.ID)) 
		{
			level = levelData.level;
			points = levelData.StatsPoints;
			xp = levelData.xp;
			healthPoints = levelData.StatsHealth;
			staminaPoints = levelData.StatsStamina;
			attackPoints = levelData.StatsAttack;
			slamPoints = levelData.StatsSlam;
		}

		EquippedInventoryData inventoryData = new EquippedInventoryData();
		if(Prop_SaveSystem.loadData(out inventoryData, "EquippedInventoryItems_"+Profile.ID)) 
		{
			// The item totals are zeroed before the four slots are summed, so enabling the screen
			// again does not count items twice.
			healthItems = 0;
			staminaItems = 0;
			attackItems = 0;
			slamItems = 0;
			UpdateItemStats(inventoryData.chest);
			UpdateItemStats(inventoryData.shoes);
			UpdateItemStats(inventoryData.weapon);
			UpdateItemStats(inventoryData.pants);
		}

		UpdateViews();
	}

	void SaveStatData() 
	{

		DataToBeSaved levelData = new DataToBeSaved();
		// The record is loaded first so that level, XP and coins survive. Only the stat fields are
		// overwritten before saving.
		if(Prop_SaveSystem.loadData(out levelData, "StatPoints_"+Profile.ID)) 
		{
		}
		levelData.StatsPoints = points;
		levelData.StatsHealth = healthPoints;
		levelData.StatsStamina = staminaPoints;
		levelData.StatsAttack = attackPoints;
		levelData.StatsSlam = slamPoints;
		Prop_SaveSystem.saveData(levelData, "StatPoints_"+Profile.ID);
		UpdatePlayer();
	}

	void UpdateItemStats(string key)
	{
		// Empty slots and keys unknown to the inventory table add nothing.
		if(!string.IsNullOrEmpty(key) && InventoryExtension.inventoryPrefabReference.ContainsKey(key)) {
			healthItems += InventoryExtension.inventoryPrefabReference[key].health;
			staminaItems += InventoryExtension.inventoryPrefabReference[key].stamina;
			attackItems += InventoryExtension.inventoryPrefabReference[key].attack;
			slamItems += InventoryExtension.inventoryPrefabReference[key].slam;
		}
	}
	
	/// <summary>
	/// Each level gained grants 2 points, and XP is set to the minimum of the new level. Going from
	/// level 3 with amount 1 gives level 4 and 2 more points.
	/// </summary>
	void UpgradePlayer(int amount) {
		DataToBeSaved levelData = new DataToBeSaved();
		if(Prop_SaveSystem.loadData(out levelData, "StatPoints_"+Profile.ID)) 
		{
		}
		levelData.level += amount;
		level = levelData.level;
		points += amount*2;
		xp = levelData.xp = XPManager.LevelMinXP(levelData.level);
		Prop_SaveSystem.saveData(levelData, "StatPoints_"+Profile.ID);
		UpdateViews();
	}

	void UpdatePlayer() {
		if(stats != null) 
		{
			stats.healthPoints = healthPoints;
			// Health and stamina are refilled to their maximums right after their points are set.
			stats.Health = stats.MaxHealth;
			stats.staminaPoints = staminaPoints;
			stats.Stamina = stats.MaxStamina;
			stats.attackPoints = attackPoints;
			stats.slamPoints = slamPoints;
			stats.level = level;
			stats.experiencePoints = (int)xp;
		}
	}
	
	void UpdateViews() {
		Points.Text = "POINTS: "+(points - tempPointUsed);
		// PadLeft keeps two characters, so level 7 shows as " 7".
		Level.Text = level.ToString().PadLeft(2);
		Experience.SliderValue = XPManager.PlayerExperiencePercent();
		experienceText.Text = "XP " + XPManager.LevelXpForLevel( level, xp ) + "/" + XPManager.LevelMaxXPForLevel( level );
		// The add buttons stay visible while the remaining unstaged points are anything other than
		// zero.
		healthView.ShowAddButton( (points - tempPointUsed) != 0 );
		staminaView.ShowAddButton( (points - tempPointUsed) != 0 );
		attackView.ShowAddButton( (points - tempPointUsed) != 0 );
		slamView.ShowAddButton( (points - tempPointUsed) != 0 );
		
		healthView.ItemPoints = healthItems;
		staminaView.ItemPoints = staminaItems;
		attackView.ItemPoints = attackItems;
		slamView.ItemPoints = slamItems;
		
		int statPoints = healthPoints + tempHealthPoints;
		// Health shows 100 plus 10 per committed and staged point; 3 points plus 1 staged gives
		// 140. Attack below adds 1 per point instead of 10, so 5 points give 15. A result of 0 is
		// shown as 1.
		healthView.StatPoints = Mathf.RoundToInt(healthIncrementValue + statPoints*10);
		if(healthView.StatPoints == 0) healthView.StatPoints = 1;
		statPoints = staminaPoints + tempStaminaPoints;
		staminaView.StatPoints = Mathf.RoundToInt(staminaIncrementValue + statPoints*10);
		if(staminaView.StatPoints == 0) staminaView.StatPoints = 1;
		statPoints = attackPoints + tempAttackPoints;
		attackView.StatPoints = Mathf.RoundToInt(attackIncrementValue + statPoints);
		if(attackView.StatPoints == 0) attackView.StatPoints = 1;
		statPoints = slamPoints + tempSlamPoints;
		slamView.StatPoints = Mathf.RoundToInt(slamIncrementValue + statPoints*10);
		if(slamView.StatPoints == 0) slamView.StatPoints = 1;
	}

	public void StatIncrease(string stat){

		// The coroutine is started by name on every increase, so it can also be stopped by name.
		StartCoroutine("SwitchModes", true);

		switch(stat) {
		case "health":
			tempHealthPoints++;
			break;
		case "stamina":
			tempStaminaPoints++;
			break;
		case "attack":
			tempAttackPoints++;
			break;
		case "slam":
			tempSlamPoints++;
			break;
		}
		tempPointUsed++;
		UpdateViews();
		if( IncreaseStat != null ) IncreaseStat();
	}
	
	public void StatAccept() 
	{
		healthPoints += tempHealthPoints;
		staminaPoints += tempStaminaPoints;
		attackPoints += tempAttackPoints;
		slamPoints += tempSlamPoints;
		// The staged total is taken from the spare points only here, at commit time.
		points -= tempPointUsed;
		int tempDataTrack = 0;

		// One analytics event is logged per staged point, so staging 3 health logs st_Health three
		// times.
		for(tempDataTrack = 0; tempDataTrack < tempHealthPoints; tempDataTrack++){
			PropAnalyticsManager.LogEvent("st_Health");
		}

		for(tempDataTrack = 0; tempDataTrack < tempStaminaPoints; tempDataTrack++){
			PropAnalyticsManager.LogEvent("st_Stamina");
		}

		for(tempDataTrack = 0; tempDataTrack < tempAttackPoints; tempDataTrack++){
			PropAnalyticsManager.LogEvent("st_Attack");
		}

		for(tempDataTrack = 0; tempDataTrack < tempSlamPoints; tempDataTrack++){
			PropAnalyticsManager.LogEvent("st_Slam");
		}

		// The points are saved and pushed to Stats before listeners are told and the staging is
		// cleared.
		SaveStatData();

		if( AcceptedStats != null) AcceptedStats();

		StatCancel();
	}
	
	public void StatCancel() 
	{
		StartCoroutine("SwitchModes", false);
		tempHealthPoints = 0;
		tempStaminaPoints = 0;
		tempAttackPoints = 0;
		tempSlamPoints = 0;
		tempPointUsed = 0;
		
		UpdateViews();
	}

	/// <summary>
	/// Slides one group away for 0.3 seconds, waits for it to finish, swaps which group is active,
	/// then slides the other group in. The incoming group is activated before its move starts.
	/// </summary>
	IEnumerator SwitchModes(bool hideLevel) {
		if(hideLevel) {
			levelGroup.transform.MoveToLocal(levelOffScreen, 0.3f, Prop_EasingEquations.EaseType.easeOutQuad);
			yield return new WaitForSeconds(0.3f);
			levelGroup.SetActive(false);
			editGroup.SetActive(true);
			editGroup.transform.MoveToLocal(editingButtonsOnScreen, 0.3f, Prop_EasingEquations.EaseType.easeOutQuad);
		} else {
			editGroup.transform.MoveToLocal(editingButtonsOffScreen, 0.3f, Prop_EasingEquations.EaseType.easeOutQuad);
			yield return new WaitForSeconds(0.3f);
			editGroup.SetActive( false );
			levelGroup.SetActive(true);
			levelGroup.transform.MoveToLocal(levelOnScreen, 0.3f, Prop_EasingEquations.EaseType.easeOutQuad);
		}
	}

	public void EnableMenu(bool enable)
	{
		// Enabled buttons return to Normal; otherwise all five navigation buttons are Disabled.
		MapButton.State = enable ? Prop_GuiControlState.Normal : Prop_GuiControlState.Disabled;
		GearButton.State = enable ? Prop_GuiControlState.Normal : Prop_GuiControlState.Disabled;
		StatsButton.State = enable ? Prop_GuiControlState.Normal : Prop_GuiControlState.Disabled;
		SkillsButton.State = enable ? Prop_GuiControlState.Normal : Prop_GuiControlState.Disabled;
		MoreButton.State = enable ? Prop_GuiControlState.Normal : Prop_GuiControlState.Disabled;
	}
}
