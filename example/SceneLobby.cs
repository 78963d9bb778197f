/*
 * Builds the lobby screen and the shop, stage selector, stats, achievements and ship selection
 * views, each hidden at first, and wires their controllers. Small helpers make the reusable
 * pieces: ship slots, the lock, item icons, item cells, stage, stat and achievement entries and
 * the ship card. The templates among them go under the inactive prefabs holder passed in from
 * Build. BuildLobby and BuildLobbyViews then hand these templates and the scrolling grids from
 * Grid to the controllers through the same chained Set calls as the rest of the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lobby and the views opened from it, with their prefabs.
/// </summary>
public static partial class Scene
{
    static void BuildLobby(RectTransform root, Transform prefabs)
    {
        // The whole lobby starts hidden; its children are built active inside it, so they show
        // once the lobby does.
        var lobby = Off(Child(root, "Lobby"));

        // The upper bar spans the full 1920 width at the top, with the level bar at x -700 and the
        // credits indicator at x 700 on the same row.
        var upperBar = Child(lobby, "Upper Bar", 0, 480, 1920, 100);
        var creditsIndicator = Child(lobby, "Credits Indicator", 700, 480, 300, 50);
        var levelBar = Child(lobby, "Level Bar", -700, 480, 300, 50);
        // The progress image, level number and LEVEL UP! text all sit inside the level bar, the
        // LEVEL UP! text 50 below the bar.
        levelBar.gameObject.AddComponent<LevelBar>()
            .Set("progressBar", AddImage(levelBar, "Level Progress", 0, 0, 300, 20))
            .Set("levelNoText", AddText(levelBar, "Level", "", -200, 0))
            .Set("levelUpText", AddText(levelBar, "Level Up", "LEVEL UP!", 0, -50))
            .Set("levelUpTimeout", 2f);

        var inventory = Child(lobby, "Inventory", -500, 100, 400, 400);
        // Four 100-wide columns fill the 400-wide inventory exactly; the grid's scrollbar comes
        // back through the out parameter.
        var inventoryItems = Grid(inventory, 0, 0, 400, 400, 4, new Vector2(100, 100), out Scrollbar inventoryScrollbar);

        var shipPlace = Child(lobby, "Ship Place", 300, 150, 400, 400);
        var slots = Child(lobby, "Ship Slots", 300, -200, 800, 120);
        // One LOCK template under the prefabs holder is handed to all five slots.
        var lockPrefab = Child(prefabs, "LOCK", 0, 0, 100, 100);
        lockPrefab.gameObject.AddComponent<Image>();
        AddText(lockPrefab, "Lock Label", "LOCKED", 0, 0, 100);
        // Slots stand 150 apart from x -300 to 300; the three perk slots share one name, so click
        // PERK SLOT 3 picks the one at x 300, the third in hierarchy order.
        var itemSlots = new List<ItemSlotController>
        {
            Slot(slots, "PRIMARY WEAPON SLOT", -300, ItemType.PRIMARY_WEAPON, 1, false, lockPrefab),
            Slot(slots, "SECONDARY WEAPON SLOT", -150, ItemType.SECONDARY_WEAPON, 1, false, lockPrefab),
            Slot(slots, "PERK SLOT", 0, ItemType.PERK, 1, false, lockPrefab),
            Slot(slots, "PERK SLOT", 150, ItemType.PERK, 1, true, lockPrefab),
            Slot(slots, "PERK SLOT", 300, ItemType.PERK, 3, false, lockPrefab)
        };
        // The slots controller gets all five slots and a single ITEM ICON template from the
        // prefabs holder.
        slots.gameObject.AddComponent<SpaceShipSlotsController>()
            .Set("itemSlots", itemSlots)
            .Set("itemIconController", ItemIcon(prefabs));

        // Program matches START by this object's name; the Start Label child is a separate object,
        // so its Text does not count as the button's own label.
        var start = AddButton(lobby, "START", 300, -400);
        AddText(start.transform, "Start Label", "START", 0, 0, 200);

        // Each sub-controller is added to the object laid out above and set inline; Track puts the
        // lobby's AudioSource on the lobby object itself.
        lobby.gameObject.AddComponent<LobbyController>()
            .Set("upperBar", upperBar.gameObject.AddComponent<UpperBarController>()
                .Set("nextStageText", AddText(upperBar, "Next Stage", "", 0, 0, 600)))
            .Set("inventory", inventory.gameObject.AddComponent<InventoryController>()
                .Set("container", inventoryItems)
                .Set("scrollbarV", inventoryScrollbar)
                .Set("itemPlaceController", ItemPlace(prefabs, "INVENTORY ITEM")))
            .Set("startButton", start.gameObject.AddComponent<StartStageButtonController>()
                .Set("startButton", start))
            .Set("spaceShipPlace", shipPlace.gameObject.AddComponent<SpaceShipPlaceController>()
                .Set("shipNameText", AddText(shipPlace, "Ship Name", "", 0, 150))
                .Set("shipPlace", AddImage(shipPlace, "Ship Image", 0, 0, 200, 200))
                .Set("selectShipButton", AddButton(shipPlace, "SHIPS", 0, -150)))
            .Set("creditsIndicator", creditsIndicator.gameObject.AddComponent<CreditsIndicator>()
                .Set("creditsValueText", AddText(creditsIndicator, "Credits Value", "", 0, 0)))
            .Set("trackSource", Track(lobby, "Lobby Track"))
            .Set("shopButton", AddButton(lobby, "SHOP", -800, -300))
            .Set("achievementsButton", AddButton(lobby, "ACHIEVEMENTS", -800, -360))
            .Set("stageSelectorButton", AddButton(lobby, "STAGES", -800, -420))
            .Set("statsButton", AddButton(lobby, "STATS", -800, -480))
            .Set("mainMenuButton", AddButton(lobby, "MAIN MENU", 800, -480));
    }

    /// <summary>
    /// A ship slot whose item icon goes into its "Slot Place" child at the same position.
    /// </summary>
    static ItemSlotController Slot(RectTransform parent, string name, float x, ItemType type, int level, bool lockedInDemo, RectTransform lockPrefab)
    {
        // Slots are 100 square, centred vertically in the 120-high row they are placed in.
        var slot = Child(parent, name, x, 0, 100, 100);
        slot.gameObject.AddComponent<Image>();
        // Each slot gets its own Slot Place child but shares the one lock template passed in.
        return slot.gameObject.AddComponent<ItemSlotController>()
            .Set("slotTrans", Child(slot, "Slot Place", 0, 0, 100, 100))
            .Set("lockedInDemoVersion", lockedInDemo)
            .Set("levelToUnlock", level)
            .Set("type", type)
            .Set("lockedObjectPrefab", (Transform)lockPrefab);
    }

    static ItemIconController ItemIcon(Transform prefabs)
    {
        // The icon is a button with its image on the same object; the amount text sits at its
        // lower right, 30 across and 30 down.
        var icon = Child(prefabs, "ITEM ICON", 0, 0, 100, 100);
        var image = icon.gameObject.AddComponent<Image>();
        icon.gameObject.AddComponent<Button>();
        return icon.gameObject.AddComponent<ItemIconController>()
            .Set("itemIcon", image)
            .Set("itemAmountText", AddText(icon, "Item Amount", "", 30, -30, 40));
    }

    /// <summary>
    /// A shop or inventory cell, a button whose icon sits in "Icon Place".
    /// </summary>
    static ItemPlaceController ItemPlace(Transform prefabs, string name)
    {
        // Called once for INVENTORY ITEM and once for SHOP ITEM, giving two separate templates
        // with the same layout.
        var cell = Child(prefabs, name, 0, 0, 100, 100);
        cell.gameObject.AddComponent<Image>();
        cell.gameObject.AddComponent<Button>();
        var iconPlace = Child(cell, "Icon Place", 0, 0, 80, 80);
        // The locked icon and the SOLD OUT text start hidden, leaving the icon, price and amount
        // showing.
        var locked = Off(AddImage(cell, "Locked Icon", 0, 0, 100, 100));
        AddText(locked.transform, "Locked Label", "LOCKED IN DEMO", 0, 0, 100);
        return cell.gameObject.AddComponent<ItemPlaceController>()
            .Set("icon", AddImage(iconPlace, "Icon", 0, 0, 80, 80))
            .Set("iconPlace", (Transform)iconPlace)
            .Set("priceText", AddText(cell, "Price", "", 0, -40, 100))
            .Set("itemAmountText", AddText(cell, "Item Amount", "", 30, 30, 40))
            .Set("itemSoldInfo", Off(AddText(cell, "Sold Out", "SOLD OUT", 0, 0, 100)))
            .Set("itemLockedIcon", locked);
    }

    static void BuildLobbyViews(RectTransform root, Transform prefabs)
    {
        // Six 100-wide columns take 600 of the 800-wide grid area inside the 1000 by 800 shop
        // panel.
        var shop = Off(Child(root, "Shop", 0, 0, 1000, 800));
        var shopItems = Grid(shop, 0, 0, 800, 500, 6, new Vector2(100, 100), out Scrollbar shopScrollbar);
        // shopItems.parent is the viewport that Grid made, so the dark background is drawn behind
        // the item cells inside it.
        var background = shopItems.parent.gameObject.AddComponent<Image>();
        background.color = new Color(0.2f, 0.2f, 0.2f, 1);
        // The WEAPONS and PERKS tabs sit above the grid at x -200 and 200, and CLOSE sits below
        // it.
        shop.gameObject.AddComponent<ShopView>()
            .Set("container", shopItems)
            .Set("containerBackground", background)
            .Set("weaponsTabButton", AddButton(shop, "WEAPONS", -200, 320))
            .Set("perksTabButton", AddButton(shop, "PERKS", 200, 320))
            .Set("closeButton", AddButton(shop, "CLOSE", 0, -350))
            .Set("scrollbarV", shopScrollbar)
            .Set("itemPlaceController", ItemPlace(prefabs, "SHOP ITEM"))
            .Set("highlightColor", new Color(1, 0.8f, 0, 1));

        var selector = Off(Child(root, "Stage Selector", 0, 0, 1000, 800));
        // The STAGE entry template is 300 by 100, the grid's cell size, and three such columns
        // fill the 900-wide grid.
        var stageEntry = Child(prefabs, "STAGE", 0, 0, 300, 100);
        // The stage name gets a MovingText, and lockedStageColor is a mid grey.
        selector.gameObject.AddComponent<StageSelectorView>()
            .Set("container", Grid(selector, 0, 0, 900, 600, 3, new Vector2(300, 100), out Scrollbar stagesScrollbar))
            .Set("scrollbarV", stagesScrollbar)
            .Set("closeButton", AddButton(selector, "CLOSE", 0, -350))
            .Set("infoController", stageEntry.gameObject.AddComponent<StageInfoController>()
                .Set("nameText", Moving(AddText(stageEntry, "Stage Name", "", 0, 20, 280)))
                .Set("completedInfoText", AddText(stageEntry, "Completed", "", 0, -20, 280))
                .Set("lockedStageColor", new Color(0.5f, 0.5f, 0.5f, 1)));

        var stats = Off(Child(root, "Stats", 0, 0, 1000, 800));
        // Two 450-wide STAT cells fill the 900-wide grid; each has its name at x -100 and its
        // value at x 150.
        var statEntry = Child(prefabs, "STAT", 0, 0, 450, 50);
        stats.gameObject.AddComponent<StatsView>()
            .Set("container", Grid(stats, 0, 0, 900, 600, 2, new Vector2(450, 50), out Scrollbar statsScrollbar))
            .Set("scrollbarV", statsScrollbar)
            .Set("closeButton", AddButton(stats, "CLOSE", 0, -350))
            .Set("statsInfoController", statEntry.gameObject.AddComponent<StatsInfoController>()
                .Set("nameText", Moving(AddText(statEntry, "Stat Name", "", -100, 0, 250)))
                .Set("valueText", AddText(statEntry, "Stat Value", "", 150, 0, 150)));

        var achievements = Off(Child(root, "Achievements", 0, 0, 1000, 800));
        var achievementEntry = Child(prefabs, "ACHIEVEMENT", 0, 0, 300, 50);
        // With Text and Button on the same object, an entry built like this is one Program can
        // match by its shown text as well as by its name.
        achievementEntry.gameObject.AddComponent<Text>();
        achievements.gameObject.AddComponent<AchievementsView>()
            .Set("container", Grid(achievements, 0, 0, 900, 600, 3, new Vector2(300, 50), out Scrollbar achievementsScrollbar))
            .Set("scrollbarV", achievementsScrollbar)
            .Set("closeButton", AddButton(achievements, "CLOSE", 0, -350))
            .Set("achievementButton", achievementEntry.gameObject.AddComponent<Button>());

        var ships = Off(Child(root, "Ship Selection", 0, 0, 1000, 800));
        var shipsView = Child(ships, "Viewport", 0, 0, 900, 500);
        var shipsScrollbar = AddScrollbar(ships);
        // Unlike the other views, ship selection scrolls sideways, so its bar is set as the
        // blocker's horizontal scrollbar.
        shipsView.gameObject.AddComponent<ScrollRectMouseBlocker>().horizontalScrollbar = shipsScrollbar;
        // The cards stand in a row, three to the view's width.
        var shipCards = Child(shipsView, "Items", 0, 0, 900, 500);
        var shipsRow = shipCards.gameObject.AddComponent<GridLayoutGroup>();
        // Cells match the 300 by 450 ship card built by ShipElement.
        shipsRow.cellSize = new Vector2(300, 450);
        shipsRow.constraintCount = 3;
        ships.gameObject.AddComponent<SelectSpaceShipPanel>()
            .Set("container", shipCards)
            .Set("cancelButton", AddButton(ships, "CANCEL", 0, -350))
            .Set("scrollbarH", shipsScrollbar)
            .Set("element", ShipElement(prefabs));
    }

    /// <summary>
    /// A ship card. The lock, drawn last, covers the whole card, SELECT included, and holds BUY: a ship not
    /// owned can only be bought, an owned one only selected.
    /// </summary>
    static SelectSpaceShipPanelElement ShipElement(Transform prefabs)
    {
        // The card is built under the prefabs holder at the same 300 by 450 size as the row's
        // cells.
        var element = Child(prefabs, "SHIP", 0, 0, 300, 450);
        var card = element.gameObject.AddComponent<SelectSpaceShipPanelElement>()
            .Set("shipNameText", AddText(element, "Ship Name", "", 0, 180, 280))
            .Set("shipPhoto", AddImage(element, "Ship Photo", 0, 0, 200, 200))
            .Set("selectSpaceShipButton", AddButton(element, "SELECT", 0, -140));
        var lockIcon = AddImage(element, "Ship Lock", 0, 0, 300, 450);
        // The NOT OWNED label is the lock's child, centred on the card.
        AddText(lockIcon.transform, "Ship Lock Label", "NOT OWNED", 0, 0, 200);
        // BUY is a child of the lock, so it shows and hides with it; Program's lookup skips
        // inactive objects, so click BUY 2 counts only BUY buttons whose locks are showing.
        return card
            .Set("lockIcon", lockIcon)
            .Set("buyShipButton", AddButton(lockIcon.transform, "BUY", 0, -200));
    }
}
