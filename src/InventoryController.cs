/*
 * Rebuilds a vertical grid of item cells from a list of items and sizes the grid so it can scroll
 * inside its parent. Awake caches the parent rect and the grid's column count and cell size, which
 * Initialize relies on. Initialize destroys the old cells, instantiates one cell per item, resizes
 * and repositions the container, then shows the vertical scrollbar only when the container is
 * taller than its parent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryController : MonoBehaviour
{
    [SerializeField]
    private RectTransform container;
    [SerializeField]
    private Scrollbar scrollbarV;
    
    [SerializeField]
    private ItemPlaceController itemPlaceController;

    private RectTransform containerParent;
    private int columnsCount;
    private Vector2 cellSize;

    private void Awake()
    {
        containerParent = container.transform.parent.GetComponent<RectTransform>();
        columnsCount = container.GetComponent<GridLayoutGroup>().constraintCount;
        cellSize = container.GetComponent<GridLayoutGroup>().cellSize;
    }

    public void Initialize(List<Item> inventoryItems)
    {
        Clear();
        CreateItemControllers(inventoryItems);
        SetContainerValues(inventoryItems.Count);
        ShowScrollbar();
    }

    private void CreateItemControllers(List<Item> inventoryItems)
    {
        foreach (Item item in inventoryItems)
        {
            CreateItemController(item);
        }
    }

    private void CreateItemController(Item item)
    {
        ItemPlaceController itemController = Instantiate(itemPlaceController);
        itemController.transform.SetParent(container);
        itemController.Initialize(item, true);
    }

    private void Clear()
    {
        for (int i = container.childCount - 1; i >= 0; --i)
        {
            Destroy(container.GetChild(i).gameObject);
        }
    }

    private void ShowScrollbar()
    {
        scrollbarV.gameObject.SetActive(containerParent.rect.height < container.rect.height);
    }

    private void SetContainerValues(int itemsCount)
    {
        // Rounds up to whole rows, with at least one: 7 items in 3 columns gives 7/3 = 2 plus 1
        // for the remainder, so 3 rows, and 0 items gives 1 row.
        int rowsCount = (itemsCount < columnsCount ? 1 : itemsCount / columnsCount + (itemsCount % columnsCount == 0 ? 0 : 1));
        float newHeight = rowsCount * cellSize.y;
        // The height is never set below the parent's, so ShowScrollbar hides the bar whenever the
        // rows fit.
        container.sizeDelta = new Vector2(container.sizeDelta.x, newHeight < containerParent.rect.height ? containerParent.rect.height : newHeight);
        // Places the centre half a container height below the parent's top edge value, so the grid
        // starts at the top.
        container.position = new Vector2(container.position.x, Utilities.GetTopEdgePosition(containerParent, false) - container.rect.height / 2.0f);
    }
}
