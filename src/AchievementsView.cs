using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Achievements grid, rebuilt from the given list on every Show. Each entry is a button with its
/// title that opens the achievement's info popup.
/// </summary>
public class AchievementsView : Singleton<AchievementsView>
{
    [SerializeField] private RectTransform container;
    [SerializeField] private Scrollbar scrollbarV;
    [SerializeField] private Button closeButton;
    /// <summary>
    /// The entry prefab: a Button with its Text on the same object.
    /// </summary>
    [SerializeField] private Button achievementButton;

    private RectTransform containerParent;
    private int columnsCount;
    private Vector2 cellSize;

    private void Awake()
    {
        containerParent = container.transform.parent.GetComponent<RectTransform>();
        columnsCount = container.GetComponent<GridLayoutGroup>().constraintCount;
        cellSize = container.GetComponent<GridLayoutGroup>().cellSize;
        Utilities.AddListener(closeButton, Hide);
    }

    public void Show(List<Achievement> achievements)
    {
        gameObject.SetActive(true);
        Initialize(achievements);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Initialize(List<Achievement> achievements)
    {
        Clear();
        CreateAchievementButtons(achievements);
        SetContainerValues(achievements.Count);
        ShowScrollbar();
    }

    private void Clear()
    {
        for (int i = container.childCount - 1; i >= 0; i--)
        {
            Destroy(container.GetChild(i).gameObject);
        }
    }

    private void CreateAchievementButtons(List<Achievement> achievements)
    {
        foreach (var achievement in achievements)
        {
            CreateAchievementButton(achievement);
        }
    }

    private void CreateAchievementButton(Achievement achievement)
    {
        Button button = Instantiate(achievementButton);
        button.transform.SetParent(container);
        button.GetComponent<Text>().text = achievement.title;
        Utilities.AddListener(button, () => Singleton<AchievementInfoPopup>.Instance.Show(achievement));
    }

    private void SetContainerValues(int itemsCount)
    {
        // Rows are achievements divided by columns, rounded up, with at least one row.
        float newHeight = (itemsCount < columnsCount ? 1 : itemsCount / columnsCount + (itemsCount % columnsCount == 0 ? 0 : 1)) * cellSize.y;
        // Never shorter than the visible area.
        container.sizeDelta = new Vector2(container.sizeDelta.x, newHeight < containerParent.rect.height ? containerParent.rect.height : newHeight);
        // The centre sits half the height below the parent's top edge, so the list starts at the
        // top.
        container.position = new Vector2(container.position.x, Utilities.GetTopEdgePosition(containerParent, false) - container.rect.height / 2);
    }

    private void ShowScrollbar()
    {
        // The scrollbar shows only when the rows are taller than the view.
        scrollbarV.gameObject.SetActive(containerParent.rect.height < container.rect.height);
    }
}
