/*
 * A ScrollRect that ignores dragging and scrolls vertically only by mouse wheel, and only while
 * the cursor is over it. The horizontal scrollbar value seen in Awake is restored once, on the
 * first Update in which the parent object is active.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollRectMouseBlocker : ScrollRect
{
    private bool horizontalBarChecked = false;
    private float horizontalBarPosition = 0;

    /// <summary>
    /// These empty overrides swallow drag events, so the content cannot be dragged.
    /// </summary>
    public override void OnBeginDrag(PointerEventData ped) { }

    public override void OnDrag(PointerEventData ped) { }

    public override void OnEndDrag(PointerEventData ped) { }

    private bool IsOnTable()
    {
        return CursorUtils.IsInside(GetComponent<RectTransform>());
    }

    private void Awake()
    {
        if (horizontalScrollbar != null)
        {
            horizontalBarPosition = horizontalScrollbar.value;
        }
    }

    private void Update()
    {
        if (horizontalScrollbar != null && gameObject.transform.parent.gameObject.activeSelf && !horizontalBarChecked)
        {
            CheckHorizontalBarPosition();
        }
        if (verticalScrollbar != null && IsOnTable() && verticalScrollbar.gameObject.activeSelf)
        {
            // The wheel axis is added straight to the scrollbar value, so a positive wheel delta
            // raises it.
            verticalScrollbar.value += Input.GetAxis("Mouse ScrollWheel");
        }
    }

    private void CheckHorizontalBarPosition()
    {
        // Resets the scrollbar to the Awake value; the flag makes this happen only once per
        // component.
        horizontalScrollbar.value = horizontalScrollbar.value != horizontalBarPosition ? horizontalBarPosition : horizontalScrollbar.value;
        horizontalBarChecked = true;
    }
}
