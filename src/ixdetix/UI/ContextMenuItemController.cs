/*
 * One row of a context menu that may own a submenu of further rows, built recursively from the
 * template given by SetSubItemController. That call has to happen before Initialize, because
 * CreateSubItem instantiates it. When the row opens its submenu, the viewport holding the submenu
 * moves under the canvas; when the submenu closes, it moves back under the row. Pointer enter
 * opens the submenu. Pointer exit starts delayed checks that close this row's submenu, and the
 * parent's, unless the cursor has moved into them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace ixdetix.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ContextMenuItemController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private Text text;
        [SerializeField]
        private Button button;
        [SerializeField]
        private RectTransform subItemsContainer;
        [SerializeField]
        private Scrollbar scrollbarV;

        private GridLayoutGroup layoutGroup;
        private RectTransform subItemsContainerParent;
        private RectTransform trans;

        /// <summary>
        /// Null for top-level rows. Used to keep the parent's submenu open while a child row is
        /// hovered, and to close it later.
        /// </summary>
        private ContextMenuItemController parentItem;
        /// <summary>
        /// The template copied for every sub-row. It is passed down so every level uses the same
        /// one.
        /// </summary>
        private ContextMenuItemController subItemController;

        public float width
        {
            get { return trans.GetSize().x; }           
        }

        public float height
        {
            get { return trans.GetSize().y; }
        }

        void Awake()
        {
            trans = GetComponent<RectTransform>();
            layoutGroup = subItemsContainer.GetComponent<GridLayoutGroup>();
            subItemsContainerParent = subItemsContainer.GetRectTransformParent();
        }

        public void OnPointerEnter(PointerEventData ped)
        {
            if (parentItem != null)
            {
                // Reopens the parent's submenu so the chain stays visible while the pointer is
                // over one of its rows.
                parentItem.ShowSubItems();
            }

            // A row without sub-rows has nothing to open.
            if (subItemsContainer.transform.childCount == 0) return;

            ShowSubItems();
        }

        public void OnPointerExit(PointerEventData ped)
        {
            // The short delay lets the pointer cross into the submenu. The submenu closes only if
            // the cursor is then outside its viewport.
            StartCoroutine(WaitAndHideSubItemsCoroutine());

            if (parentItem == null) return;

            // The parent's submenu gets a longer 0.2 s delay, and closes only if the cursor is in
            // neither that submenu nor this row's submenu.
            StartCoroutine(WaitAndHideParentSubItemsCoroutine());
        }

        private IEnumerator WaitAndHideSubItemsCoroutine()
        {
            yield return new WaitForSeconds(0.03f);
            if (!CursorUtils.IsInside(subItemsContainerParent))
            {
                HideSubItems();
            }
        }

        private IEnumerator WaitAndHideParentSubItemsCoroutine()
        {
            yield return new WaitForSeconds(0.2f);
            if (!CursorUtils.IsInside(parentItem.subItemsContainerParent) && !CursorUtils.IsInside(subItemsContainerParent))
            {
                parentItem.HideSubItems();
            }
        }

        public void ShowSubItems()
        {
            // The submenu moves under the canvas root while it is shown, and its top is lined up
            // with this row's top edge. HideSubItems moves it back under the row.
            subItemsContainerParent.SetParent(subItemsContainerParent.GetParentCanvas().transform);
            subItemsContainerParent.position = new Vector2(subItemsContainerParent.position.x, trans.GetTopEdgePosition() - subItemsContainerParent.rect.height / 2);
            subItemsContainer.gameObject.SetActive(true);
            ShowScrollbar();
        }

        public void HideSubItems()
        {
            subItemsContainer.gameObject.SetActive(false);
            subItemsContainerParent.SetParent(trans);
            ShowScrollbar();
        }

        public void Initialize(ContextMenuItem item, Action hideMenuAction, ContextMenuItemController parentItem)
        {
            this.parentItem = parentItem;

            InitializeItem(item, hideMenuAction);
            if (item.subItems != null)
            {
                // Without a maximum height, the viewport height equals the total height of the
                // sub-rows, so the scrollbar stays hidden.
                CreateSubItems(item.subItems, hideMenuAction, item.subItems.Count * height);
            }
        }

        public void Initialize(ContextMenuItem item, Action hideMenuAction, ContextMenuItemController parentItem, float maxMenuHeight)
        {
            this.parentItem = parentItem;

            InitializeItem(item, hideMenuAction);
            if (item.subItems != null)
            {
                CreateSubItems(item.subItems, hideMenuAction, maxMenuHeight);
            }
        }

        private void InitializeItem(ContextMenuItem item, Action hideMenuAction)
        {
            text.text = item.caption;
            // The press action is always added, but the menu-closing action only when a press
            // action exists. Rows that just open a submenu therefore don't close the menu when
            // clicked.
            button.AddListener(item.onPressEvent);
            if (item.onPressEvent != null)
            {
                button.AddListener(hideMenuAction);
            }

            // Sub-rows get the same size as this row.
            layoutGroup.cellSize = new Vector2(width, height);
        }

        private void CreateSubItems(List<ContextMenuItem> subItems, Action hideMenuAction, float maxHeight)
        {
            // The viewport is sized first, then the rows are created, then the container height is
            // set to fit them.
            SetContainerParent(new Vector2(width, maxHeight));
            foreach (var item in subItems)
            {
                CreateSubItem(item, hideMenuAction, maxHeight);
            }
            SetContainer(subItems.Count);
        }

        private void SetContainerParent(Vector2 newSize)
        {
            // With a centered pivot, shifting by half the size change keeps the left and top edges
            // fixed, and the extra half row height then lowers it. Example: going from 100x200 to
            // 100x120 with a row height of 30 moves it up 40 and down 15, so it rises 25.
            Vector2 sizeDelta = subItemsContainerParent.GetSize() - newSize;
            subItemsContainerParent.sizeDelta = newSize;
            subItemsContainerParent.position -= new Vector3(sizeDelta.x / 2, -sizeDelta.y / 2 + height / 2);
        }

        private void CreateSubItem(ContextMenuItem item, Action hideMenuAction, float maxHeight)
        {
            var createdSubItem = Instantiate(subItemController);
            createdSubItem.transform.SetParent(subItemsContainer.transform);
            createdSubItem.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);

            createdSubItem.SetSubItemController(subItemController);

            createdSubItem.Initialize(item, hideMenuAction, this, maxHeight);
        }

        private void SetContainer(int itemsCount)
        {
            // As in ContextMenu, the final height comes to itemsCount * height.
            subItemsContainer.sizeDelta += new Vector2(0, itemsCount * height - subItemsContainer.GetSize().y);
            subItemsContainer.position = new Vector2(subItemsContainer.position.x, subItemsContainerParent.GetTopEdgePosition() - subItemsContainer.rect.height / 2);
        }

        private void ShowScrollbar()
        {
            // Shown only when the sub-rows are taller than their viewport.
            scrollbarV.gameObject.SetActive(subItemsContainer.GetSize().y > subItemsContainerParent.GetSize().y);
        }

        public void SetSubItemController(ContextMenuItemController controller)
        {
            subItemController = controller;
        }

        public void Hide()
        {
            // Closes this row's own submenu, then calls Hide on every sub-row, which closes all
            // deeper submenus in turn.
            HideSubItems();
            for (int i = subItemsContainer.childCount - 1; i >= 0; i--)
            {
                subItemsContainer.GetChild(i).GetComponent<ContextMenuItemController>().Hide();
            }
        }
    }
}
