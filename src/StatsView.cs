/*
 * Shows the player's statistics as a grid of name and value rows built from DevTestController's
 * player data. Every Show destroys the old rows, builds a fresh list of twelve stats, instantiates
 * one StatsInfoController per stat, then sizes the grid container and toggles the vertical
 * scrollbar. Sizing matches ShopView: rows are counted from the grid's column constraint, and the
 * container stays at least as tall as its parent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StatsView : Singleton<StatsView>
{
    [SerializeField] private RectTransform container;
    [SerializeField] private Scrollbar scrollbarV;
    [SerializeField] private Button closeButton;
    [SerializeField] private StatsInfoController statsInfoController;

    private RectTransform containerParent;
    private int columnsCount;
    private Vector2 cellSize;

    private void Awake()
    {
        containerParent = container.transform.parent.GetComponent<RectTransform>();
        // Column count and cell height are cached once in Awake for the height calculation.
        columnsCount = container.GetComponent<GridLayoutGroup>().constraintCount;
        cellSize = container.GetComponent<GridLayoutGroup>().cellSize;
        Utilities.AddListener(closeButton, Hide);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        Initialize();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Initialize()
    {
        Clear();
        var stats = GetStats();
        CreateStatsInfoControllers(stats);
        SetContainerValues(stats.Count);
        ShowScrollbar();
    }

    private List<StatsInfo> GetStats()
    {
        // Values are turned into strings when Show runs, in display order; the rows change only
        // when the view is opened again.
        var stats = new List<StatsInfo>();
        stats.Add(new StatsInfo() { name = "Level", value = Singleton<DevTestController>.Instance.playerData.currentLevel.ToString() });
        stats.Add(new StatsInfo() { name = "XP", value = Singleton<DevTestController>.Instance.playerData.currentXP.ToString() });
        stats.Add(new StatsInfo() { name = "Play Time", value = Singleton<DevTestController>.Instance.playerData.GetPlayTime() });
        stats.Add(new StatsInfo() { name = "Bullets Shot", value = Singleton<DevTestController>.Instance.playerData.bulletsShot.ToString() });
        stats.Add(new StatsInfo() { name = "Bullets Hit", value = Singleton<DevTestController>.Instance.playerData.bulletsHit.ToString() });
        stats.Add(new StatsInfo() { name = "Primary Weapon Bullets Shot", value = Singleton<DevTestController>.Instance.playerData.primaryWeaponBulletsShot.ToString() });
        stats.Add(new StatsInfo() { name = "Secondary Weapon Bullets Shot", value = Singleton<DevTestController>.Instance.playerData.secondaryWeaponBulletsShot.ToString() });
        // Accuracy is scaled to a percentage with one decimal: 0.75 becomes "75.0 %".
        stats.Add(new StatsInfo() { name = "Accuracy", value = (Singleton<DevTestController>.Instance.playerData.GetAccuracy() * 100).ToString("0.0") + " %" });
        stats.Add(new StatsInfo() { name = "Opponents Killed", value = Singleton<DevTestController>.Instance.playerData.opponentsKilled.ToString() });
        stats.Add(new StatsInfo() { name = "Bossed Killed", value = Singleton<DevTestController>.Instance.playerData.bossesKilled.ToString() });
        stats.Add(new StatsInfo() { name = "Times Dead", value = Singleton<DevTestController>.Instance.playerData.timesDead.ToString() });
        // Shown as completed over total, such as "3/10".
        stats.Add(new StatsInfo() { name = "Stages Completed", value = Singleton<DevTestController>.Instance.playerData.stagesCompleted + "/" + Singleton<DevTestController>.Instance.playerData.stagesCount });
        return stats;
    }

    private void Clear()
    {
        // Children are destroyed from the last index down; Unity's Destroy takes effect at the end
        // of the frame, so the old rows still exist while the new ones are created.
        for (int i = container.childCount - 1; i >= 0; i--)
        {
            Destroy(container.GetChild(i).gameObject);
        }
    }

    private void CreateStatsInfoControllers(List<StatsInfo> stats)
    {
        foreach (var stat in stats)
        {
            CreateStatsInfoController(stat);
        }
    }

    private void CreateStatsInfoController(StatsInfo info)
    {
        StatsInfoController controller = Instantiate(statsInfoController);
        controller.transform.SetParent(container);
        controller.Initialize(info.name, info.value);
    }

    private void SetContainerValues(int itemsCount)
    {
        // With the twelve stats and 2 columns this gives 6 rows; with 5 columns it gives 12 / 5 =
        // 2 plus 1 for the remainder, so 3 rows.
        float newHeight = (itemsCount < columnsCount ? 1 : itemsCount / columnsCount + (itemsCount % columnsCount == 0 ? 0 : 1)) * cellSize.y;
        container.sizeDelta = new Vector2(container.sizeDelta.x, newHeight < containerParent.rect.height ? containerParent.rect.height : newHeight);
        // The height never drops below the parent's, and the container's top is aligned with the
        // parent's top edge.
        container.position = new Vector2(container.position.x, Utilities.GetTopEdgePosition(containerParent, false) - container.rect.height / 2);
    }

    private void ShowScrollbar()
    {
        // The scrollbar shows only when the rows overflow the visible height.
        scrollbarV.gameObject.SetActive(containerParent.rect.height < container.rect.height);
    }
}
