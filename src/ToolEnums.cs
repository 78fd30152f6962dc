/*
 * Shared enumerations for combat, menus, tutorial moves, gear slots, platforms and layout, plus a
 * static class that holds in-app purchase product identifiers.
 */
using System;

public enum AttackState
{
    None = 0,
    Swing = 1,
    Apex = 2
}

public enum BodyPart
{
	Head,
	Chest,
	Weapon,
	Belt,
	Pants,
	Shoes
}

public enum Build
{
    /// <summary>
    /// Numbering starts at 1, so default(Build), which is 0, matches no named member;
    /// OperatingSystem and Platform are built the same way.
    /// </summary>
    Default = 1,
    iPhoneLite = 2,
    GooglePlayLite = 3,
    AmazonLite = 4,
    BarnesNobleLite = 5
}

public enum CharacterFocus
{
	Default = 0,
	Head = 1,
	Weapon = 2,
	Belts = 3,
	Pants = 4,
	Shoes = 5,
	Chest = 6,
	Arms = 7
}

/// <summary>
/// Every state has an explicit number, so reordering or inserting members leaves the existing
/// values unchanged.
/// </summary>
public enum CombatState
{
	None = 0,
	Punching = 1,
	Combo_1_Phase_1 = 2,
	Combo_1_Phase_2 = 3,
	Uppercutting = 4,
	Combo_2_Phase_1 = 5,
	Combo_2_Phase_2 = 6,
	Swinging = 7,
	Kicking = 8,
	Headbutting = 9,
	Blocking = 10,
	BlockHit = 11,
	Dodging = 12,
	Parrying = 13,
	Parried = 14,
	Hit = 15,
	Stunned = 16,
	Dazed = 17,
	Death = 18,
	Dazed_Hit = 19,
	RoundChange = 20,
    FakeParry = 21  
}

public enum ConsumableType
{
	Health,
	Stamina,
	Combo,
	Pierce,
	Attack
}

/// <summary>
/// Values are implicit from 0, so Axe_Handle is the default and None is last at 22; a weapon added
/// before None shifts None's number.
/// </summary>
public enum EquippedWeapon
{
	Axe_Handle,
	Bat_Metal,
	Bat_Nail,
	Bat_Wiffle,
	Bat_Wood,
	Four_by_Four,
	Club_Driver,
	Club_Iron,
	Club_Putter,
	Club_Wood,
	Hammer,
	Muffler,
	Pipe_Bent,
	Pipe_Elbow,
	Pipe_Valve,
	Shovel,
	Stick_Hockey,
	Stick_Kendo,
	Stick_Night,
	Two_by_Four,
	Wrench,
    BrassKnuckles,
	None
}

public enum FightTrackerTarget
{
	Enemy,
	Player,
	EnemyHips,
	EnemyHead,
	PlayerHips,
	PlayerHead,
	None
}

public enum GestureManagerBlockingLevel
{
	None,
	Gestures,
	All
}

public enum HorAlignment
{
	Left,
	Middle,
	Right
}

public enum ModelIdentifierItem
{
    Inventory,
    Player
}

/// <summary>
/// Store product identifiers for three coin pack sizes; because they are const, their values are
/// compiled into each place that uses them.
/// </summary>
public static class IAPProducts
{
	public const string SmallCoinPack = "rockpocolypse_iap_coin_small";
	public const string MediumCoinPack = "rockpocolypse_iap_coin_medium";
	public const string LargeCoinPack = "rockpocolypse_iap_coin_large";
}

public enum IncludesKnees
{
	None,
	Knees_Brown,
	Knees_Green,
	Knees_Security
}

public enum IncludesShins
{
	None,
	Shins_Brown,
	Shins_Green,
	Shins_Security
}

public enum MainMenuStates
{
	None,
	Main,
	Gear,
	Stats,
	Options,
	Map,
    Skills
}

public enum MapDetailsWindowState
{
	Hidden,
	Visible
}

public enum MenuMode
{
	Main,
	Inventory,
	Stats
}

public enum MenuState
{
	Game,
	Inventory,
	Stats,
	Cinematic,
	Pause,
	FlyThrough,
	PreFight,
	Results
}
	
public enum OperatingSystem
{
	iOS = 1,
	Android = 2
}

public enum OptionsScreen
{
	None,
	DORTEDEX,
	Thruster
}

/// <summary>
/// Numbered from 1 with no gaps up to 16.
/// </summary>
public enum Platform
{
	iPhone = 1,
	WebPlayer = 2,
	iPad = 3,
	iPhoneRetina = 4,
	Standalone = 5,
	Android = 6,
	AmazonKindleFire = 7,
	NookTablet = 8,
	iPhone568h2x = 9,
	iPadRetina = 10,
	FlashPlayer = 11,
	NaCl = 12,
	AmazonKindleFireHD7 = 13,
	AmazonKindleFireHD89 = 14,
	NookTabletHD7 = 15,
	NookTabletHD9 = 16,
}

/// <summary>
/// Backed by a byte; Recognized reuses 3, the value of Ended, so the two compare equal and a stored
/// 3 cannot tell them apart.
/// </summary>
public enum Prop_GestureRecognizerState : byte
{
	Possible = 0,
	Began = 1,
	Changed = 2,
	Ended = 3,
	Cancelled = 4,
	Failed = 5,
	Recognized = 3
}

public enum Prop_GuiControlState
{
	Unknown = -1,
	Normal = 0,
	Over = 1,
	Active = 2,
	Disabled = 3,
	/// <summary>
	/// Count is 4, the number of real states from Normal through Disabled; Unknown sits below them
	/// at -1.
	/// </summary>
	Count = 4
}

public enum Prop_HorizontalJustification
{
	Left,
	Center,
	Right
}

public enum Prop_VerticalJustification
{
	Top,
	Center,
	Bottom
}

public enum RotationType
{
	None,
	Simple,
	HorizontalRombus,
	VerticalRombus,
	HorizontalTrapizoid,
	VerticalTrapizoid,
}

public enum ScaleTarget
{
	MaxAxis,
	MinAxis,
	NonUniform
}

public enum SpecialState
{
	None,
	Active
}

/// <summary>
/// None is listed last, so the default value of this type is Nude.
/// </summary>
public enum StatItemSlotType
{
	Nude,
	SemiNude,
	Clothed,
	Accessory,
	None
}

public enum StatsAnimationEvent
{
	Default,
	Block,
	Dodge,
	Punch,
	Uppercut,
	Smash,
	Rock_Bottom,
	Kick,
	Headbutt
}

public enum StatsAnimationEventState
{
	None,
	Tell,
	Swing,
	Recovery
}


public enum StoreState
{
	Default,
	Purchasing
}

public enum TrailHand
{
	None,
	Left,
	Right
}

public enum TutorialAllowedMoves
{
	None,
	All,
	Dodge,
	Parry
}

public enum TutorialAttacks
{
	None,
	Kick,
	Punch
}

public enum VerAlignment
{
	Top,
	Middle,
	Bottom
}

public enum angleDirection
{
	Up,
	Down,
	Left,
	Right
}
