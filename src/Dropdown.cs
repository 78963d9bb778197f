/*
 * Shows a caption button that opens a context menu below it. Picking an item runs the item's own
 * action and writes the item's caption into the button text.
 */
using UnityEngine;
using ixdetix.UI;
using UnityEngine.UI;
using System.Collections.Generic;

public class Dropdown : MonoBehaviour
{
	[SerializeField]
	ixdetix.UI.ContextMenu menu;
	[SerializeField]
	Text valueText;
	[SerializeField]
	Button valueTextButton;

	public void Initialize(string valueCaption, List<ContextMenuItem> items)
	{
		valueText.text = valueCaption;
		valueTextButton.onClick.RemoveAllListeners();
		Utilities.AddListener(valueTextButton, () => ShowContextMenu(items));
	}

	void ShowContextMenu(List<ContextMenuItem> items)
	{
		PrepareItemsCorrectly(items);
		menu.Prepare(items);
		menu.Show(GetMenuPosition());
	}

	void PrepareItemsCorrectly(List<ContextMenuItem> items)
	{
		for(int i = 0; i < items.Count; i++)
		{
			items[i] = PrepareItem(items[i]);
		}
	}

	ContextMenuItem PrepareItem(ContextMenuItem item)
	{
		item.onPressEvent += () => PopulateValueText(item.caption);
		return item;
	}

	void PopulateValueText(string caption)
	{
		valueText.text = caption;
	}

	Vector2 GetMenuPosition()
	{
		var x = valueText.rectTransform.position.x;
		// This places the menu directly under the text. For example, with the text at y 300, a
		// text height of 40 and a menu height of 200, y is 300 − 20 − 100 = 180.
		var y = valueText.rectTransform.position.y - Utilities.GetSize(valueText.rectTransform).y / 2 - menu.GetSize().y / 2;
		return new Vector2(x, y);
	}
}
