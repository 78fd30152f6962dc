/*
 * Builds and drives the detail panel of an inventory shop screen: it shows one item's title, stat
 * rows, experience or price bar, and either an Equip or a Buy button. Create assembles the whole
 * panel in code and wires both buttons back to GUIEquip and GUIBuy by method name. UpdateInfo
 * picks the item by group and item index and lays out the panel for it. The buy path runs through
 * alert callbacks, and the equip path changes the model loader's body loadout. Coins, equipped
 * items and purchases are read from and written to the save system under keys ending in
 * Profile.ID.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Prop_Animation;
using Prop_Utilties;

/// <summary>
/// The expected order is Create, then Init, then UpdateInfo for the selected item. GUIEquip, GUIBuy
/// and EquipItem all read the indices that UpdateInfo stores, and EquipItem does nothing until Init
/// has run.
/// </summary>
public class InventoryActiveElements : MonoBehaviour
{
    /// <summary>
    /// Static event raised in OnAccepted once a purchase is confirmed and coins are deducted. It
    /// fires after the item is marked purchased and before it is equipped. A null check guards the
    /// call, so having no subscribers is fine.
    /// </summary>
    public static System.Action PurchasedItem;

    public Prop_InterfaceTextRotation currencyText;
    /// <summary>
    /// Coin balance kept as a float. Each set also refreshes currencyText when that text is
    /// assigned, so the display updates itself. Reading the value never touches the save system:
    /// OnEnable loads it, and OnDisable and OnPurchased write it back.
    /// </summary>
    public float Currency
    {
        get
        {
            return _currency;
        }
        set
        {
            _currency = value;
            if (currencyText != null)
            {
                // The value is rounded to the nearest whole number and shown with thousands
                // separators, so 12345.6 is shown as "12,346".
                currencyText.Text = Mathf.RoundToInt(_currency).ToString("#,##0");
            }
        }
    }
    /// <summary>
    /// Backing store for Currency; assign through Currency so the text display stays in step.
    /// </summary>
    float _currency;
    
    public AudioClip buttonClick;
    
    public ScrollManager scrollManger;
    
    Rect unlockRect = new Rect(Screen.width - 200, 0, 200, 50);
    Rect unlockLargeRect = new Rect(Screen.width - 200, 70, 200, 50);
    
    /// <summary>
    /// Six entries in the same character order as characterRotations, so index i in one array pairs
    /// with index i in the other.
    /// </summary>
    public Vector3[] characterPositions = new Vector3[]
    {
        new Vector3(0.45f, -1.2f, 4.4f), // Brawler
        new Vector3(0.5f, -1.2f, 5.25f), // Destroyer
        new Vector3(0.5f, -1.2f, 5.25f), // Recon
        new Vector3(0.53f, -0.38f, 6.0f), // Vanguard
        new Vector3(0.42f, -0.92f, 4.6f), // Scout
        new Vector3(0.72f, -0.61f, 7.25f) // Sapper
    };
    
    public Vector3[] characterRotations = new Vector3[]
    {
        new Vector3(0.0f, 260.0f, 0.0f), // Brawler
        new Vector3(0.0f, 200.0f, 0.0f), // Destroyer
        new Vector3(0.0f, 200.0f, 0.0f), // Recon
        new Vector3(0.0f, 181.18f, 0.0f), // Vanguard
        new Vector3(0.0f, 245.36f, 0.0f), // Scout
        new Vector3(0.0f, 187.26f, 0.0f) // Sapper
    };
    
    /// <summary>
    /// Mid-grey tint shared by the fade code. Fade rewrites its alpha on every call, AnimateFade
    /// sets it to 1, and FadeAnimation uses it as the colour to tween toward.
    /// </summary>
    Color color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
    
    /// <summary>
    /// Set to true while FadeAnimation runs, and Fade ignores calls while it is true. Any write
    /// made while the flag is already true first stops coroutines started under the name
    /// "FadeAnimation".
    /// </summary>
    public bool AnimatingFade
    {
        get
        {
            return _animatingFade;
        }
        set
        {
            if (_animatingFade)
            {
                // The string overload only stops coroutines that were started with StartCoroutine
                // by name, which is how AnimateFade starts FadeAnimation.
                StopCoroutine("FadeAnimation");
            }
            _animatingFade = value;
        }
    }
    bool _animatingFade = false;
    
    /// <summary>
    /// Builds the full panel under parent and returns its controller. materials needs at least four
    /// entries and fonts at least three. Index 0 is the title, 1 the button captions, 2 the plates,
    /// bars, buttons and checkmark, and 3 the small text. Every object is placed on the given
    /// layer. Only the name plate and the title are collected into renderers, so only those two
    /// take part in Fade and FadeAnimation.
    /// </summary>
    public static InventoryActiveElements Create(Transform parent, int layer, Material[] materials, TextAsset[] fonts, AudioClip buttonClick)
    {
        // Background
        List<MeshRenderer> renderers = new List<MeshRenderer>();
        GameObject gameObject = new GameObject("ActiveBackground");
        gameObject.layer = layer;
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = new Vector3(338, -338, -10);
        InventoryActiveElements activeElements = gameObject.AddComponent<InventoryActiveElements>();
        activeElements.buttonClick = buttonClick;
        activeElements.fadeMaterials = materials;
        
        // Name Plate
        GameObject namePlate = new GameObject("Name Plate");
        namePlate.layer = layer;
        namePlate.transform.parent = gameObject.transform;
        namePlate.transform.localPosition = new Vector3(-20, 148, -10);
        Prop_InterfaceNineSliceSprite nineSlice = namePlate.AddComponent<Prop_InterfaceNineSliceSprite>();
        nineSlice.AnchorPoint = AnchorPoint.MiddleMiddle;
        nineSlice.VerAlignment = VerAlignment.Middle;
        nineSlice.HorAlignment = HorAlignment.Middle;
        nineSlice.Size = new Vector2(515.0f, 79.0f);
        // Atlas slot 0 holds the plate sprite. It is set before UpdateMesh so the mesh is built
        // with it.
        nineSlice.SetAtlasNameAtIndex("InventoryMenu/inventory_item_background", 0);
        nineSlice.Type = RotationType.HorizontalRombus;
        nineSlice.Rotation = -15.0f;
        nineSlice.GetComponent<MeshRenderer>().material = materials[2];
        // The name plate's renderer is one of the two collected for fading. The body plate below
        // is not, so it never fades.
        renderers.Add(nineSlice.GetComponent<MeshRenderer>());
        nineSlice.TopLeftCap = new Vector2(10.0f, 10.0f);
        nineSlice.BottomRightCap = new Vector2(10.0f, 10.0f);
        // The caps and size are set first, then UpdateMesh builds the mesh from them.
        nineSlice.UpdateMesh();
        
        // Name Text
        namePlate = new GameObject("Name Text");
        namePlate.layer = layer;
        // The title is a child of the name plate, so it moves and scales with it.
        namePlate.transform.parent = nineSlice.transform;
        namePlate.transform.localPosition = new Vector3(235, 30, -10);
        activeElements.title = namePlate.AddComponent<Prop_InterfaceTextRotation>();
        activeElements.title.FontAsset = fonts[0];
        activeElements.title.Rotation = -15.0f;
        activeElements.title.CharacterSize = 0.825f;
        activeElements.title.Type = RotationType.HorizontalRombus;
        activeElements.title.AnchorPoint = AnchorPoint.TopRight;
        activeElements.title.HorizontalJustification = Prop_HorizontalJustification.Right;
        activeElements.title.VerticalJustification = Prop_VerticalJustification.Top;
        // Placeholder text only; UpdateInfo replaces it with the selected item's description in
        // capitals.
        activeElements.title.Text = "FATIGUES";
        activeElements.title.GetComponent<MeshRenderer>().material = materials[0];
        renderers.Add(activeElements.title.GetComponent<MeshRenderer>());
        
        // Body Plate
        GameObject bodyPlate = new GameObject("Body Plate");
        bodyPlate.layer = layer;
        bodyPlate.transform.parent = gameObject.transform;
        bodyPlate.transform.localPosition = new Vector3(-213, 108, -10);
        nineSlice = bodyPlate.AddComponent<Prop_InterfaceNineSliceSprite>();
        nineSlice.AnchorPoint = AnchorPoint.TopLeft;
        nineSlice.VerAlignment = VerAlignment.Top;
        nineSlice.HorAlignment = HorAlignment.Left;
        nineSlice.Size = new Vector2(470.0f, 265.0f);
        nineSlice.SetAtlasNameAtIndex("InventoryMenu/inventory_item_background", 0);
        nineSlice.Type = RotationType.HorizontalRombus;
        nineSlice.Rotation = -15.0f;
        nineSlice.GetComponent<MeshRenderer>().material = materials[2];
        nineSlice.TopLeftCap = new Vector2(10.0f, 10.0f);
        nineSlice.BottomRightCap = new Vector2(10.0f, 10.0f);
        nineSlice.UpdateMesh();
        
        // Image
        GameObject imageHolder = new GameObject("Image");
        imageHolder.layer = layer;
        imageHolder.transform.parent = bodyPlate.transform;
        // An empty holder placed under the body plate; nothing is attached to it here.
        imageHolder.transform.localPosition = new Vector3(65, -249, -1);
        
        // Experience Bar
        GameObject experienceBar = new GameObject("Experience Bar");
        experienceBar.layer = layer;
        experienceBar.transform.parent = bodyPlate.transform;
        experienceBar.transform.localPosition = new Vector3(179, -214, -10);
        activeElements.experienceProgressBar = experienceBar.AddComponent<Prop_InterfaceNineSliceProgressBar>();
        activeElements.experienceProgressBar.AnchorPoint = AnchorPoint.MiddleLeft;
        activeElements.experienceProgressBar.TopLeftCap = new Vector2(4.0f, 4.0f);
        activeElements.experienceProgressBar.BottomRightCap = new Vector2(4.0f, 4.0f);
        activeElements.experienceProgressBar.material = materials[2];
        activeElements.experienceProgressBar.Type = RotationType.HorizontalRombus;
        activeElements.experienceProgressBar.Rotation = -15.0f;
        // Slot 0 is the fill sprite and slot 1 the background. UpdateInfo swaps slot 0 between two
        // fill sprites depending on whether the item has been purchased.
        activeElements.experienceProgressBar.SetAtlasNameAtIndex("InventoryMenu/experience_bar_fg", 0);
        activeElements.experienceProgressBar.SetAtlasNameAtIndex("InventoryMenu/experience_bar_bg", 1);
        activeElements.experienceProgressBar.Size = new Vector2(245, 68);
        
        // Experience Label
        GameObject experienceLabel = new GameObject("Experience Label");
        experienceLabel.layer = layer;
        experienceLabel.transform.parent = activeElements.experienceProgressBar.transform;
        experienceLabel.transform.localPosition = new Vector3(15, -9, -2);
        // The label is first placed relative to the bar and then moved to the bar's parent. Unity
        // keeps its world position when the parent changes, so it stays over the bar but is no
        // longer a child of it.
        experienceLabel.transform.parent = activeElements.experienceProgressBar.transform.parent;
        activeElements.experienceLabel = experienceLabel.AddComponent<Prop_InterfaceTextRotation>();
        activeElements.experienceLabel.FontAsset = fonts[2];
        activeElements.experienceLabel.Rotation = -15.0f;
        activeElements.experienceLabel.Type = RotationType.HorizontalRombus;
        activeElements.experienceLabel.AnchorPoint = AnchorPoint.MiddleLeft;
        activeElements.experienceLabel.HorizontalJustification = Prop_HorizontalJustification.Left;
        activeElements.experienceLabel.VerticalJustification = Prop_VerticalJustification.Center;
        activeElements.experienceLabel.CharacterSize = 0.7f;
        activeElements.experienceLabel.Text = "EXP";
        activeElements.experienceLabel.GetComponent<MeshRenderer>().material = materials[3];
        
        // Experience Points
        GameObject experiencePoints = new GameObject("Experience Points");
        experiencePoints.layer = layer;
        experiencePoints.transform.parent = activeElements.experienceProgressBar.transform;
        experiencePoints.transform.localPosition = new Vector3(208, -9, -2);
        // Same reparenting as the EXP label, so this text keeps its place beside the bar without
        // being the bar's child.
        experiencePoints.transform.parent = activeElements.experienceProgressBar.transform.parent;
        activeElements.experiencePoints = experiencePoints.AddComponent<Prop_InterfaceTextRotation>();
        activeElements.experiencePoints.FontAsset = fonts[2];
        activeElements.experiencePoints.Rotation = -15.0f;
        activeElements.experiencePoints.Type = RotationType.HorizontalRombus;
        activeElements.experiencePoints.AnchorPoint = AnchorPoint.MiddleRight;
        activeElements.experiencePoints.HorizontalJustification = Prop_HorizontalJustification.Right;
        activeElements.experiencePoints.VerticalJustification = Prop_VerticalJustification.Center;
        activeElements.experiencePoints.CharacterSize = 0.7f;
        // Placeholder text only; UpdateInfo writes either current/max experience, "MAXED" or the
        // price here.
        activeElements.experiencePoints.Text = "1299/1500";
        activeElements.experiencePoints.GetComponent<MeshRenderer>().material = materials[3];
        
        // Stats
        GameObject stats = new GameObject("Stats");
        stats.layer = layer;
        stats.transform.parent = bodyPlate.transform;
        stats.transform.localPosition = new Vector3(238, -56, -1);
        
        // Each stat row sits 9 units left and 40 units lower than the row above it, which follows
        // the panel's slant.
        float rowShiftX = -9.0f;
        float rowShiftY = -40.0f;
        
        // Health
        GameObject health = new GameObject("Health");
        health.layer = layer;
        health.transform.parent = stats.transform;
        // Row i is offset by (rowShiftX * i, rowShiftY * i). Row 3 (Slam) lands at
        // (-27, -120).
        health.transform.localPosition = new Vector3(rowShiftX * 0, rowShiftY * 0, -1);
        
        GameObject health_points = new GameObject("Points");
        health_points.layer = layer;
        health_points.transform.parent = health.transform;
        health_points.transform.localPosition = new Vector3(-25, 21, -1);
        activeElements.health = health_points.AddComponent<Prop_InterfaceTextRotation>();
        activeElements.health.FontAsset = fonts[2];
        activeElements.health.Rotation = -15.0f;
        activeElements.health.Type = RotationType.HorizontalRombus;
        activeElements.health.AnchorPoint = AnchorPoint.MiddleLeft;
        activeElements.health.HorizontalJustification = Prop_HorizontalJustification.Left;
        activeElements.health.VerticalJustification = Prop_VerticalJustification.Center;
        activeElements.health.CharacterSize = 1.0f;
        // Placeholder text only; UpdateInfo writes the item's signed stat value here.
        activeElements.health.Text = "+3";
        activeElements.health.GetComponent<MeshRenderer>().material = materials[3];
        
        GameObject health_label = new GameObject("Label");
        health_label.layer = layer;
        health_label.transform.parent = health.transform;
        // Within each row, the value is at x = -25 and left-aligned, and the label is at x = 190
        // and right-aligned. The two texts grow toward each other from the row's edges.
        health_label.transform.localPosition = new Vector3(190, 21, -1);
        activeElements.healthLabel = health_label.AddComponent<Prop_InterfaceTextRotation>();
        activeElements.healthLabel.FontAsset = fonts[2];
        activeElements.healthLabel.Rotation = -15.0f;
        activeElements.healthLabel.Type = RotationType.HorizontalRombus;
        activeElements.healthLabel.AnchorPoint = AnchorPoint.MiddleRight;
        activeElements.healthLabel.HorizontalJustification = Prop_HorizontalJustification.Right;
        activeElements.healthLabel.VerticalJustification = Prop_VerticalJustification.Center;
        activeElements.healthLabel.CharacterSize = 1.0f;
        activeElements.healthLabel.Text = "HEALTH";
        activeElements.healthLabel.GetComponent<MeshRenderer>().material = materials[3];
        
        // Stamina
        GameObject stamina = new GameObject("Stamina");
        stamina.layer = layer;
        stamina.transform.parent = stats.transform;
        // Row 1 is offset by (-9, -40).
        stamina.transform.localPosition = new Vector3(rowShiftX * 1, rowShiftY * 1, -1);
        
        GameObject stamina_points = new GameObject("Points");
        stamina_points.layer = layer;
        stamina_points.transform.parent = stamina.transform;
        stamina_points.transform.localPosition = new Vector3(-25, 21, -1);
        activeElements.stamina = stamina_points.AddComponent<Prop_InterfaceTextRotation>();
        activeElements.stamina.FontAsset = fonts[2];
        activeElements.stamina.Rotation = -15.0f;
        activeElements.stamina.Type = RotationType.HorizontalRombus;
        activeElements.stamina.AnchorPoint = AnchorPoint.MiddleLeft;
        activeElements.stamina.HorizontalJustification = Prop_HorizontalJustification.Left;
        activeElements.stamina.VerticalJustification = Prop_VerticalJustification.Center;
        activeElements.stamina.CharacterSize = 1.0f;
        activeElements.stamina.Text = "+3";
        activeElements.stamina.GetComponent<MeshRenderer>().material = materials[3];
        
        GameObject stamina_label = new GameObject("Label");
        stamina_label.layer = layer;
        stamina_label.transform.parent = stamina.transform;
        stamina_label.transform.localPosition = new Vector3(190, 21, -1);
        activeElements.staminaLabel = stamina_label.AddComponent<Prop_InterfaceTextRotation>();
        activeElements.staminaLabel.FontAsset = fonts[2];
        activeElements.staminaLabel.Rotation = -15.0f;
        activeElements.staminaLabel.Type = RotationType.HorizontalRombus;
        activeElements.staminaLabel.AnchorPoint = AnchorPoint.MiddleRight;
        activeElements.staminaLabel.HorizontalJustification = Prop_HorizontalJustification.Right;
        activeElements.staminaLabel.VerticalJustification = Prop_VerticalJustification.Center;
        activeElements.staminaLabel.CharacterSize = 1.0f;
        activeElements.staminaLabel.Text = "STAMINA";
        activeElements.staminaLabel.GetComponent<MeshRenderer>().material = materials[3];
        
        // Attack
        GameObject attack = new GameObject("Attack");
        attack.layer = layer;
        attack.transform.parent = stats.transform;
        // Row 2 is offset by (-18, -80).
        attack.transform.localPosition = new Vector3(rowShiftX * 2, rowShiftY * 2, -1);
        
        GameObject attack_points = new GameObject("Points");
        attack_points.layer = layer;
        attack_points.transform.parent = attack.transform;
        attack_points.transform.localPosition = new Vector3(-25, 21, -1);
        activeElements.attack = attack_points.AddComponent<Prop_InterfaceTextRotation>();
        activeElements.attack.FontAsset = fonts[2];
        activeElements.attack.Rotation = -15.0f;
        activeElements.attack.Type = RotationType.HorizontalRombus;
        activeElements.attack.AnchorPoint = AnchorPoint.MiddleLeft;
        activeElements.attack.HorizontalJustification = Prop_HorizontalJustification.Left;
        activeElements.attack.VerticalJustification = Prop_VerticalJustification.Center;
        activeElements.attack.CharacterSize = 1.0f;
        activeElements.attack.Text = "+3";
        activeElements.attack.GetComponent<MeshRenderer>().material = materials[3];
        
        GameObject attack_label = new GameObject("Label");
        attack_label.layer = layer;
        attack_label.transform.parent = attack.transform;
        attack_label.transform.localPosition = new Vector3(190, 21, -1);
        activeElements.attackLabel = attack_label.AddComponent<Prop_InterfaceTextRotation>();
        activeElements.attackLabel.FontAsset = fonts[2];
        activeElements.attackLabel.Rotation = -15.0f;
        activeElements.attackLabel.Type = RotationType.HorizontalRombus;
        activeElements.attackLabel.AnchorPoint = AnchorPoint.MiddleRight;
        activeElements.attackLabel.HorizontalJustification = Prop_HorizontalJustification.Right;
        activeElements.attackLabel.VerticalJustification = Prop_VerticalJustification.Center;
        activeElements.attackLabel.CharacterSize = 1.0f;
        activeElements.attackLabel.Text = "ATTACK";
        activeElements.attackLabel.GetComponent<MeshRenderer>().material = materials[3];
        
        // Slam
        GameObject slam = new GameObject("Slam");
        slam.layer = layer;
        slam.transform.parent = stats.transform;
        slam.transform.localPosition = new Vector3(rowShiftX * 3, rowShiftY * 3, -1);
        
        GameObject slam_points = new GameObject("Points");
        slam_points.layer = layer;
        slam_points.transform.parent = slam.transform;
        slam_points.transform.localPosition = new Vector3(-25, 21, -1);
        activeElements.slam = slam_points.AddComponent<Prop_InterfaceTextRotation>();
        activeElements.slam.FontAsset = fonts[2];
        activeElements.slam.Rotation = -15.0f;
        activeElements.slam.Type = RotationType.HorizontalRombus;
        activeElements.slam.AnchorPoint = AnchorPoint.MiddleLeft;
        activeElements.slam.HorizontalJustification = Prop_HorizontalJustification.Left;
        activeElements.slam.VerticalJustification = Prop_VerticalJustification.Center;
        activeElements.slam.CharacterSize = 1.0f;
        activeElements.slam.Text = "+3";
        activeElements.slam.GetComponent<MeshRenderer>().material = materials[3];
        
        GameObject slam_label = new GameObject("Label");
        slam_label.layer = layer;
        slam_label.transform.parent = slam.transform;
        slam_label.transform.localPosition = new Vector3(190, 21, -1);
        activeElements.slamLabel = slam_label.AddComponent<Prop_InterfaceTextRotation>();
        activeElements.slamLabel.FontAsset = fonts[2];
        activeElements.slamLabel.Rotation = -15.0f;
        activeElements.slamLabel.Type = RotationType.HorizontalRombus;
        activeElements.slamLabel.AnchorPoint = AnchorPoint.MiddleRight;
        activeElements.slamLabel.HorizontalJustification = Prop_HorizontalJustification.Right;
        activeElements.slamLabel.VerticalJustification = Prop_VerticalJustification.Center;
        activeElements.slamLabel.CharacterSize = 1.0f;
        activeElements.slamLabel.Text = "SLAM";
        activeElements.slamLabel.GetComponent<MeshRenderer>().material = materials[3];
        
        GameObject suppliesCount = new GameObject("Supply Count");
        suppliesCount.layer = layer;
        // The stash count is a child of the Slam row but sits 140 units above it. It moves with
        // that row, and UpdateInfo shows it only for Supplies items.
        suppliesCount.transform.parent = slam.transform;
        suppliesCount.transform.localPosition = new Vector3(-50, 140, -1);
        activeElements.suppliesCountLabel = suppliesCount.AddComponent<Prop_InterfaceTextRotation>();
        activeElements.suppliesCountLabel.FontAsset = fonts[2];
        activeElements.suppliesCountLabel.Rotation = -15.0f;
        activeElements.suppliesCountLabel.Type = RotationType.HorizontalRombus;
        activeElements.suppliesCountLabel.AnchorPoint = AnchorPoint.MiddleRight;
        activeElements.suppliesCountLabel.HorizontalJustification = Prop_HorizontalJustification.Right;
        activeElements.suppliesCountLabel.VerticalJustification = Prop_VerticalJustification.Center;
        activeElements.suppliesCountLabel.CharacterSize = 1.0f;
        // Placeholder text only; UpdateInfo writes the count followed by " IN STASH".
        activeElements.suppliesCountLabel.Text = "0";
        activeElements.suppliesCountLabel.GetComponent<MeshRenderer>().material = materials[3];
        
        // Equip
        GameObject equipButton = new GameObject("Equip Button");
        equipButton.layer = layer;
        equipButton.transform.parent = bodyPlate.transform;
        // The Equip and Buy buttons have the same local position. UpdateInfo keeps only one of
        // them active, so they never overlap on screen.
        equipButton.transform.localPosition = new Vector3(324, -285, -10);
        BoxCollider ec = equipButton.AddComponent<BoxCollider>();
        // The collider is 185 units wide, while the drawn button is 150 wide, so presses count a
        // little beyond the visible edge.
        ec.size = new Vector3(185, 68, 1);
        activeElements.equipButton = equipButton.AddComponent<Prop_InterfaceNineSliceRotationButton>();
        // The AudioSource has to be added before the next line, because the component's audio
        // accessor finds that component and would have nothing to configure otherwise.
        activeElements.equipButton.gameObject.AddComponent<AudioSource>();
        activeElements.equipButton.audio.clip = buttonClick;
        activeElements.equipButton.audio.playOnAwake = false;
        activeElements.equipButton.AudioFeedback = true;
        activeElements.equipButton.AnchorPoint = AnchorPoint.MiddleMiddle;
        activeElements.equipButton.VerAlignment = VerAlignment.Middle;
        activeElements.equipButton.HorAlignment = HorAlignment.Middle;
        activeElements.equipButton.Size = new Vector2(150.0f, 68.0f);
        activeElements.equipButton.VisualFeedback = true;
        activeElements.equipButton.SetAtlasNameAtIndex("InventoryMenu/button_background", 0);
        activeElements.equipButton.SetAtlasNameAtIndex("InventoryMenu/button_background", 1);
        activeElements.equipButton.SetAtlasNameAtIndex("InventoryMenu/button_background", 2);
        activeElements.equipButton.SetAtlasNameAtIndex("InventoryMenu/experience_bar_bg", 3);
        activeElements.equipButton.Type = RotationType.HorizontalRombus;
        activeElements.equipButton.Rotation = -15.0f;
        activeElements.equipButton.GetComponent<MeshRenderer>().material = materials[2];
        activeElements.equipButton.TopLeftCap = new Vector2(10.0f, 10.0f);
        activeElements.equipButton.BottomRightCap = new Vector2(10.0f, 10.0f);
        activeElements.equipButton.UpdateMesh();
        // The button calls GUIEquip on this object by name. Renaming that method breaks the link
        // without a compile error.
        activeElements.equipButton.ScriptToCall = activeElements.gameObject;
        activeElements.equipButton.MethodToRun = "GUIEquip";
        // The gradient starts grey. GUIEquip and UpdateInfo turn it green when the item is
        // equipped and grey again when it is not.
        activeElements.equipButtonVG = equipButton.AddComponent<VertexGradient>();
        activeElements.equipButtonVG.bottomColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        activeElements.equipButtonVG.topColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        activeElements.equipButtonVG.UpdateMesh();
        
        // Equip Text
        GameObject equipText = new GameObject("Equip Text");
        equipText.layer = layer;
        equipText.transform.parent = activeElements.equipButton.transform;
        equipText.transform.localPosition = new Vector3(-7.31f, -2.28f, -1.0f);
        activeElements.equipText = equipText.AddComponent<Prop_InterfaceTextRotation>();
        // This is only a shorter local name for activeElements.equipText, which is the same
        // component.
        Prop_InterfaceTextRotation equipTextScreen = activeElements.equipText;
        equipTextScreen.FontAsset = fonts[1];
        equipTextScreen.Rotation = -15.0f;
        equipTextScreen.Type = RotationType.HorizontalRombus;
        equipTextScreen.AnchorPoint = AnchorPoint.MiddleMiddle;
        equipTextScreen.HorizontalJustification = Prop_HorizontalJustification.Center;
        equipTextScreen.VerticalJustification = Prop_VerticalJustification.Center;
        equipTextScreen.Text = "EQUIP";
        equipTextScreen.GetComponent<MeshRenderer>().material = materials[1];
        
        // Equip CheckMark
        GameObject equipCheckMark = new GameObject("Equip CheckMark");
        equipCheckMark.layer = layer;
        equipCheckMark.transform.parent = activeElements.equipButton.transform;
        equipCheckMark.transform.localPosition = new Vector3(0.9f, -2.28f, -1.0f);
        activeElements.equipCheckMark = equipCheckMark.AddComponent<Prop_InterfaceSprite>();
        activeElements.equipCheckMark.SetAtlasNameAtIndex("InventoryMenu/checkmark", 0);
        activeElements.equipCheckMark.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        activeElements.equipCheckMark.GetComponent<MeshRenderer>().material = materials[2];
        // The checkmark starts hidden. It replaces the EQUIP caption once the item is equipped.
        equipCheckMark.SetActive(false);
        
        // Buy
        GameObject buyButton = new GameObject("Buy Button");
        buyButton.layer = layer;
        buyButton.transform.parent = bodyPlate.transform;
        buyButton.transform.localPosition = new Vector3(324, -285, -10);
        BoxCollider bc = buyButton.AddComponent<BoxCollider>();
        bc.size = new Vector3(185, 68, 1);
        activeElements.buyButton = buyButton.AddComponent<Prop_InterfaceNineSliceRotationButton>();
        activeElements.buyButton.gameObject.AddComponent<AudioSource>();
        activeElements.buyButton.audio.clip = buttonClick;
        activeElements.buyButton.audio.playOnAwake = false;
        activeElements.buyButton.AudioFeedback = true;
        activeElements.buyButton.AnchorPoint = AnchorPoint.MiddleMiddle;
        activeElements.buyButton.VerAlignment = VerAlignment.Middle;
        activeElements.buyButton.HorAlignment = HorAlignment.Middle;
        activeElements.buyButton.Size = new Vector2(150.0f, 68.0f);
        activeElements.buyButton.VisualFeedback = true;
        activeElements.buyButton.SetAtlasNameAtIndex("InventoryMenu/button_background", 0);
        activeElements.buyButton.SetAtlasNameAtIndex("InventoryMenu/button_background", 1);
        activeElements.buyButton.SetAtlasNameAtIndex("InventoryMenu/button_background", 2);
        activeElements.buyButton.SetAtlasNameAtIndex("InventoryMenu/experience_bar_bg", 3);
        activeElements.buyButton.Type = RotationType.HorizontalRombus;
        activeElements.buyButton.Rotation = -15.0f;
        activeElements.buyButton.GetComponent<MeshRenderer>().material = materials[2];
        activeElements.buyButton.TopLeftCap = new Vector2(10.0f, 10.0f);
        activeElements.buyButton.BottomRightCap = new Vector2(10.0f, 10.0f);
        activeElements.buyButton.UpdateMesh();
        activeElements.buyButton.ScriptToCall = activeElements.gameObject;
        // This link is also by name, to GUIBuy, which does the swipe check before buying.
        activeElements.buyButton.MethodToRun = "GUIBuy";
        
        // Buy Text
        GameObject buyText = new GameObject("Buy Text");
        buyText.layer = layer;
        buyText.transform.parent = activeElements.buyButton.transform;
        buyText.transform.localPosition = new Vector3(-7.31f, -2.28f, -1.0f);
        // The BUY caption is not stored in a field, because nothing changes it after it is built.
        Prop_InterfaceTextRotation buyTextScreen = buyText.AddComponent<Prop_InterfaceTextRotation>();
        buyTextScreen.FontAsset = fonts[1];
        buyTextScreen.Rotation = -15.0f;
        buyTextScreen.Type = RotationType.HorizontalRombus;
        buyTextScreen.AnchorPoint = AnchorPoint.MiddleMiddle;
        buyTextScreen.HorizontalJustification = Prop_HorizontalJustification.Center;
        buyTextScreen.VerticalJustification = Prop_VerticalJustification.Center;
        buyTextScreen.Text = "BUY";
        buyTextScreen.GetComponent<MeshRenderer>().material = materials[1];
        
        // Only the two renderers collected above end up in this array.
        activeElements.renderers = renderers.ToArray();
        
        return activeElements;
    }
    
    public Prop_InterfaceTextRotation title;
    public Prop_InterfaceTextRotation health;
    public Prop_InterfaceTextRotation stamina;
    public Prop_InterfaceTextRotation attack;
    public Prop_InterfaceTextRotation slam;
    public Prop_InterfaceTextRotation healthLabel;
    public Prop_InterfaceTextRotation staminaLabel;
    public Prop_InterfaceTextRotation attackLabel;
    public Prop_InterfaceTextRotation slamLabel;
    Prop_InterfaceNineSliceRotationButton equipButton;
    Prop_InterfaceTextRotation equipText;
    Prop_InterfaceSprite equipCheckMark;
    VertexGradient equipButtonVG;
    Prop_InterfaceNineSliceRotationButton sellButton;
    Prop_InterfaceNineSliceRotationButton compareButton;
    public Prop_InterfaceNineSliceRotationButton buyButton;
    
    public Prop_InterfaceNineSliceProgressBar experienceProgressBar;
    public Prop_InterfaceTextRotation experiencePoints;
    public Prop_InterfaceTextRotation experienceLabel;
    public Prop_InterfaceTextRotation suppliesCountLabel;
    
    /// <summary>
    /// Set in Awake from the object named "Menu".
    /// </summary>
    IntroMenu menu;
    public ItemStatsController itemStatsController;
    BodyLoadout bodyLoadout;
    EquippedInventoryData inventoryItems;
    
    public ModelLoader inventoryModelLoader;
    public ModelLoader playerModelLoader;
    
    Prop_Animator scaleAnimator;
    Prop_Animator positionAnimator;
    
    MenuDirectorController menuDirectorController;
    MainMenu mainMenu;
    
    public Material[] fadeMaterials;
    public MeshRenderer[] renderers;
    
    /// <summary>
    /// Set only by Init. EquipItem returns early until it is true.
    /// </summary>
    bool hasStarted = false;
    
    /// <summary>
    /// Indices into InventoryExtension.inventoryGroups and that group's items. UpdateInfo writes
    /// them, and every equip and buy path reads them. Both start at 0, so until UpdateInfo runs
    /// they point at the first item of the first group.
    /// </summary>
    int _group = 0;
    int _item = 0;
    
    Stats playerStats;
    
    /// <summary>
    /// If no object named "Menu" exists, GameObject.Find returns null and the GetComponent call
    /// throws.
    /// </summary>
    void Awake()
    {
        this.menu = GameObject.Find("Menu").GetComponent<IntroMenu>();
    }
    
    /// <summary>
    /// Loads the equipped-item record for the current profile. It fills any empty slot from what
    /// the inventory model loader currently shows, then saves the record back, so later EquipItem
    /// calls start from a complete record. It looks up the loader first if none is set.
    /// </summary>
    public void Init()
    {
        hasStarted = true;
        
        if (inventoryModelLoader == null)
        {
            ModelLoaderSetup();
        }

        // A reference to the loader's current loadout. EquipItem reads it again before changing
        // it.
        bodyLoadout = inventoryModelLoader.CurrentBodyLoadout;
        
        inventoryItems = new EquippedInventoryData();
        // The record is keyed per profile, for example "EquippedInventoryItems_" followed by the
        // profile ID. Any instance assigned on the previous line is replaced by whatever loadData
        // outputs.
        Prop_SaveSystem.loadData<EquippedInventoryData>(out inventoryItems, "EquippedInventoryItems_" + Profile.ID);
        // An empty or null slot name counts as unset. Only chest, pants, shoes, weapon and hands
        // get defaults here.
        if (string.IsNullOrEmpty(inventoryItems.chest))
        {
            inventoryItems.chest = inventoryModelLoader.chest_item.name;
        }
        
        if (string.IsNullOrEmpty(inventoryItems.pants))
        {
            inventoryItems.pants = inventoryModelLoader.legs_item.name;
        }
        
        if (string.IsNullOrEmpty(inventoryItems.shoes))
        {
            inventoryItems.shoes = inventoryModelLoader.feet_item.name;
        }
        
        if (string.IsNullOrEmpty(inventoryItems.weapon))
        {
            // Both weapon and hands default to the same value, the name returned by
            // GetCurrentWeapon.
            inventoryItems.weapon = inventoryModelLoader.GetCurrentWeapon();
        }
        
        if (string.IsNullOrEmpty(inventoryItems.hands))
        {
            inventoryItems.hands = inventoryModelLoader.GetCurrentWeapon();
        }
        
        // The record is saved even when nothing was defaulted.
        Prop_SaveSystem.saveData<EquippedInventoryData>(inventoryItems, "EquippedInventoryItems_" + Profile.ID);
    }
    
    void Start()
    {
    }
    
    /// <summary>
    /// Reloads the coin balance each time the panel is enabled. If nothing was saved under the
    /// profile's StatPoints key, Currency keeps its current value.
    /// </summary>
    void OnEnable()
    {
        DataToBeSaved theData = new DataToBeSaved();
        bool wasLoaded = Prop_SaveSystem.loadData<DataToBeSaved>(out theData, "StatPoints_" + Profile.ID);
    
        if (wasLoaded)
        {
            this.Currency = theData.coins;
        }
    }
    
    /// <summary>
    /// Loads the stored record before writing coins into it, so that when a record exists its other
    /// fields are saved back along with the new coin value.
    /// </summary>
    void OnDisable()
    {
        DataToBeSaved theData = new DataToBeSaved();
        bool wasLoaded = Prop_SaveSystem.loadData<DataToBeSaved>(out theData, "StatPoints_" + Profile.ID);
        
        theData.coins = Currency;
        
        Prop_SaveSystem.saveData<DataToBeSaved>(theData, "StatPoints_" + Profile.ID);
    }
    
    public void GUISell()
    {
    }
    
    /// <summary>
    /// Marks the selected item as the only equipped item in its group and switches the Equip button
    /// to its disabled, green, checkmark look. It then applies the item to the character through
    /// EquipItem. It runs from the Equip button and also at the end of every confirmed purchase.
    /// </summary>
    public void GUIEquip()
    {
        // For example, with _item = 2 in a four-item group, items 0, 1 and 3 are set to false and
        // item 2 to true.
        for (int i = 0; i < InventoryExtension.inventoryGroups[_group].items.Length; i++)
        {
            InventoryExtension.inventoryGroups[_group].items[i].equiped = i == _item;
        }
        
        this.equipButton.State = Prop_GuiControlState.Disabled;
        this.equipText.gameObject.SetActive(false);
        this.equipCheckMark.gameObject.SetActive(true);
        this.equipButtonVG.bottomColor = new Color(0, 1.0f, 0.1176f, 1);
        this.equipButtonVG.topColor = new Color(0, 1.0f, 0.1176f, 1);
        this.equipButtonVG.UpdateMesh();
        
        // The equipped flags and the button look change first. EquipItem can still return early,
        // either before Init or when no stats asset is found, in which case the flags stay changed
        // but the loadout does not.
        this.EquipItem();
    }
    
    public void GUICompare()
    {
    }

    /// <summary>
    /// Handles a press on the Buy button. It returns without buying when any of the four swipe
    /// recognizers on the object named "ScrollManager" is in the Ended state. This lookup uses a
    /// local ScrollManager found by name, while Buy uses the scrollManger field.
    /// </summary>
    public void GUIBuy()
    {
        GameObject go = GameObject.Find("ScrollManager");
        if (go != null)
        {
            ScrollManager scrollManger = go.GetComponent<ScrollManager>();
            if (scrollManger != null)
            {
                // If any one of the four directions has Ended, the press is ignored. If the object
                // or component is missing, the purchase goes ahead.
                if (scrollManger.swipeRecognizerUp.state == Prop_GestureRecognizerState.Ended ||
                    scrollManger.swipeRecognizerDown.state == Prop_GestureRecognizerState.Ended ||
                    scrollManger.swipeRecognizerLeft.state == Prop_GestureRecognizerState.Ended ||
                    scrollManger.swipeRecognizerRight.state == Prop_GestureRecognizerState.Ended)
                {
                    return;
                }
            }
        }
        
        Buy();
    }

    /// <summary>
    /// Stops the list from panning and shows one of two alerts for the selected item. Every path
    /// that closes these alerts, other than an IAP window that stays open, ends in OnCanceled,
    /// which turns panning back on.
    /// </summary>
    void Buy()
    {
        scrollManger.AllowPan = false;
        // A balance exactly equal to the price is enough; for example, 500 coins can buy an item
        // priced at 500.
        if (Currency >= InventoryExtension.inventoryGroups[_group].items[_item].price)
        {
            AlertWindowManager.ShowAlert(
                    "PURCHASE",
                    "You are purchasing " + InventoryExtension.inventoryGroups[_group].items[_item].description + " for " + InventoryExtension.inventoryGroups[_group].items[_item].price + " coins.",
                    "OK", // Button 1
                    "CANCEL", // Button 2
                    OnAccepted, // Action 1
                    OnCanceled // Action 2
                );
        }
        else
        {
            // Logged on each attempt to buy without enough coins, before the alert appears.
            PropAnalyticsManager.LogEvent("iap_NotEnough");
            
            // The message shows the shortfall as price minus Currency. For example, a price of 500
            // with 320 coins shows "You need 180 coins".
            AlertWindowManager.ShowAlert(
                    "PURCHASE",
                    "You don't have enough coins to purchase " + InventoryExtension.inventoryGroups[_group].items[_item].description + " would you like to purchase some more coins (You need " + (InventoryExtension.inventoryGroups[_group].items[_item].price - Currency) + " coins).",
                    "GET COINS", // Button 1
                    "CANCEL", // Button 2
                    OnAcceptedIAP, // Action 1
                    OnCancelledIAP // Action 2
                );
        }
    }
    
    /// <summary>
    /// Logs the refusal, then turns panning back on through OnCanceled.
    /// </summary>
    void OnCancelledIAP()
    {
        PropAnalyticsManager.LogEvent("iap_NotEnough_Cancel");
        OnCanceled();
    }
    
    /// <summary>
    /// Opens the coin purchase window. Panning stays off, and OnPurchased receives any coins bought
    /// there. When the window closes with DONE, OnIAPWindowClosed runs Buy again, which checks the
    /// updated balance.
    /// </summary>
    void OnAcceptedIAP()
    {
        PropAnalyticsManager.LogEvent("iap_NotEnough_GetCoins");
        
        AlertWindowManager.ShowIAP(
                "ADD COINS",
                string.Empty,
                "DONE", // Button 1
                string.Empty, // Button 2
                OnIAPWindowClosed, // Action 1
                null, // Action 2
                OnPurchased
            );
    }
    
    /// <summary>
    /// Completes a confirmed purchase. Ordinary items are marked purchased, while Supplies items
    /// are added to the stash instead. It then saves, logs, refreshes the panel, deducts the price,
    /// raises PurchasedItem, equips the item and turns panning back on.
    /// </summary>
    void OnAccepted()
    {
        // Supplies items are not marked purchased. The panel therefore keeps offering Buy for
        // them, and each purchase goes through SetSuppliesItem with the prefab name.
        if (InventoryExtension.inventoryGroups[_group].items[_item].category != "Supplies")
        {
            InventoryExtension.inventoryGroups[_group].items[_item].purchased = true;
            InventoryExtension.purchased.AddOrReplace<string, string>(InventoryExtension.inventoryGroups[_group].items[_item].prefab, "true");
        }
        else
        {
            InventoryExtension.SetSuppliesItem(InventoryExtension.inventoryGroups[_group].items[_item].prefab, 1);
        }
        
        // This is called on both branches, after the purchased or supply data has changed.
        InventoryExtension.SaveItemExperience();

        PropAnalyticsManager.LogEvent("g_" + InventoryExtension.inventoryGroups[_group].items[_item].prefab);
        PropAnalyticsManager.LogEvent("g_Buy");
        
        // The panel is refreshed before the deduction. For an ordinary item the purchased flag is
        // already true, so this call swaps the Buy button for the Equip button.
        UpdateInfo(_group, _item);
        // The deduction happens after the balance check in Buy, so with price 500 and 520 coins
        // the balance becomes 20. It is only written to disk later, by OnDisable or OnPurchased.
        Currency -= InventoryExtension.inventoryGroups[_group].items[_item].price;
        
        if (PurchasedItem != null)
        {
            PurchasedItem();
        }
        
        // Every confirmed purchase is equipped immediately, Supplies items included.
        GUIEquip();
        
        OnCanceled();
    }
    
    /// <summary>
    /// Turns panning back on for the scrollManger field, which must be assigned because it is not
    /// looked up here.
    /// </summary>
    void OnCanceled()
    {
        scrollManger.AllowPan = true;
    }
    
    /// <summary>
    /// Called by the IAP window with the number of coins bought. It adds them and saves the balance
    /// right away rather than waiting for OnDisable, loading the stored record first so its other
    /// fields are kept.
    /// </summary>
    public void OnPurchased(int coins)
    {
        Currency += coins;
        
        DataToBeSaved theData = new DataToBeSaved();
        bool wasLoaded = Prop_SaveSystem.loadData<DataToBeSaved>(out theData, "StatPoints_" + Profile.ID);
        
        theData.coins = Currency;
        
        Prop_SaveSystem.saveData<DataToBeSaved>(theData, "StatPoints_" + Profile.ID);
    }
    
    /// <summary>
    /// Runs Buy again so the new balance is checked against the same selected item.
    /// </summary>
    void OnIAPWindowClosed()
    {
        Buy();
    }
    
    /// <summary>
    /// Fades and shrinks the two collected renderers for a given alpha. Calls are ignored while
    /// FadeAnimation runs, so a fade in progress is not overridden.
    /// </summary>
    public void Fade(float alpha)
    {
        if (AnimatingFade)
        {
            return;
        }
        
        color.a = Mathf.Clamp01(alpha);
        // The input range 0.5 to 1 is stretched onto 0 to 1, and anything below 0.5 gives 0. For
        // example, 1 stays 1, 0.75 becomes (0.375 - 0.25) × 4 = 0.5, and 0.5 or less becomes 0.
        color.a = Mathf.Clamp01((color.a * 0.5f) - 0.25f) * 4.0f;
        // The scale follows the adjusted alpha: 0 gives 0.75, 0.5 gives 0.875, and 1 gives full
        // size.
        transform.localScale = Vector3.one * Mathf.Lerp(0.75f, 1.0f, color.a);
        for (int i = 0; i < renderers.Length; i++)
        {
            // Writing sharedMaterial.color changes the material itself, so every renderer using
            // that material takes the new colour, not only these two.
            renderers[i].sharedMaterial.color = color;
            // Visibility is decided from the raw alpha, not the adjusted one. An input of 0.3
            // leaves the renderers enabled but fully transparent, and only an input close to 0
            // hides them.
            renderers[i].enabled = !Mathf.Approximately(alpha, 0.0f);
        }
    }
    
    /// <summary>
    /// Sets the fade target to full opacity and starts FadeAnimation by name, so that AnimatingFade
    /// can stop it later by the same name.
    /// </summary>
    public void AnimateFade(float time)
    {
        color.a = 1.0f;
        // Clearing the flag stops a FadeAnimation still running, so the new one does not stop
        // itself when it sets the flag.
        AnimatingFade = false;
        StartCoroutine("FadeAnimation", time);
    }
    
    /// <summary>
    /// Holds the panel for half of time, then fades the collected renderers to the grey tint and
    /// scales the panel to full size over 0.3 seconds. The flag stays set until another half of
    /// time plus 0.3 seconds has passed. For example, with time = 1 the tweens run from 0.5 s to
    /// 0.8 s and the flag clears at 1.3 s.
    /// </summary>
    IEnumerator FadeAnimation(float time)
    {
        AnimatingFade = true;
        yield return new WaitForSeconds(time * 0.5f);
        for (int i = 0; i < renderers.Length; i++)
        {
            // Renderers hidden by an earlier Fade(0) are switched back on before they tween in.
            renderers[i].enabled = true;
            renderers[i].SharedMaterialColorTo(color, 0.3f, Prop_EasingEquations.EaseType.linear);
        }
        transform.ScaleToLocal(Vector3.one, 0.3f, Prop_EasingEquations.EaseType.linear);
        yield return new WaitForSeconds((time * 0.5f) + 0.3f);
        // Clearing the flag lets Fade work again.
        AnimatingFade = false;
    }

    /// <summary>
    /// Selects an item and lays out the whole panel for it. It stores the indices for the later buy
    /// and equip calls, and finds the helper objects it is missing. It then fills in the title, the
    /// stat rows or the stash count, the experience or price bar, and whichever of the Equip and
    /// Buy buttons applies.
    /// </summary>
    public void UpdateInfo(int group, int item)
    {
        _group = group;
        _item = item;

        // This looks up the inventory model loader again on every call, not only when the field is
        // null.
        ModelLoaderSetup();
        
        if (itemStatsController == null)
        {
            itemStatsController = FindObjectOfType(typeof(ItemStatsController)) as ItemStatsController;
        }
        
        if (menuDirectorController == null)
        {
            menuDirectorController = FindObjectOfType(typeof(MenuDirectorController)) as MenuDirectorController;
        }
        
        if (mainMenu == null)
        {
            mainMenu = FindObjectOfType(typeof(MainMenu)) as MainMenu;
        }
        
        title.Text = InventoryExtension.inventoryGroups[group].items[item].description.ToUpper();

        // For Supplies only the Health row stays. The other three rows and their labels are hidden
        // and the stash count is shown. The Health row is not switched on again here; only the
        // other branch does that.
        if (InventoryExtension.inventoryGroups[group].items[item].category == "Supplies")
        {
            stamina.gameObject.SetActive(false);
            attack.gameObject.SetActive(false);
            slam.gameObject.SetActive(false);
            staminaLabel.gameObject.SetActive(false);
            attackLabel.gameObject.SetActive(false);
            slamLabel.gameObject.SetActive(false);

            string healthText = string.Empty;
            // Values of zero or more get a leading "+", and negative values keep their own minus
            // sign, so 3 shows "+3", 0 shows "+0" and -2 shows "-2".
            if (InventoryExtension.inventoryGroups[group].items[item].health >= 0)
            {
                healthText = "+";
            }
            health.Text = healthText + InventoryExtension.inventoryGroups[group].items[item].health;
            
            // Shows the stash count for the item's prefab, for example "4 IN STASH".
            suppliesCountLabel.Text = InventoryExtension.GetSuppliesItem(InventoryExtension.inventoryGroups[group].items[item].prefab).ToString() + " IN STASH";

            suppliesCountLabel.gameObject.SetActive(true);
        }
        else
        {
            // Every row and label is switched back on, because a Supplies item shown earlier may
            // have hidden them.
            health.gameObject.SetActive(true);
            stamina.gameObject.SetActive(true);
            attack.gameObject.SetActive(true);
            slam.gameObject.SetActive(true);

            healthLabel.gameObject.SetActive(true);
            staminaLabel.gameObject.SetActive(true);
            attackLabel.gameObject.SetActive(true);
            slamLabel.gameObject.SetActive(true);

            suppliesCountLabel.gameObject.SetActive(false);

            string healthText = string.Empty;
            if (InventoryExtension.inventoryGroups[group].items[item].health >= 0)
            {
                healthText = "+";
            }
            health.Text = healthText + InventoryExtension.inventoryGroups[group].items[item].health;

            string staminaText = string.Empty;
            if (InventoryExtension.inventoryGroups[group].items[item].stamina >= 0)
            {
                staminaText = "+";
            }
            stamina.Text = staminaText + InventoryExtension.inventoryGroups[group].items[item].stamina;

            string attackText = string.Empty;
            if (InventoryExtension.inventoryGroups[group].items[item].attack >= 0)
            {
                attackText = "+";
            }
            attack.Text = attackText + InventoryExtension.inventoryGroups[group].items[item].attack;
            
            string slamText = string.Empty;
            if (InventoryExtension.inventoryGroups[group].items[item].slam >= 0)
            {
                slamText = "+";
            }
            slam.Text = slamText + InventoryExtension.inventoryGroups[group].items[item].slam;
        }

        float experience = 0;
        
        // Purchased items show experience progress and the Equip button, while others show their
        // price and the Buy button.
        if (InventoryExtension.inventoryGroups[group].items[item].purchased)
        {            
            this.experienceProgressBar.SetAtlasNameAtIndex("InventoryMenu/experience_bar_fg", 0);
            
            this.experienceLabel.Text = "EXP";

            if (InventoryExtension.experience != null)
            {
                if (InventoryExtension.experience.ContainsKey(InventoryExtension.inventoryGroups[group].items[item].prefab))
                {
                    // Experience is stored as a string and parsed with float.Parse, which throws
                    // on text it cannot read. Items with no entry keep 0.
                    experience = float.Parse(InventoryExtension.experience[InventoryExtension.inventoryGroups[group].items[item].prefab]);
                }
            }

            int maxExperience = InventoryExtension.inventoryGroups[group].items[item].maxExperience;

            // This is float division, so 1299 of 1500 gives about 0.866. A maxExperience of 0
            // gives Infinity, or NaN when experience is also 0, rather than throwing.
            this.experienceProgressBar.SliderValue = experience / maxExperience;
            
            // An entry in InventoryExtension.maxed overrides the numbers with "MAXED".
            if (InventoryExtension.maxed.ContainsKey(InventoryExtension.inventoryGroups[group].items[item].prefab))
            {
                experiencePoints.Text = "MAXED";
            }
            else
            {
                // For example, 1299.6 experience with a maximum of 1500 shows "1300/1500".
                experiencePoints.Text = Mathf.RoundToInt(experience) + "/" + (maxExperience);
            }
            
            buyButton.gameObject.SetActive(false);
            equipButton.gameObject.SetActive(true);
            
            // An item already equipped gets a disabled button, so it cannot be equipped again. The
            // look set below matches what GUIEquip sets.
            equipButton.State = InventoryExtension.inventoryGroups[group].items[item].equiped ? Prop_GuiControlState.Disabled : Prop_GuiControlState.Normal;
            
            if (equipButton.State == Prop_GuiControlState.Disabled)
            {
                this.equipText.gameObject.SetActive(false);
                this.equipCheckMark.gameObject.SetActive(true);
                this.equipButtonVG.bottomColor = new Color(0, 1.0f, 0.1176f, 1);
                this.equipButtonVG.topColor = new Color(0, 1.0f, 0.1176f, 1);
                this.equipButtonVG.UpdateMesh();
            }
            else
            {
                this.equipText.gameObject.SetActive(true);
                this.equipCheckMark.gameObject.SetActive(false);
                this.equipButtonVG.bottomColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
                this.equipButtonVG.topColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
                this.equipButtonVG.UpdateMesh();
            }
        }
        else
        {
            // Unpurchased items use the alternate fill sprite with the bar full, and the bar reads
            // PRICE followed by the price.
            this.experienceProgressBar.SetAtlasNameAtIndex("InventoryMenu/experience_bar_fg_2", 0);
            
            this.experienceLabel.Text = "PRICE";
            experiencePoints.Text = InventoryExtension.inventoryGroups[group].items[item].price.ToString();
            
            this.experienceProgressBar.SliderValue = 1;
            
            buyButton.gameObject.SetActive(true);
            equipButton.gameObject.SetActive(false);

            // The Buy button's scale is put back to one each time it is shown.
            buyButton.transform.localScale = Vector3.one;
        }
        
        // Applies the sprite and slider changes made above in a single refresh.
        experienceProgressBar.UpdateDisplay();
    }

    /// <summary>
    /// Applies the selected item to the inventory character. It loads the item's stats asset,
    /// copies the inventory stats onto it, puts it in the loadout slot for its category, saves the
    /// equipped-item record and reloads the model.
    /// </summary>
    void EquipItem()
    {
        // Before Init runs, inventoryItems has not been loaded, so the call stops here.
        if (!hasStarted)
        {
            return;
        }
        
        // The loadout is read again from the loader, so changes made elsewhere since Init are
        // kept.
        bodyLoadout = inventoryModelLoader.CurrentBodyLoadout;

        // The asset path is built from the category and prefab name, for example
        // "Inventory/StatItems/Chest/" followed by the prefab. When no asset is found, the method
        // returns before saving or reloading anything.
        Item_Stats item = Resources.Load("Inventory/StatItems/" + InventoryExtension.inventoryGroups[_group].items[_item].category + "/" + InventoryExtension.inventoryGroups[_group].items[_item].prefab, typeof(Item_Stats)) as Item_Stats;
        if (item == null)
        {
            return;
        }
        
        // The inventory values replace whatever stats the loaded asset held, so the character gets
        // the same numbers the panel shows.
        item.health = InventoryExtension.inventoryGroups[_group].items[_item].health;
        item.stamina = InventoryExtension.inventoryGroups[_group].items[_item].stamina;
        item.attack = InventoryExtension.inventoryGroups[_group].items[_item].attack;
        item.slams = InventoryExtension.inventoryGroups[_group].items[_item].slam;
        
        // The category string chooses both the saved slot and the loadout slot. Categories not
        // listed here leave both unchanged, but the record is still saved and the model reloaded
        // below.
        switch (InventoryExtension.inventoryGroups[_group].items[_item].category)
        {
            case "Chest":
                inventoryItems.chest = InventoryExtension.inventoryGroups[_group].items[_item].prefab;
                
                bodyLoadout.chest_item = item;
                break;
            
            case "Shoes":
                inventoryItems.shoes = InventoryExtension.inventoryGroups[_group].items[_item].prefab;
                
                bodyLoadout.feet_item = item;
                break;
                
            case "Weapon":
                inventoryItems.weapon = InventoryExtension.inventoryGroups[_group].items[_item].prefab;
                
                bodyLoadout.hands_item = item;
                break;
                
            case "Pants":
                inventoryItems.pants = InventoryExtension.inventoryGroups[_group].items[_item].prefab;
                
                bodyLoadout.legs_item = item;
                break;
                
            case "Leg_Accessory": // Legs
                inventoryItems.leg_accessory = InventoryExtension.inventoryGroups[_group].items[_item].prefab;
                
                bodyLoadout.legs_accessory = item;
                break;
                
            case "Head_Accessory": // Head
                inventoryItems.head_accessory = InventoryExtension.inventoryGroups[_group].items[_item].prefab;
                
                bodyLoadout.head_accessory = item;
                break;

            // Supplies do not go into any slot.
            case "Supplies":

                break;
        }
        
        // The record is saved before the model reloads, under the same per-profile key that Init
        // uses.
        Prop_SaveSystem.saveData<EquippedInventoryData>(
            inventoryItems,
            "EquippedInventoryItems_" + Profile.ID
        );
        
        if (inventoryModelLoader == null)
        {
            ModelLoaderSetup();
        }

        // The updated loadout is handed back to the loader, and LoadAllParts rebuilds the model
        // from it.
        inventoryModelLoader.CurrentBodyLoadout = bodyLoadout;
        inventoryModelLoader.LoadAllParts();
    }

    /// <summary>
    /// Finds the model loader tagged as the Inventory one and stores it in inventoryModelLoader.
    /// FindObjectsOfType only returns active objects. If no match is found, the field keeps its
    /// previous value.
    /// </summary>
    void ModelLoaderSetup()
    {
        ModelLoaderIdentifier[] loaders = FindObjectsOfType(typeof(ModelLoaderIdentifier)) as ModelLoaderIdentifier[];
        for (int i = 0; i < loaders.Length; i++)
        {
            if (loaders[i].identifier == ModelIdentifierItem.Inventory)
            {
                // The loop does not stop at the first match, so with several Inventory loaders the
                // last one returned is used.
                inventoryModelLoader = loaders[i].modelLoader;
            }
        }
    }
}
