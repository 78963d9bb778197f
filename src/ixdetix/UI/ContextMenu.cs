/*
 * A pop-up menu that Prepare fills with one ContextMenuItemController row per ContextMenuItem
 * inside a grid container. A Show method then places it at the cursor, at a given point, or beside
 * a RectTransform, and activates it. Hide destroys the rows, so the menu must be prepared again
 * before each showing. The vertical scrollbar appears only when the rows are taller than their
 * viewport.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace ixdetix.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ContextMenu : MonoBehaviour
    {
        [SerializeField]
        private RectTransform itemsContainer;
        [SerializeField]
        private Scrollbar scrollbarV;

        [SerializeField]
        private float itemHeight;
        [SerializeField]
        private float itemWidth;
        [SerializeField]
        private float maxMenuHeight;

        [SerializeField]
        private ContextMenuItemController itemController;

        private GridLayoutGroup layoutGroup;
        private RectTransform trans;

        void Awake()
        {
            trans = GetComponent<RectTransform>();
            layoutGroup = itemsContainer.GetComponent<GridLayoutGroup>();
            // The menu starts hidden, and Hide also resets its size and cell size.
            Hide();
        }

        public void Show()
        {
            Vector2 cursorPosition = CursorUtils.GetCursorPosition();
            // With a centered pivot, taking off half the height puts the menu's top edge at the
            // cursor.
            trans.position = new Vector2(cursorPosition.x, cursorPosition.y - trans.rect.height / 2);
            ShowMenu();
        }

        public void Show(Vector2 position)
        {
            trans.position = position;
            ShowMenu();
        }

        public void ShowBelow(RectTransform rectTrans)
        {
            trans.position = new Vector2(rectTrans.position.x, rectTrans.GetBottomEdgePosition() - trans.rect.height / 2);
            ShowMenu();
        }

        public void ShowNextTo(RectTransform rectTrans)
        {
            // Puts the menu's left edge on the target's right edge and lines up the two top edges.
            trans.position = new Vector2(rectTrans.GetRightEdgePosition() + trans.rect.width / 2, rectTrans.GetTopEdgePosition() - trans.rect.height / 2);
            ShowMenu();
        }

        void ShowMenu()
        {
            ShowScrollbar();
            gameObject.SetActive(true);
        }

        public void Hide()
        {   
            ClearItems();
            HideSubItems();
            gameObject.SetActive(false);
        }

        void ClearItems()
        {
            // Restores the default menu size and cell size before the rows are removed.
            trans.sizeDelta = new Vector2(itemWidth, maxMenuHeight);
            layoutGroup.cellSize = new Vector2(itemWidth, itemHeight);

            for (int i = itemsContainer.childCount - 1; i >= 0; i--)
            {
                // Destroy takes effect at the end of the frame, so HideSubItems, called right
                // after in Hide, still reaches these rows.
                Destroy(itemsContainer.GetChild(i).gameObject);
            }
        }

        void HideSubItems()
        {
            for (int i = itemsContainer.childCount - 1; i >= 0; i--)
            {
                itemsContainer.GetChild(i).GetComponent<ContextMenuItemController>().Hide();
            }
        }

        public void Prepare(List<ContextMenuItem> items)
        {
            // Clears any old rows first. SetContainer below uses items.Count rather than
            // childCount, so old rows that are still waiting to be destroyed are not counted.
            Hide();
            foreach (var item in items)
            {
                CreateItem(item);
            }
            SetContainer(items.Count);
        }

        void CreateItem(ContextMenuItem item)
        {
            var createdItem = Instantiate(itemController);
            createdItem.transform.SetParent(itemsContainer);
            createdItem.GetComponent<RectTransform>().sizeDelta = new Vector2(itemWidth, itemHeight);

            createdItem.SetSubItemController(itemController);

            // A null parent marks a top-level row, and maxMenuHeight becomes the height of each
            // submenu's viewport.
            createdItem.Initialize(item, Hide, null, maxMenuHeight);
        }

        void SetContainer(int itemsCount)
        {
            // Adds the difference so the final height equals itemsCount * itemHeight. Example: 3
            // items of 20 with a current height of 50 add 10, giving 60.
            itemsContainer.sizeDelta += new Vector2(0, itemsCount * itemHeight - itemsContainer.GetSize().y);
            // Lines up the container's top with its parent's top, so the list starts scrolled to
            // its first row.
            itemsContainer.position = new Vector2(itemsContainer.position.x, itemsContainer.GetRectTransformParent().GetTopEdgePosition() - itemsContainer.rect.height / 2);
        }

        void ShowScrollbar()
        {
            // Example: 5 rows of 30 give 150, which is more than a 120-high viewport, so the
            // scrollbar is shown.
            scrollbarV.gameObject.SetActive(itemsContainer.GetSize().y > itemsContainer.GetRectTransformParent().GetSize().y);
        }

        public Vector2 GetSize()
        {
            return trans.sizeDelta;
        }
    }
}
