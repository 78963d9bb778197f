/*
 * Lists every ship from SpaceShipDatabase as a horizontal row of element prefabs inside a
 * scrollable container. Show always clears and rebuilds the row, and the container width and
 * horizontal scrollbar are recomputed after each element is added.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class SelectSpaceShipPanel : Singleton<SelectSpaceShipPanel>
{
    [SerializeField] private RectTransform container;
    [SerializeField] private Button cancelButton;
    [SerializeField] private Scrollbar scrollbarH;
    [SerializeField] private SelectSpaceShipPanelElement element;
    private List<RectTransform> elements;

    private float maxViewWidth;

    private void Awake()
    {
        // The visible width is measured once, here in Awake.
        maxViewWidth = container.transform.parent.GetComponent<RectTransform>().rect.width;
        Utilities.AddListener(cancelButton, Hide);
    }

    public void Show()
    {
        Clear();
        gameObject.SetActive(true);
        List<SpaceShipController> ships = Singleton<SpaceShipDatabase>.Instance.GetAllSpaceShips();
        LoadShips(ships);
    }

    public void Clear()
    {
        elements = new List<RectTransform>();
        // The container goes back to its parent's sizeDelta before rebuilding, so a short row fits
        // the view without scrolling.
        container.sizeDelta = container.transform.parent.GetComponent<RectTransform>().sizeDelta;
        for (int i = container.childCount - 1; i >= 0; i--)
        {
            Destroy(container.GetChild(i).gameObject);
        }
    }

    private void LoadShips(List<SpaceShipController> ships)
    {
        // Puts the scroll position back at the start of the row.
        container.localPosition = Vector2.zero;
        foreach (SpaceShipController ship in ships)
        {
            LoadShip(ship);
        }
    }

    private void LoadShip(SpaceShipController ship)
    {
        SelectSpaceShipPanelElement elem = Instantiate(element);
        elem.Initialize(ship);
        elem.transform.SetParent(container, false);
        elements.Add(elem.GetComponent<RectTransform>());

        ExtendContainerIfNecessary();
    }

    private void ExtendContainerIfNecessary()
    {
        // Example: three 200-wide elements sum to 600; with a 500-wide view the scrollbar appears
        // and the container grows to 600, while two would give 400, hiding the scrollbar and
        // keeping the reset width.
        float newWidth = elements.Sum(elem => elem.rect.width);
        ChangeScrollbarVisibility(newWidth > maxViewWidth);
        if (newWidth > maxViewWidth)
        {
            container.sizeDelta = new Vector2(newWidth, container.sizeDelta.y);
        }
    }

    private void ChangeScrollbarVisibility(bool show)
    {
        scrollbarH.gameObject.SetActive(show);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
