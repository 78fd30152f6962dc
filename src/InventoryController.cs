/*
 * Builds the whole gear menu in code when the object wakes, after InventoryExtension.Load has
 * filled the shared catalogue. CreateInterface creates and wires the pieces in order: background,
 * top bar with title, currency and buy button, pagination tabs, a ScrollManager with four swipe
 * recognizers, InventoryActiveElements, the prev/next arrows, and one vertical ScrollGroup per
 * inventory group. While filling the groups it reads the profile's saved equipped items, fills
 * each empty slot with the first free item of its category, marks matching items as equipped and
 * saves the result. Buttons call methods by name through ScriptToCall and MethodToRun: IAPPopup
 * here, and GoToPrevious and GoToNext on the scroll manager. IAPPopup turns off panning until the
 * coin popup is cancelled.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
public class InventoryController : MonoBehaviour
{
    // Currently only used in this controller to activate or deactivate buttons
    public Prop_InterfaceNineSliceRotationButton MapButton;
    public Prop_InterfaceNineSliceRotationButton GearButton;
    public Prop_InterfaceNineSliceRotationButton StatsButton;
    public Prop_InterfaceNineSliceRotationButton SkillsButton;
    public Prop_InterfaceNineSliceRotationButton MoreButton;
    /// <summary>
    /// Click sound for the buy, previous and next buttons, which is also handed to
    /// InventoryActiveElements.Create; it is read during Awake, so it must be set before then.
    /// </summary>
    public AudioClip buttonClick;

    /// <summary>
    /// Public, but CreateInterface replaces any inspector value with the ScrollManager it adds to
    /// the generated ScrollManager object.
    /// </summary>
    public ScrollManager scrollManager;
    /// <summary>
    /// Built in CreateInterface and shared with scrollManager; OnPurchased forwards coin purchases
    /// to it.
    /// </summary>
    private InventoryActiveElements inventoryActiveElements;

    /// <summary>
    /// Load must run first because CreateInterface reads InventoryExtension.inventoryGroups for the
    /// pagination label, the tabs and the scrollers; Load parses only once, so later Awakes reuse
    /// the cached catalogue.
    /// </summary>
    private void Awake()
    {
        InventoryExtension.Load();
        CreateInterface();
    }

    /// <summary>
    /// This creates the interface since we are using the gameObject & transform to load our items in
    /// </summary>
    private void CreateInterface()
    {
        // Every generated object takes this object's layer, except the Menu container, which goes
        // on the HUD layer.
        int layer = gameObject.layer;

        // The background, bars, buttons and coin use these shared materials directly, while
        // InventoryActiveElements gets copies of them further down.
        Material InterfaceMaterial = Prop_MaterialManager.Instance.MaterialForKey("Inventory/InventoryMenu");
        Material GearTitleMaterial = Prop_MaterialManager.Instance.MaterialForKey("Inventory/Futura_Condensed_ExtraBold_60_outline");
        Material GearNameMaterial = Prop_MaterialManager.Instance.MaterialForKey("Inventory/Futura_Condensed_ExtraBold_30_White2");
        Material GearDescriptionMaterial = Prop_MaterialManager.Instance.MaterialForKey("Inventory/Futura_Condensed_ExtraBold_30_BlueGradient");

        // Resources.Load returns null for a path it cannot find, so a wrong path shows up only
        // later, as missing text.
        TextAsset titleFont = (TextAsset)Resources.Load("Inventory/Futura_Condense_ExtraBold_60", typeof (TextAsset));
        TextAsset gearNameFont = (TextAsset)Resources.Load("Inventory/Futura_Condensed_ExtraBold_30_White2", typeof (TextAsset));
        TextAsset gearDescriptionFont = (TextAsset)Resources.Load("Inventory/Futura_Condensed_ExtraBold_30_BlueGradient", typeof(TextAsset));

        // Root of the visible panel: pagination, the scroll manager and InventoryActiveElements
        // are all parented under it, so moving it moves the whole gear view.
        GameObject scrollBG = new GameObject("Scroll Background");
        scrollBG.layer = layer;
        scrollBG.transform.parent = transform;
        scrollBG.transform.localPosition = new Vector3(0, 1, 0);
        Prop_InterfaceNineSliceSprite nineSprite = scrollBG.AddComponent<Prop_InterfaceNineSliceSprite>();
        nineSprite.AnchorPoint = AnchorPoint.TopLeft;
        nineSprite.VerAlignment = VerAlignment.Top;
        nineSprite.HorAlignment = HorAlignment.Left;
        // 700 x 770, anchored top-left, with caps only on the vertical axis; the -15 rhombus skew
        // set here is shared by most pieces below.
        nineSprite.Size = new Vector2(700, 770);
        nineSprite.SetAtlasNameAtIndex("InventoryMenu/inventory_bg_slider", 0);
        nineSprite.GetComponent<MeshRenderer>().material = InterfaceMaterial;
        nineSprite.TopLeftCap = new Vector2(0, 2.5f);
        nineSprite.BottomRightCap = new Vector2(0, 2.5f);
        nineSprite.Type = RotationType.HorizontalRombus;
        nineSprite.Rotation = -15;
        nineSprite.UpdateMesh();
        // Shades the background from white at the top to 40% grey at the bottom.
        VertexGradient vGradient = scrollBG.AddComponent<VertexGradient>();
        vGradient.bottomColor = new Color(0.4f, 0.4f, 0.4f, 1);
        vGradient.topColor = new Color(1, 1, 1, 1);

        // Parented to the background sprite rather than this object, 50 units toward -z; Title,
        // Currency and BuyButton hang off it at x 50, 251 and 805.
        GameObject topBar = new GameObject("Topbar");
        topBar.layer = layer;
        topBar.transform.parent = nineSprite.transform;
        topBar.transform.localPosition = new Vector3(0, 0, -50);
        nineSprite = topBar.AddComponent<Prop_InterfaceNineSliceSprite>();
        nineSprite.AnchorPoint = AnchorPoint.TopLeft;
        nineSprite.VerAlignment = VerAlignment.Top;
        nineSprite.HorAlignment = HorAlignment.Left;
        nineSprite.Size = new Vector2(1024, 68);
        nineSprite.SetAtlasNameAtIndex("InventoryMenu/button_background", 0);
        nineSprite.GetComponent<MeshRenderer>().material = InterfaceMaterial;
        nineSprite.TopLeftCap = new Vector2(10, 0);
        nineSprite.BottomRightCap = new Vector2(10, 0);
        nineSprite.UpdateMesh();

        // Title
        GameObject title = new GameObject("Title");
        title.layer = layer;
        title.transform.parent = topBar.transform;
        title.transform.localPosition = new Vector3(50, 0, -1);
        nineSprite = title.AddComponent<Prop_InterfaceNineSliceSprite>();
        nineSprite.AnchorPoint = AnchorPoint.TopLeft;
        nineSprite.VerAlignment = VerAlignment.Top;
        nineSprite.HorAlignment = HorAlignment.Left;
        nineSprite.Size = new Vector2(210, 68);
        nineSprite.SetAtlasNameAtIndex("InventoryMenu/button_background", 0);
        nineSprite.Type = RotationType.HorizontalRombus;
        nineSprite.Rotation = -15;
        nineSprite.GetComponent<MeshRenderer>().material = InterfaceMaterial;
        nineSprite.TopLeftCap = new Vector2(10, 0);
        nineSprite.BottomRightCap = new Vector2(10, 0);
        nineSprite.UpdateMesh();

        // The variable is reused for the text child, which is parented to the title sprite that
        // nineSprite still points at.
        title = new GameObject("Title Text");
        title.layer = layer;
        title.transform.parent = nineSprite.transform;
        title.transform.localPosition = new Vector3(21, -16.95f, -1);
        Prop_InterfaceTextRotation textRotation = title.AddComponent<Prop_InterfaceTextRotation>();
        textRotation.FontAsset = gearNameFont;
        textRotation.Rotation = -15;
        textRotation.Type = RotationType.HorizontalRombus;
        textRotation.AnchorPoint = AnchorPoint.TopLeft;
        textRotation.HorizontalJustification = Prop_HorizontalJustification.Left;
        textRotation.VerticalJustification = Prop_VerticalJustification.Top;
        textRotation.Text = "GEAR";
        textRotation.GetComponent<MeshRenderer>().material = GearNameMaterial;

        // Currency
        GameObject currency = new GameObject("Currency");
        currency.layer = layer;
        currency.transform.parent = topBar.transform;
        currency.transform.localPosition = new Vector3(251, 0, -1);
        nineSprite = currency.AddComponent<Prop_InterfaceNineSliceSprite>();
        nineSprite.AnchorPoint = AnchorPoint.TopLeft;
        nineSprite.VerAlignment = VerAlignment.Top;
        nineSprite.HorAlignment = HorAlignment.Left;
        nineSprite.Size = new Vector2(245, 68);
        nineSprite.SetAtlasNameAtIndex("InventoryMenu/button_background", 0);
        nineSprite.Type = RotationType.HorizontalRombus;
        nineSprite.Rotation = -15;
        nineSprite.GetComponent<MeshRenderer>().material = InterfaceMaterial;
        nineSprite.TopLeftCap = new Vector2(10, 0);
        nineSprite.BottomRightCap = new Vector2(10, 0);
        nineSprite.UpdateMesh();

        // Starts with a fixed figure; this text component is handed to InventoryActiveElements as
        // currencyText below.
        GameObject currencyText = new GameObject("Currency Text");
        currencyText.layer = layer;
        currencyText.transform.parent = nineSprite.transform;
        currencyText.transform.localPosition = new Vector3(63.43f, -16.95f, -1);
        Prop_InterfaceTextRotation tCurrencyText = currencyText.AddComponent<Prop_InterfaceTextRotation>();
        tCurrencyText.FontAsset = gearNameFont;
        tCurrencyText.Rotation = -15;
        tCurrencyText.Type = RotationType.HorizontalRombus;
        tCurrencyText.AnchorPoint = AnchorPoint.TopLeft;
        tCurrencyText.HorizontalJustification = Prop_HorizontalJustification.Left;
        tCurrencyText.VerticalJustification = Prop_VerticalJustification.Top;
        tCurrencyText.Text = "1,000,000";
        tCurrencyText.GetComponent<MeshRenderer>().material = GearNameMaterial;

        // The coin icon is a child of the currency text, offset to its left, scaled to 0.8 and
        // given a SpriteResizer.
        GameObject currencySprite = new GameObject("Coin Sprite");
        currencySprite.layer = layer;
        currencySprite.transform.parent = tCurrencyText.transform;
        currencySprite.transform.localPosition = new Vector3(-34.82999f, -16.95f, 0);
        Prop_InterfaceSprite sCurrencySprite = currencySprite.AddComponent<Prop_InterfaceSprite>();
        sCurrencySprite.SetAtlasNameAtIndex("InventoryMenu/Coin_Brahma_50", 0);
        sCurrencySprite.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

        currencySprite.AddComponent<SpriteResizer>();

        sCurrencySprite.GetComponent<MeshRenderer>().material = InterfaceMaterial;

        // Get more coins
        GameObject moreCoins = new GameObject("BuyButton");
        moreCoins.layer = layer;
        moreCoins.transform.parent = topBar.transform;
        moreCoins.transform.localPosition = new Vector3(805, 1, -1);
        Prop_InterfaceButton bMoreCoins = moreCoins.AddComponent<Prop_InterfaceButton>();
        // The AudioSource must be added before the audio property is used; playOnAwake off keeps
        // the click silent until the button is pressed.
        bMoreCoins.gameObject.AddComponent<AudioSource>();
        bMoreCoins.audio.playOnAwake = false;
        bMoreCoins.audio.clip = buttonClick;
        bMoreCoins.AudioFeedback = true;
        bMoreCoins.AnchorPoint = AnchorPoint.TopLeft;
        bMoreCoins.VerAlignment = VerAlignment.Top;
        bMoreCoins.HorAlignment = HorAlignment.Left;
        bMoreCoins.Size = new Vector2(245, 68);
        bMoreCoins.SetAtlasNameAtIndex("InventoryMenu/BuyCoins_Button", 0);
        bMoreCoins.IsStatic = true;
        bMoreCoins.ScriptToCall = gameObject;
        bMoreCoins.MethodToRun = "IAPPopup";
        bMoreCoins.GetComponent<MeshRenderer>().material = InterfaceMaterial;
        bMoreCoins.UpdateMesh();

        // An empty container on the HUD layer; nothing in this method is parented under it.
        GameObject menu = new GameObject("Menu");
        menu.layer = LayerMask.NameToLayer("HUD");
        menu.transform.parent = transform;
        menu.transform.localPosition = new Vector3(970, -665, 0);

        // Prev/Next pagination
        GameObject pagination = new GameObject("Pagination");
        pagination.layer = layer;
        pagination.transform.parent = scrollBG.transform;
        pagination.transform.localPosition = new Vector3(15, -90, -10);

        GameObject paginationText = new GameObject("Pagination Text");
        paginationText.layer = layer;
        paginationText.transform.parent = pagination.transform;
        paginationText.transform.localPosition = new Vector3(0, -15, 0);
        textRotation = paginationText.AddComponent<Prop_InterfaceTextRotation>();
        textRotation.FontAsset = gearNameFont;
        textRotation.Rotation = -15;
        textRotation.Type = RotationType.HorizontalRombus;
        textRotation.AnchorPoint = AnchorPoint.TopLeft;
        textRotation.HorizontalJustification = Prop_HorizontalJustification.Left;
        textRotation.VerticalJustification = Prop_VerticalJustification.Top;
        textRotation.CharacterSize = 0.8f;
        // The label starts as the first group's name in upper case, so at least one group must
        // exist or indexing [0] throws.
        textRotation.Text = InventoryExtension.inventoryGroups[0].name.ToUpper();
        textRotation.GetComponent<MeshRenderer>().material = GearNameMaterial;

        // Tabs are spaced 17 units apart, so tab 3 sits at x 51; only tab 0 starts Disabled,
        // matching the label above and the Prev arrow's starting state.
        List<Prop_InterfaceButton> tabs = new List<Prop_InterfaceButton>();
        for (int i = 0; i < InventoryExtension.inventoryGroups.Count; i++)
        {
            GameObject paginationTab = new GameObject(i + " Tab");
            paginationTab.layer = layer;
            paginationTab.transform.parent = pagination.transform;
            paginationTab.transform.localPosition = new Vector3(i * 17, 0, 0);
            Prop_InterfaceButton tab = paginationTab.AddComponent<Prop_InterfaceButton>();
            tab.SetAtlasNameAtIndex("InventoryMenu/pagination_background", 0);
            tab.SetAtlasNameAtIndex("InventoryMenu/pagination_background", 1);
            tab.SetAtlasNameAtIndex("InventoryMenu/pagination_background", 2);
            // Index 3 takes a different sprite from indices 0 to 2.
            tab.SetAtlasNameAtIndex("InventoryMenu/pagination_forground", 3);
            tab.GetComponent<MeshRenderer>().material = InterfaceMaterial;
            if (i == 0)
                tab.State = Prop_GuiControlState.Disabled;
            tabs.Add(tab);
        }

        // Gets one swipe recognizer per direction on its own object; all four are stored on the
        // scroll manager before AddSwipeListeners is called.
        GameObject scroll = new GameObject("ScrollManager");
        scroll.layer = layer;
        scroll.transform.parent = scrollBG.transform;
        scroll.transform.localPosition = new Vector3(355, -473, -100);
        scrollManager = scroll.AddComponent<ScrollManager>();
        Prop_SwipeGestureRecognizer swipeRecognizerUp = scroll.AddComponent<Prop_SwipeGestureRecognizer>();
        swipeRecognizerUp.direction = Prop_SwipeGestureRecognizer.SwipeDirection.Up;

        Prop_SwipeGestureRecognizer swipeRecognizerDown = scroll.AddComponent<Prop_SwipeGestureRecognizer>();
        swipeRecognizerDown.direction = Prop_SwipeGestureRecognizer.SwipeDirection.Down;

        Prop_SwipeGestureRecognizer swipeRecognizerLeft = scroll.AddComponent<Prop_SwipeGestureRecognizer>();
        swipeRecognizerLeft.direction = Prop_SwipeGestureRecognizer.SwipeDirection.Left;

        Prop_SwipeGestureRecognizer swipeRecognizerRight = scroll.AddComponent<Prop_SwipeGestureRecognizer>();
        swipeRecognizerRight.direction = Prop_SwipeGestureRecognizer.SwipeDirection.Right;

        scrollManager.swipeRecognizerUp = swipeRecognizerUp;
        scrollManager.swipeRecognizerDown = swipeRecognizerDown;
        scrollManager.swipeRecognizerLeft = swipeRecognizerLeft;
        scrollManager.swipeRecognizerRight = swipeRecognizerRight;
        scrollManager.AddSwipeListeners();
        scrollManager.tabs = tabs.ToArray();
        // textRotation was reassigned to the pagination label, so tabTitle is that label and not
        // the GEAR title.
        scrollManager.tabTitle = textRotation;

        scrollManager.AnchorPoint = AnchorPoint.TopLeft;
        scrollManager.VerAlignment = VerAlignment.Top;
        scrollManager.HorAlignment = HorAlignment.Left;
        // Follows the screen size: a 1024 x 768 screen gives about 686 x 768.
        scrollManager.Size = new Vector2(Screen.width * 0.67f, Screen.height);

        // Each material is copied with new Material, so changes made through
        // InventoryActiveElements leave the shared instances above alone; fonts go in the order
        // title, name, description.
        inventoryActiveElements = InventoryActiveElements.Create(scrollBG.transform, layer, new Material[] { new Material(GearTitleMaterial), new Material(GearNameMaterial), new Material(InterfaceMaterial), new Material(GearDescriptionMaterial) }, new TextAsset[] { titleFont, gearNameFont, gearDescriptionFont }, buttonClick);
        // Init runs before currencyText and scrollManger are assigned on the next lines, so it
        // cannot use them.
        inventoryActiveElements.Init();
        scrollManager.inventoryActiveElements = inventoryActiveElements;

        scrollManager.inventoryActiveElements.currencyText = tCurrencyText;
        scrollManager.inventoryActiveElements.scrollManger = scrollManager;

        // Rotated 180 degrees about z so the same Arrows sprite faces the other way; it starts
        // Disabled while Next starts Normal, matching the start at group 0.
        GameObject prevObject = new GameObject("Prev Button");
        prevObject.layer = layer;
        prevObject.transform.parent = scrollManager.transform;
        prevObject.transform.localPosition = new Vector3(-295, 128f, 0);
        prevObject.transform.localRotation = Quaternion.Euler(0, 0, 180);
        Prop_InterfaceNineSliceRotationButton prevButton = prevObject.AddComponent<Prop_InterfaceNineSliceRotationButton>();
        prevButton.gameObject.AddComponent<AudioSource>();
        prevButton.audio.playOnAwake = false;
        prevButton.audio.clip = buttonClick;
        prevButton.Size = new Vector2(44, 123);
        prevButton.Rotation = -15;
        prevButton.Type = RotationType.HorizontalRombus;
        prevButton.SetAtlasNameAtIndex("InventoryMenu/Arrows", 0);
        prevButton.SetAtlasNameAtIndex("InventoryMenu/Arrows", 1);
        prevButton.SetAtlasNameAtIndex("InventoryMenu/Arrows", 2);
        prevButton.SetAtlasNameAtIndex("InventoryMenu/Arrows_Disabled", 3);
        prevButton.PreventClickDelay = 0.1f;
        prevButton.VisualFeedback = true;
        prevButton.State = Prop_GuiControlState.Disabled;
        // GoToPrevious and GoToNext are looked up by name on the scroll manager's object, so
        // renaming them there breaks these buttons.
        prevButton.MethodToRun = "GoToPrevious";
        prevButton.ScriptToCall = scrollManager.gameObject;
        prevButton.HoldGestureRecognizer.consumeTouches = true;
        prevButton.GetComponent<MeshRenderer>().material = InterfaceMaterial;

        scrollManager.previousButton = prevButton;

        GameObject nextObject = new GameObject("Next Button");
        nextObject.layer = layer;
        nextObject.transform.parent = scrollManager.transform;
        nextObject.transform.localPosition = new Vector3(230, 128f, 0);
        Prop_InterfaceNineSliceRotationButton nextButton = nextObject.AddComponent<Prop_InterfaceNineSliceRotationButton>();
        nextButton.gameObject.AddComponent<AudioSource>();
        nextButton.audio.playOnAwake = false;
        nextButton.audio.clip = buttonClick;
        nextButton.Size = new Vector2(44, 123);
        nextButton.Rotation = -15;
        nextButton.Type = RotationType.HorizontalRombus;
        nextButton.SetAtlasNameAtIndex("InventoryMenu/Arrows", 0);
        nextButton.SetAtlasNameAtIndex("InventoryMenu/Arrows", 1);
        nextButton.SetAtlasNameAtIndex("InventoryMenu/Arrows", 2);
        nextButton.SetAtlasNameAtIndex("InventoryMenu/Arrows_Disabled", 3);
        nextButton.PreventClickDelay = 0.1f;
        nextButton.VisualFeedback = true;
        nextButton.State = Prop_GuiControlState.Normal;
        nextButton.ScriptToCall = scrollManager.gameObject;
        nextButton.MethodToRun = "GoToNext";
        nextButton.HoldGestureRecognizer.consumeTouches = true;
        nextButton.GetComponent<MeshRenderer>().material = InterfaceMaterial;

        scrollManager.nextButton = nextButton;

        // Load equipped items from save
        EquippedInventoryData equippedInventoryData = new EquippedInventoryData();
        if (Prop_SaveSystem.loadData<EquippedInventoryData>(out equippedInventoryData, "EquippedInventoryItems_" + Profile.ID))
        {
        }

        // One vertical scroller per group, placed 600 units apart on the horizontal scroller
        // (group 2 at x 1200), with items sized 300 x 200; both scrollManager lists get entries in
        // group order.
        for (int i = 0; i < InventoryExtension.inventoryGroups.Count; i++)
        {
            GameObject verticalScroller = new GameObject(InventoryExtension.inventoryGroups[i].name + " Scroller");
            scrollManager.VerticalScrollers.Add(verticalScroller.transform);
            verticalScroller.transform.parent = scrollManager.HorizontalScroller;
            verticalScroller.transform.localPosition = new Vector3(600 * i, 0, 0);
            ScrollGroup verticalScrollGroup = verticalScroller.AddComponent<ScrollGroup>();
            verticalScrollGroup.ItemSize = new Vector2(300, 200);
            scrollManager.VerticalScrollersGroups.Add(verticalScrollGroup);
            for (int k = 0; k < InventoryExtension.inventoryGroups[i].items.Length; k++)
            {
                // Each item is created and added to its group before any equip check, so it
                // appears whether or not it ends up equipped.
                InventoryItem item = InventoryItem.Create(layer, InventoryExtension.inventoryGroups[i].items[k]);
                item.transform.parent = verticalScroller.transform;
                item.gameObject.layer = layer;
                verticalScrollGroup.Items.Add(item);
                // A free item (price 0) fills an empty Chest, Shoes, Pants or Weapon slot. The
                // first such item in catalogue order wins, because the slot is no longer empty
                // afterwards, and continue skips the generic check below because the item is
                // already marked.
                if (InventoryExtension.inventoryGroups[i].items[k].category == "Chest" && string.IsNullOrEmpty(equippedInventoryData.chest))
                {
                    if (InventoryExtension.inventoryGroups[i].items[k].price == 0)
                    {
                        verticalScrollGroup.CurrentVerticalScrollerID = k;
                        InventoryExtension.inventoryGroups[i].items[k].equiped = true;
                        equippedInventoryData.chest = InventoryExtension.inventoryGroups[i].items[k].prefab;
                        continue;
                    }
                }
                if (InventoryExtension.inventoryGroups[i].items[k].category == "Shoes" && string.IsNullOrEmpty(equippedInventoryData.shoes))
                {
                    if (InventoryExtension.inventoryGroups[i].items[k].price == 0)
                    {
                        verticalScrollGroup.CurrentVerticalScrollerID = k;
                        InventoryExtension.inventoryGroups[i].items[k].equiped = true;
                        equippedInventoryData.shoes = InventoryExtension.inventoryGroups[i].items[k].prefab;
                        continue;
                    }
                }
                if (InventoryExtension.inventoryGroups[i].items[k].category == "Pants" && string.IsNullOrEmpty(equippedInventoryData.pants))
                {
                    if (InventoryExtension.inventoryGroups[i].items[k].price == 0)
                    {
                        verticalScrollGroup.CurrentVerticalScrollerID = k;
                        InventoryExtension.inventoryGroups[i].items[k].equiped = true;
                        equippedInventoryData.pants = InventoryExtension.inventoryGroups[i].items[k].prefab;
                        continue;
                    }
                }
                if (InventoryExtension.inventoryGroups[i].items[k].category == "Weapon" && string.IsNullOrEmpty(equippedInventoryData.weapon))
                {
                    if (InventoryExtension.inventoryGroups[i].items[k].price == 0)
                    {
                        verticalScrollGroup.CurrentVerticalScrollerID = k;
                        InventoryExtension.inventoryGroups[i].items[k].equiped = true;
                        equippedInventoryData.weapon = InventoryExtension.inventoryGroups[i].items[k].prefab;
                        continue;
                    }
                }
                // An item whose prefab matches any of the four saved slots, whatever its category,
                // is marked equipped and selected; if several match in one group, the last one
                // sets CurrentVerticalScrollerID.
                if ((equippedInventoryData.chest == InventoryExtension.inventoryGroups[i].items[k].prefab) ||
                    (equippedInventoryData.shoes == InventoryExtension.inventoryGroups[i].items[k].prefab) ||
                    (equippedInventoryData.weapon == InventoryExtension.inventoryGroups[i].items[k].prefab) ||
                    (equippedInventoryData.pants == InventoryExtension.inventoryGroups[i].items[k].prefab))
                {
                    verticalScrollGroup.CurrentVerticalScrollerID = k;
                    InventoryExtension.inventoryGroups[i].items[k].equiped = true;
                }
            }
            // Runs after the group's items and its CurrentVerticalScrollerID are set.
            verticalScrollGroup.ListItems();
        }
        // Saved back every time, so the defaults chosen above persist for this profile.
        Prop_SaveSystem.saveData<EquippedInventoryData>(equippedInventoryData, "EquippedInventoryItems_" + Profile.ID);

        // Runs last, after every vertical scroller has been added.
        scrollManager.UpdateRange();
    }

    private void OnTap(Prop_GestureRecognizer gestureRecognizer)
    {
        // Only the first touch is checked, and only once the gesture has ended on a hit.
        if (gestureRecognizer.state == Prop_GestureRecognizerState.Ended && gestureRecognizer.gestureTouches[0].hitSuccess)
        {
            Transform hitObject = gestureRecognizer.gestureTouches[0].hit.transform;
            Prop_InterfaceTile interfaceTile = hitObject.GetComponent<Prop_InterfaceTile>();

            if (interfaceTile != null)
            {
            }
        }
    }

    /// <summary>
    /// Reached from the buy button by name. Panning stays off while the coin popup is open;
    /// OnCanceled, passed for both cancel callbacks, turns it back on, and purchases go to
    /// OnPurchased. Logs an iap_Tap analytics event with menu set to gear.
    /// </summary>
    private void IAPPopup()
    {
        scrollManager.AllowPan = false;

        AlertWindowManager.ShowIAP("ADD COINS", string.Empty, "DONE", string.Empty, OnCanceled, OnCanceled, OnPurchased);
        Dictionary<string, string> properties = new System.Collections.Generic.Dictionary<string, string>();
        properties.Add("menu", "gear");
        PropAnalyticsManager.LogEventWithParameters("iap_Tap", properties);
    }

    /// <summary>
    /// Forwards the purchased coin count to InventoryActiveElements.
    /// </summary>
    private void OnPurchased(int coins)
    {
        inventoryActiveElements.OnPurchased(coins);
    }

    /// <summary>
    /// Turns panning back on after IAPPopup turned it off.
    /// </summary>
    private void OnCanceled()
    {
        scrollManager.AllowPan = true;
    }

    /// <summary>
    /// Sets all five menu buttons to Normal or Disabled together; each must be assigned, since a
    /// missing one throws NullReferenceException.
    /// </summary>
    public void EnableMenu(bool enable)
    {
        MapButton.State = enable ? Prop_GuiControlState.Normal : Prop_GuiControlState.Disabled;
        GearButton.State = enable ? Prop_GuiControlState.Normal : Prop_GuiControlState.Disabled;
        StatsButton.State = enable ? Prop_GuiControlState.Normal : Prop_GuiControlState.Disabled;
        SkillsButton.State = enable ? Prop_GuiControlState.Normal : Prop_GuiControlState.Disabled;
        MoreButton.State = enable ? Prop_GuiControlState.Normal : Prop_GuiControlState.Disabled;
    }
}
