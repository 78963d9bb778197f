/*
 * Builds the game's UI hierarchy in code: a tagged camera, an inactive "Prefabs" holder for entry
 * templates, and a canvas tagged Content that stays inactive until everything is wired. Build runs
 * the section builders in a fixed order and hands the one context menu to the main menu's
 * dropdowns. It then lets Content.Fill add the game data and activates the canvas. The builders
 * share a small set of helpers: Child makes each positioned RectTransform, and the Add helpers put
 * components on it. Off hides what starts closed, and chained Set calls write each component's
 * fields by name and hand back the component so calls nest.
 */
using System.Collections.Generic;
using ixdetix.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds what the Unity scene file would hold: the camera, the canvas tagged Content with every view,
/// popup and singleton, and the UI prefabs under an inactive holder. Serialized fields are set by name,
/// as the scene loader would; the game data and game prefabs come from Content.Fill.
/// </summary>
public static partial class Scene
{
    /// <summary>
    /// StageView's stage container, the one the screen command describes.
    /// </summary>
    public static RectTransform stage;

    /// <summary>
    /// Builds the canvas inactive, fills it, then wakes it in hierarchy order. Returns the canvas.
    /// </summary>
    public static GameObject Build(bool demo, bool dev)
    {
        // The MainCamera tag is what Unity's Camera.main lookup goes by; the camera sits outside
        // the canvas.
        new GameObject("Main Camera").AddComponent<Camera>().gameObject.tag = "MainCamera";
        // Templates go under this holder, outside the Content canvas, so Program's name lookup,
        // which walks only that canvas, does not reach them; the holder is inactive, so components
        // added to them do not wake there.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        // A null parent makes the canvas a top-level object at the full 1920 by 1080 size.
        var root = Child(null, "Canvas", 0, 0, 1920, 1080);
        // Components added to an inactive object do not run Awake or OnEnable until it is switched
        // on at the end of Build, so every field set here and by Content.Fill is in place first.
        root.gameObject.SetActive(false);
        // Program.FindAll starts every command lookup from the object with this tag.
        root.gameObject.tag = "Content";
        root.gameObject.AddComponent<Canvas>();

        // The data singletons come first, so they wake before DevTestController reads them.
        Add<ItemDatabase>(root, "Item Database");
        Add<AchievementDatabase>(root, "Achievement Database");
        Add<SpaceShipDatabase>(root, "Space Ship Database");
        Add<OpponentDatabase>(root, "Opponent Database");
        Add<StageDatabase>(root, "Stage Database");
        Add<DropSystem>(root, "Drop System");
        Add<EffectSpawner>(root, "Effect Spawner");
        // The demo and dev values come from the --demo and --dev command-line flags read in
        // Program.Main.
        Add<DevTestController>(root, "Dev Test Controller")
            .Set("isDemoVersion", demo)
            .Set("showDevWindow", dev)
            .Set("activeSaveSlot", -1);

        // Built before the main menu because BuildOptions hands this one menu to both dropdowns;
        // its item template goes under the prefabs holder.
        var menu = BuildContextMenu(root, prefabs.transform);
        BuildMainMenu(root, menu);
        BuildLobby(root, prefabs.transform);
        BuildLobbyViews(root, prefabs.transform);
        BuildStageView(root);
        BuildPopups(root);
        // Moving the menu to the end of the canvas's children makes it render over the views built
        // after it, and puts it last in the hierarchy order that Program's NAME N counting uses.
        menu.transform.SetAsLastSibling();

        // Fill runs while the canvas is still inactive, so game data and prefabs are set before
        // any component wakes.
        Content.Fill(root.gameObject, prefabs);
        // Activating the root is the step that wakes every component built above.
        root.gameObject.SetActive(true);
        return root.gameObject;
    }

    static void BuildMainMenu(RectTransform root, ixdetix.UI.ContextMenu menu)
    {
        // Each menu button's object is named by its label, so a command such as click NEW GAME
        // finds it; the five buttons stand 100 apart from y 200 down to -200.
        var mainMenu = Child(root, "Main Menu");
        var buttons = Child(mainMenu, "Menu Buttons");
        mainMenu.gameObject.AddComponent<MainMenu>()
            .Set("newGameButton", AddButton(buttons, "NEW GAME", 0, 200))
            .Set("loadGameButton", AddButton(buttons, "LOAD GAME", 0, 100))
            .Set("optionsButton", AddButton(buttons, "OPTIONS", 0, 0))
            .Set("creditsButton", AddButton(buttons, "CREDITS", 0, -100))
            .Set("exitButton", AddButton(buttons, "EXIT", 0, -200))
            .Set("buttonsContainer", buttons)
            .Set("gameView", BuildGameView(mainMenu))
            .Set("options", BuildOptions(mainMenu, menu))
            .Set("creditsView", BuildCredits(mainMenu))
            .Set("audioSource", Track(mainMenu, "Menu Track"))
            .Set("versionInfoText", AddText(mainMenu, "Version", "", 850, -500));
    }

    /// <summary>
    /// Three save slots side by side at x -400, 0 and 400, each 300 square; slotOrderNo gives each
    /// its index, 0 to 2.
    /// </summary>
    static GameView BuildGameView(RectTransform parent)
    {
        var view = Off(Child(parent, "Game View"));
        var slots = new List<SavedGameSlot>();
        for (int i = 0; i < 3; i++)
        {
            // All three objects are named SLOT, so commands pick one by hierarchy order: click
            // SLOT 2 is the middle slot at x 0.
            var slot = Child(view, "SLOT", -400 + 400 * i, 0, 300, 300);
            // The slot object carries the Image and, added in the chain below, the Button itself,
            // with no Text on it, so it matches by object name only.
            slot.gameObject.AddComponent<Image>();
            slots.Add(slot.gameObject.AddComponent<SavedGameSlot>()
                .Set("slotButton", slot.gameObject.AddComponent<Button>())
                .Set("lastGameDateText", Off(AddText(slot, "Last Game Date", "", 0, 80)))
                .Set("currentLevelText", Off(AddText(slot, "Current Level", "", 0, 0)))
                .Set("stagesCompletedText", Off(AddText(slot, "Stages Completed", "", 0, -80)))
                .Set("titleAsEmptyText", Off(AddText(slot, "Empty Slot", "EMPTY SLOT", 0, 0)))
                .Set("slotOrderNo", i));
        }
        return view.gameObject.AddComponent<GameView>()
            .Set("titleText", AddText(view, "Game View Title", "", 0, 400))
            .Set("slots", slots)
            .Set("closeButton", AddButton(view, "CLOSE", 0, -400));
    }

    /// <summary>
    /// Both volume sliders run up to 1, and the two dropdowns share the single context menu passed
    /// in from Build.
    /// </summary>
    static OptionsMenu BuildOptions(RectTransform parent, ixdetix.UI.ContextMenu menu)
    {
        var view = Off(Child(parent, "Options"));
        return view.gameObject.AddComponent<OptionsMenu>()
            .Set("musicVolumeSlider", AddSlider(view, "MUSIC VOLUME", 300, 1))
            .Set("effectsVolumeSlider", AddSlider(view, "EFFECTS VOLUME", 200, 1))
            .Set("qualityDropdown", AddDropdown(view, "QUALITY", 100, menu))
            .Set("resolutionDropdown", AddDropdown(view, "RESOLUTION", 0, menu))
            .Set("showKeyboardControlsButton", AddButton(view, "KEYBOARD CONTROLS", -200, -100))
            .Set("keyboardControlsView", ControlsView(view, "Keyboard Controls",
                "ARROWS: MOVE", "SPACE: PRIMARY WEAPON", "SHIFT: SECONDARY WEAPON", "S: SHIELD", "P: PAUSE"))
            .Set("showControllerControlsButton", AddButton(view, "CONTROLLER CONTROLS", 200, -100))
            .Set("controllerControlsView", ControlsView(view, "Controller Controls",
                "BUTTONS 4-7: MOVE", "BUTTON 2: PRIMARY WEAPON", "BUTTON 1: SECONDARY WEAPON", "BUTTON 3: SHIELD", "BUTTON 0: PAUSE"))
            .Set("closeButton", AddButton(view, "CLOSE", 0, -400));
    }

    /// <summary>
    /// A panel of lines with a BACK button that closes it (a listener the scene itself holds).
    /// </summary>
    static RectTransform ControlsView(RectTransform parent, string name, params string[] lines)
    {
        // The panel starts hidden; lines go down 60 apart from y 200, so five lines sit at 200,
        // 140, 80, 20 and -40, above BACK at -250.
        var view = Off(Child(parent, name, 0, 0, 800, 600));
        for (int i = 0; i < lines.Length; i++)
        {
            AddText(view, "Control", lines[i], 0, 200 - 60 * i);
        }
        // The lambda captures this panel, so each BACK button hides only its own view.
        AddButton(view, "BACK", 0, -250).onClick.AddListener(() => view.gameObject.SetActive(false));
        return view;
    }

    static Slider AddSlider(RectTransform parent, string name, float y, float max)
    {
        // The slider object is named by its label, which Program's slide command matches: slide
        // MUSIC VOLUME 0.5 splits at the last space into the name MUSIC VOLUME and the value 0.5.
        var slider = Child(parent, name, 0, y).gameObject.AddComponent<Slider>();
        // With the Slider's default minimum of 0, the range is 0 to max.
        slider.maxValue = max;
        return slider;
    }

    static Dropdown AddDropdown(RectTransform parent, string label, float y, ixdetix.UI.ContextMenu menu)
    {
        // The outer object takes the title-cased label plus " Dropdown"; the button inside keeps
        // the raw label as its name, so click QUALITY reaches the button and not the outer object.
        var dropdown = Child(parent, label.ToTitleCase() + " Dropdown", 0, y);
        return dropdown.gameObject.AddComponent<Dropdown>()
            .Set("menu", menu)
            .Set("valueText", AddText(dropdown, label.ToTitleCase() + " Value", "", 150, 0))
            .Set("valueTextButton", AddButton(dropdown, label, -150, 0));
    }

    static ixdetix.UI.ContextMenu BuildContextMenu(RectTransform root, Transform prefabs)
    {
        // The item template is 200 by 30, the same as the itemWidth, itemHeight and MenuColumn
        // cell size set for the menu below.
        var item = Child(prefabs, "MENU ITEM", 0, 0, 200, 30);
        item.gameObject.AddComponent<Image>();
        var button = item.gameObject.AddComponent<Button>();
        var text = item.gameObject.AddComponent<Text>();
        // Each item's sub menu sits one item width to its right, with its own scrollbar and a
        // hidden column of sub items.
        var subPanel = Child(item, "Sub Menu", 200, 0, 200, 150);
        var subItems = Off(Child(subPanel, "Sub Items", 0, 0, 200, 150));
        MenuColumn(subItems);
        var itemController = item.gameObject.AddComponent<ContextMenuItemController>()
            .Set("text", text)
            .Set("button", button)
            .Set("subItemsContainer", subItems)
            .Set("scrollbarV", AddScrollbar(subPanel));

        // The menu and its viewport are 150 high, the same as maxMenuHeight, which holds five
        // 30-high items.
        var menu = Child(root, "Context Menu", 0, 0, 200, 150);
        var items = Child(Child(menu, "Menu Viewport", 0, 0, 200, 150), "Menu Items", 0, 0, 200, 150);
        MenuColumn(items);
        return menu.gameObject.AddComponent<ixdetix.UI.ContextMenu>()
            .Set("itemsContainer", items)
            .Set("scrollbarV", AddScrollbar(menu))
            .Set("itemHeight", 30f)
            .Set("itemWidth", 200f)
            .Set("maxMenuHeight", 150f)
            .Set("itemController", itemController);
    }

    static CreditsView BuildCredits(RectTransform parent)
    {
        var view = Off(Child(parent, "Credits"));
        // The hidden title holds the blinking MADE BY text and a TEAM SITE button.
        var title = Off(Child(view, "Team Title", 0, 400, 800, 100));
        // Both team panels share the name Team Credit, so a command tells them apart by number.
        var teamCredits = new List<RectTransform>
        {
            CreditPanel(view, "Team Credit", "PROGRAMMING", "THE CODE TEAM"),
            CreditPanel(view, "Team Credit", "GRAPHICS AND MUSIC", "THE ART TEAM")
        };
        // Asset panels are grouped by the site they credit: the first group holds two panels at y
        // 100 and -100, the second one panel at y 0.
        var assetCredits = new List<AssetCredit>
        {
            new AssetCredit
            {
                creditObjects = new List<RectTransform> { AssetPanel(view, "SPACE SHIPS PACK", 100), AssetPanel(view, "EXPLOSIONS PACK", -100) },
                site = "https://example.com/assets/graphics"
            },
            new AssetCredit
            {
                creditObjects = new List<RectTransform> { AssetPanel(view, "SPACE MUSIC PACK", 0) },
                site = "https://example.com/assets/music"
            }
        };
        // The title is built with new, as a plain object holding the animated text and its button,
        // not added as a component.
        return view.gameObject.AddComponent<CreditsView>()
            .Set("teamCreditsTitle", new TeamCreditsTitle
            {
                text = Animated(AddText(title, "Team Title Text", "MADE BY", 0, 0), TextAnimationType.BLINKING),
                site = "https://example.com/team",
                button = AddButton(title, "TEAM SITE", 300, 0)
            })
            .Set("teamCredits", teamCredits)
            .Set("assetCredits", assetCredits)
            .Set("closeButton", AddButton(view, "CLOSE", 0, -400));
    }

    static RectTransform CreditPanel(RectTransform parent, string name, string role, string who)
    {
        // Each panel starts hidden, with its role 50 above centre and the name 50 below, each
        // under its own animation type.
        var panel = Off(Child(parent, name, 0, 0, 800, 300));
        Animated(AddText(panel, "Role", role, 0, 50), TextAnimationType.POPPED_UP);
        Animated(AddText(panel, "Name", who, 0, -50), TextAnimationType.CODE_HACKING);
        return panel;
    }

    static RectTransform AssetPanel(RectTransform parent, string asset, float y)
    {
        var panel = Off(Child(parent, "Asset Credit", 0, y, 800, 150));
        Animated(AddText(panel, "Asset", asset, 0, 0), TextAnimationType.POPPED_UP);
        // Every asset panel gets a button named SITE, so a command picks among the visible ones by
        // number.
        AddButton(panel, "SITE", 300, 0);
        return panel;
    }

    //--------------------------- helpers ---------------------------

    /// <summary>
    /// A GameObject with a RectTransform under parent, at a local position with a size.
    /// </summary>
    static RectTransform Child(Transform parent, string name, float x = 0, float y = 0, float w = 1920, float h = 1080)
    {
        // SetParent with false keeps the local values, so the position set next is relative to the
        // parent; a null parent leaves the object at the top level.
        var rect = new GameObject(name).AddComponent<RectTransform>();
        rect.SetParent(parent, false);
        rect.localPosition = new Vector2(x, y);
        // A new RectTransform has both anchors at the centre, so sizeDelta here is the full width
        // and height.
        rect.sizeDelta = new Vector2(w, h);
        return rect;
    }

    static T Add<T>(RectTransform parent, string name) where T : Component
    {
        // The child gets the default full 1920 by 1080 size.
        return Child(parent, name).gameObject.AddComponent<T>();
    }

    static T Off<T>(T component) where T : Component
    {
        // Returns the same component, so a hidden object can be made inline inside a Set chain.
        component.gameObject.SetActive(false);
        return component;
    }

    static Text AddText(Transform parent, string name, string text, float x, float y, float w = 300)
    {
        // Labels are 40 high and, unless a width is given, 300 wide.
        var label = Child(parent, name, x, y, w, 40).gameObject.AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Text Moving(Text text)
    {
        text.gameObject.AddComponent<MovingText>();
        return text;
    }

    static AnimatedText Animated(Text text, TextAnimationType type)
    {
        // Returns the AnimatedText, not the Text, so the caller's field receives the animation
        // component.
        return text.gameObject.AddComponent<AnimatedText>().Set("animationType", type);
    }

    static Image AddImage(Transform parent, string name, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        return Child(parent, name, x, y, w, h).gameObject.AddComponent<Image>();
    }

    /// <summary>
    /// A button named by its label, with its Image beside it.
    /// </summary>
    static Button AddButton(Transform parent, string label, float x, float y)
    {
        // Naming the object by its label is what lets Program find the button; Program also
        // matches a Button by a Text on the same object, but none is added here.
        var button = Child(parent, label, x, y, 200, 50).gameObject;
        button.AddComponent<Image>();
        return button.AddComponent<Button>();
    }

    /// <summary>
    /// A context menu's items, one under another at the menu's item size.
    /// </summary>
    static void MenuColumn(RectTransform items)
    {
        var column = items.gameObject.AddComponent<GridLayoutGroup>();
        // The cell size equals the 200 by 30 item size BuildContextMenu gives the menu.
        column.cellSize = new Vector2(200, 30);
        column.constraintCount = 1;
    }

    static Scrollbar AddScrollbar(Transform parent)
    {
        return Child(parent, "Scrollbar", 0, 0, 20, 100).gameObject.AddComponent<Scrollbar>();
    }

    static AudioSource Track(Transform parent, string clip)
    {
        // The AudioSource goes on the parent object itself, not on a child.
        var source = parent.gameObject.AddComponent<AudioSource>();
        // 44100 samples at 44100 Hz in two channels make a one-second stereo clip, created empty
        // and not streamed.
        source.clip = AudioClip.Create(clip, 44100, 2, 44100, false);
        return source;
    }

    static Texture2D Blank(string name)
    {
        return new Texture2D(64, 64) { name = name };
    }

    /// <summary>
    /// A scrolling grid: a viewport with a ScrollRectMouseBlocker and the grid container inside it,
    /// sized to the viewport.
    /// </summary>
    static RectTransform Grid(RectTransform parent, float x, float y, float w, float h, int columns, Vector2 cell, out Scrollbar scrollbar)
    {
        // The viewport takes the given place and size; the item container fills it, and its grid
        // gets the given column count and cell size.
        var viewport = Child(parent, "Viewport", x, y, w, h);
        var container = Child(viewport, "Items", 0, 0, w, h);
        var grid = container.gameObject.AddComponent<GridLayoutGroup>();
        grid.constraintCount = columns;
        grid.cellSize = cell;
        // The scrollbar goes under the parent, beside the viewport, and is linked to the
        // viewport's mouse blocker as its vertical bar.
        scrollbar = AddScrollbar(parent);
        viewport.gameObject.AddComponent<ScrollRectMouseBlocker>().verticalScrollbar = scrollbar;
        // Callers that need the viewport reach it through the container's parent, as the shop does
        // for its background.
        return container;
    }
}
