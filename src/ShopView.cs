/*
 * Shows the shop as a vertical grid of item places, with one tab for primary and secondary weapons
 * and one for perks. Each tab switch destroys the current grid, rebuilds it from ItemDatabase,
 * then resizes the container and toggles the vertical scrollbar. Which tab is active is kept in no
 * field; Refresh infers it from the weapons tab button's colour.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShopView : Singleton<ShopView>
{
    [SerializeField] private RectTransform container;
    [SerializeField] private Image containerBackground;
    [SerializeField] private Button weaponsTabButton;
    [SerializeField] private Button perksTabButton;
    [SerializeField] private Button closeButton;
    [SerializeField] private Scrollbar scrollbarV;
    [SerializeField] private ItemPlaceController itemPlaceController;
    [SerializeField] private Color highlightColor;

    private RectTransform containerParent;
    private int columnsCount;
    private Vector2 cellSize;
    private Color defaultColor;

    private void Awake()
    {
        containerParent = container.transform.parent.GetComponent<RectTransform>();
        // Column count and cell size come from the GridLayoutGroup and are cached once for the
        // height calculation.
        columnsCount = container.GetComponent<GridLayoutGroup>().constraintCount;
        cellSize = container.GetComponent<GridLayoutGroup>().cellSize;
        // The background's starting colour is later used for whichever tab button is not selected.
        defaultColor = containerBackground.color;
        InitializeButtons();
    }

    private void InitializeButtons()
    {
        Utilities.AddListener(weaponsTabButton, ShowWeapons);
        Utilities.AddListener(perksTabButton, ShowPerks);
        Utilities.AddListener(closeButton, Hide);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        ShowWeapons();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void ShowWeapons()
    {
        Initialize(Singleton<ItemDatabase>.Instance.GetItemsByType(ItemType.PRIMARY_WEAPON, ItemType.SECONDARY_WEAPON));
        HighlightWeaponsTab();
    }

    private void ShowPerks()
    {
        Initialize(Singleton<ItemDatabase>.Instance.GetItemsByType(ItemType.PERK));
        HighlightPerksTab();
    }

    private void Initialize(List<Item> items)
    {
        Clear();
        CreateItemControllers(items);
        SetContainerValues(items.Count);
        ShowScrollbar();
    }

    private void Clear()
    {
        for (int i = container.childCount - 1; i >= 0; i--)
        {
            Destroy(container.GetChild(i).gameObject);
        }
    }

    private void CreateItemControllers(List<Item> items)
    {
        foreach (Item item in items)
        {
            CreateItemController(item);
        }
    }

    private void CreateItemController(Item item)
    {
        ItemPlaceController itemPlace = Instantiate(itemPlaceController);
        itemPlace.transform.SetParent(container);
        itemPlace.Initialize(item, false);
    }

    private void SetContainerValues(int itemsCount)
    {
        // Rows are the ceiling of items over columns, with at least one: 7 items in 3 columns give
        // 2 + 1 = 3 rows, while 0 or 2 items give 1. Only the cell height is multiplied in, so
        // grid spacing and padding are not counted.
        float newHeight = (itemsCount < columnsCount ? 1 : itemsCount/columnsCount + (itemsCount%columnsCount == 0 ? 0 : 1)) * cellSize.y;
        container.sizeDelta = new Vector2(container.sizeDelta.x, newHeight < containerParent.rect.height ? containerParent.rect.height : newHeight);
        // After the height is raised to at least the parent's height, the container is placed so
        // its top sits at the parent's top edge as given by GetTopEdgePosition.
        container.position = new Vector2(container.position.x, Utilities.GetTopEdgePosition(containerParent, false) - container.rect.height / 2);
    }

    private void ShowScrollbar()
    {
        // The scrollbar appears only when the rows are taller than the visible area.
        scrollbarV.gameObject.SetActive(containerParent.rect.height < container.rect.height);
    }

    private void HighlightWeaponsTab()
    {
        weaponsTabButton.GetComponent<Image>().color = highlightColor;
        perksTabButton.GetComponent<Image>().color = defaultColor;
        // Both tabs paint the background with the highlight colour; only the two buttons swap
        // colours.
        containerBackground.color = highlightColor;
    }

    private void HighlightPerksTab()
    {
        perksTabButton.GetComponent<Image>().color = highlightColor;
        weaponsTabButton.GetComponent<Image>().color = defaultColor;
        containerBackground.color = highlightColor;
    }

    public void Refresh()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        // While hidden, Refresh does nothing; otherwise it rebuilds the weapons tab when that
        // button carries the highlight colour, and the perks tab in every other case.
        if (weaponsTabButton.GetComponent<Image>().color == highlightColor)
        {
            ShowWeapons();
        }
        else
        {
            ShowPerks();
        }
    }
}
