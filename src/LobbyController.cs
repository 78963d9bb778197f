/*
 * Runs the lobby between stages. Awake wires the shop, achievements, stage selector, stats and
 * main-menu buttons, and Show(stage, ship) fills the upper bar, inventory, start button, credits
 * indicator, ship display and equipment slots from DevTestController's player data. Equipment
 * moves both ways: InitializeSlots puts the saved weapons and perks into the ship's slots, and
 * Hide, UpdateWeapons and UpdatePerks copy the slot contents back. The parameterless Show only
 * reactivates the panel with whatever it last displayed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class LobbyController : Singleton<LobbyController>
{
    [SerializeField] private UpperBarController upperBar;
    [SerializeField] private InventoryController inventory;
    [SerializeField] private StartStageButtonController startButton;
    [SerializeField] private SpaceShipPlaceController spaceShipPlace;
    [SerializeField] private CreditsIndicator creditsIndicator;
    [SerializeField] private AudioSource trackSource;

    [SerializeField] private Button shopButton;
    [SerializeField] private Button achievementsButton;
    [SerializeField] private Button stageSelectorButton;
    [SerializeField] private Button statsButton;
    [SerializeField] private Button mainMenuButton;

    private void Awake()
    {
        // The method groups resolve ShopView.Instance and StatsView.Instance here in Awake, so
        // those singletons must already exist; the stage selector lambda looks its singletons up
        // on each click instead.
        Utilities.AddListener(shopButton, Singleton<ShopView>.Instance.Show);
        SetAchievementsButton();
        Utilities.AddListener(stageSelectorButton, () => Singleton<StageSelectorView>.Instance.Show(Singleton<DevTestController>.Instance.GetAllStages()));
        Utilities.AddListener(statsButton, Singleton<StatsView>.Instance.Show);
        Utilities.AddListener(mainMenuButton, GoToMainMenu);
    }

    private void SetAchievementsButton()
    {
        // In the demo the achievements button gets no listener and is only dimmed to an alpha of
        // 80/255, about 0.31, keeping its RGB.
        if (!Singleton<DevTestController>.Instance.isDemoVersion)
        {
            Utilities.AddListener(achievementsButton, () => Singleton<AchievementsView>.Instance.Show(Singleton<DevTestController>.Instance.playerData.achievements));
        }
        else
        {
            var image = achievementsButton.image;
            image.color = new Color(image.color.r, image.color.g, image.color.b, 80 / 255f);
        }
    }

    private void GoToMainMenu()
    {
        Singleton<ChoicePopup>.Instance.Show("Go to main menu", "Are you sure you want to go to main menu?", LoadMainMenu, "Yes", null, "No");
    }

    private void LoadMainMenu()
    {
        // Hide runs first so the equipped weapons and perks are written back into the player data
        // before the stage changes are discarded and the main menu appears.
        Hide();
        // The stages are shared by every slot, so the next slot starts from its own saved progress.
        StageDataChangesDiscarder.DiscardAllChanges();
        Singleton<MainMenu>.Instance.Show();
    }

    private void Initialize(Stage stage, SpaceShipController ship)
    {
        trackSource.volume = OptionsData.musicVolume;
        upperBar.SetNextStageText(stage);
        inventory.Initialize(Singleton<DevTestController>.Instance.playerData.inventory);
        startButton.Initialize();
        creditsIndicator.Initialize();
        spaceShipPlace.Initialize(ship);
        InitializeSlots();
    }

    public void Show(Stage stage, SpaceShipController ship)
    {
        Show();
        Initialize(stage, ship);
        // A null stage means no next stage is left: the upper bar text was already cleared by
        // Initialize, and the completion popup follows.
        if (stage == null)
        {
            ShowAllStagesCompletedInfo();
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        UpdateWeapons();
        UpdatePerks();
        gameObject.SetActive(false);
    }

    public void ReloadSpaceShipPlace(SpaceShipController ship)
    {
        spaceShipPlace.Initialize(ship);
    }

    public bool IsActive()
    {
        return gameObject.activeSelf;
    }

    private void ShowAllStagesCompletedInfo()
    {
        if (Singleton<DevTestController>.Instance.isDemoVersion)
        {
            Singleton<PromoPopup>.Instance.Show();
        }
        else
        {
            Singleton<InfoPopup>.Instance.Show("GAME COMPLETED", "CONGRATULATIONS!\nYou have already ended all stages. You are the best Galactic Warrior in Earth history!", InfoPopup.InfoType.INFO);
        }
    }

    public void RefreshInventory()
    {
        inventory.Initialize(Singleton<DevTestController>.Instance.playerData.inventory);
    }

    public void UpdateWeapons()
    {
        // An empty slot leaves the stored weapon unchanged rather than clearing it; a filled slot
        // stores what GetCopy returns.
        Item priWeapon = Singleton<SpaceShipSlotsController>.Instance.GetPrimaryWeaponSlot().GetItem();
        if (priWeapon != null)
        {
            Singleton<DevTestController>.Instance.playerData.primaryWeaponItem = priWeapon.GetCopy();
        }
        Item secWeapon = Singleton<SpaceShipSlotsController>.Instance.GetSecondaryWeaponSlot().GetItem();
        if (secWeapon != null)
        {
            Singleton<DevTestController>.Instance.playerData.secondaryWeaponItem = secWeapon.GetCopy();
        }
    }

    private void InitializeSlots()
    {
        // Slots are initialized, then offered unlocking at the player's current level, and only
        // after that given their saved weapons and perks.
        Singleton<SpaceShipSlotsController>.Instance.InitializeSlots();
        Singleton<SpaceShipSlotsController>.Instance.TryToUnlockSlots();
        Singleton<SpaceShipSlotsController>.Instance.GetPrimaryWeaponSlot().InitializeItem(Singleton<DevTestController>.Instance.playerData.primaryWeaponItem);
        Singleton<SpaceShipSlotsController>.Instance.GetSecondaryWeaponSlot().InitializeItem(Singleton<DevTestController>.Instance.playerData.secondaryWeaponItem);
        InitializePerks();
    }

    private void InitializePerks()
    {
        List<ItemSlotController> perkSlots = Singleton<SpaceShipSlotsController>.Instance.GetPerkSlots();
        // Perk i goes into the i-th perk slot in inspector order, so the saved perk list must not
        // be longer than the perk slot list, or perkSlots[i] throws ArgumentOutOfRangeException.
        for (int i = 0; i < Singleton<DevTestController>.Instance.playerData.perkItems.Count; i++)
        {
            perkSlots[i].InitializeItem(Singleton<DevTestController>.Instance.playerData.perkItems[i]);
        }
    }

    public void UpdatePerks()
    {
        // Every perk slot is read, empty slots yield null and are skipped, and each remaining perk
        // is handed to AddPerk in slot order.
        List<Item> perks = Singleton<SpaceShipSlotsController>.Instance.GetPerkSlots().Select(slot => slot.GetItem()).ToList();
        foreach (Item perk in perks.Where(perk => perk != null))
        {
            Singleton<DevTestController>.Instance.playerData.AddPerk(perk);
        }
    }
}
