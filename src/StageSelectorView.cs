/*
 * Builds a scrollable grid of stage entries. Awake caches the grid's column count, its cell size
 * and the container's parent, which acts as the visible viewport. Show turns the view on and
 * rebuilds the grid: old entries are destroyed, one copy of the info controller template is made
 * per stage, the container is resized to fit the rows, and the vertical scrollbar appears only if
 * the content is taller than the viewport. Show activates the object before rebuilding, so Awake
 * runs before the first rebuild reads the cached values.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StageSelectorView : Singleton<StageSelectorView>
{
    [SerializeField]
    private RectTransform container;
    [SerializeField]
    private Scrollbar scrollbarV;
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private StageInfoController infoController;

    private RectTransform containerParent;

    private int columnsCount;
    private Vector2 cellSize;

    void Awake()
    {
        containerParent = container.parent.GetComponent<RectTransform>();
        columnsCount = container.GetComponent<GridLayoutGroup>().constraintCount;
        cellSize = container.GetComponent<GridLayoutGroup>().cellSize;

        closeButton.AddListener(Hide);
    }

    public void Show(List<StageData> stages)
    {
        gameObject.SetActive(true);
        Initialize(stages);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Initialize(List<StageData> stages)
    {
        Clear();
        CreateStageInfoControllers(stages);
        SetContainerValues(stages.Count);
        ShowScrollbar();
    }

    private void Clear()
	{
        // Children are visited from last to first so that index i stays valid while entries are
        // removed.
        for (int i = container.childCount - 1; i >= 0; --i)
            Destroy(container.GetChild(i).gameObject);
    }

    void CreateStageInfoControllers(List<StageData> stages)
    {
        foreach(StageData stage in stages)
        {
            CreateStageInfoController(stage.GetStage());
        }
    }

    void CreateStageInfoController(Stage stage)
    {
        StageInfoController newStageInfoController = Instantiate(infoController);
        newStageInfoController.transform.SetParent(container);
        newStageInfoController.Initialize(stage);
    }

    private void SetContainerValues(int itemsCount)
    {
        // Rows are the ceiling of items divided by columns, with at least one row. For example, 7
        // items in 3 columns gives 7/3 = 2, and the remainder of 1 adds a row, so there are 3
        // rows. With 0 items the first branch gives 1.
        var rows = itemsCount < columnsCount ? 1 : (itemsCount / columnsCount) + (itemsCount % columnsCount == 0 ? 0 : 1);
        var height = rows * cellSize.y;
        // The height never drops below the viewport's height, so a short list still fills the
        // visible area.
        container.sizeDelta = new Vector2(container.sizeDelta.x, height < containerParent.rect.height ? containerParent.rect.height : height);
        // This uses the height just set, and places the container's center half a height below the
        // parent's top edge.
        container.position = new Vector2(container.position.x, containerParent.GetTopEdgePosition() - container.rect.height / 2);
    }

    void ShowScrollbar()
	{
        scrollbarV.gameObject.SetActive(containerParent.rect.height < container.rect.height);
    }
}
