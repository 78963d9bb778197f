/*
 * Runs a single pop-up panel that shows an item's name, its description lines and up to three
 * action buttons, placed under a clicked element. Show moves and enables the panel, then a
 * coroutine widens it from zero horizontal scale, and only after full width is reached are the
 * texts and buttons filled in. While enabled, a polling coroutine hides the panel on any mouse
 * click outside it. Hide resets the texts, the buttons and the zero horizontal scale that the next
 * opening animates from.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ItemHoverController : Singleton<ItemHoverController>
{
    [SerializeField]
    private float timeout;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private List<Text> descriptionLineTexts;
    [SerializeField]
    private List<Button> actionButtons;
    
    private RectTransform trans;

    private void Awake()
    {
        trans = GetComponent<RectTransform>();
        // Hiding in Awake leaves the panel inactive with x scale 0, the state that Show and the
        // widening animation start from.
        Hide();
    }

    private void OnEnable()
    {
        // Unity stops an object's coroutines when it is disabled, so this click check is started
        // again each time the panel is shown.
        StartCoroutine(CheckCursorPositionCoroutine());
    }

    public void ShowBelow(RectTransform objTrans, Item item, List<HoverAction> actions)
    {
        // Keeps the target's x and puts the panel's centre half its own height below the value
        // Utilities.GetBottomEdgePosition gives for the target.
        Vector2 position = new Vector2(objTrans.position.x, Utilities.GetBottomEdgePosition(objTrans, false) - trans.rect.height / 2.0f);
        Show(position, item, actions);
    }

    public void Show(Vector2 position, Item item, List<HoverAction> actions)
    {
        trans.position = position;
        gameObject.SetActive(true);
        Animate(() => CompleteFields(item, actions));
    }

    private IEnumerator CheckCursorPositionCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.001f);
            if (MouseButtons.AnyButtonClicked() && !CursorUtils.IsInside(trans))
            {
                Hide();
            }
        }
    }

    private void Animate(System.Action completeAction)
    {
        StartCoroutine(ExtendHorizontallyCoroutine(completeAction));
    }

    private IEnumerator ExtendHorizontallyCoroutine(System.Action completeAction)
    {
        while (trans.localScale.x < 1.0f)
        {
            // About 25 steps of 0.04 take x scale from 0 to 1, so opening lasts roughly timeout
            // seconds; a scale already at 1 skips the loop and fills the fields at once.
            yield return new WaitForSeconds(timeout / 25.0f);
            trans.localScale += new Vector3(0.04f, 0.0f, 0.0f);
        }
        if (completeAction != null)
        {
            completeAction();
        }
    }

    private void CompleteFields(Item item, List<HoverAction> actions)
    {
        CompleteNameText(item);
        // Description lines come from splitting on newlines with empty lines dropped, so blank
        // lines never occupy a Text field.
        CompleteDescriptionLineTexts(item.description.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries).ToList());
        ActivateActionButtons(actions);
    }

    private void CompleteNameText(Item item)
    {
        nameText.text = item.name;
        nameText.GetComponent<MovingText>().Activate();
    }

    private void CompleteDescriptionLineTexts(List<string> descriptionLines)
    {
        // Fills fields in order until either the fields or the lines run out; leftover fields keep
        // the empty text Hide gave them, and extra lines are not shown.
        for (int i = 0; i < descriptionLineTexts.Count; ++i)
        {
            if (descriptionLines.Count <= i)
            {
                return;
            }
            CompleteDescriptionLineText(descriptionLineTexts[i], descriptionLines[i]);
        }
    }

    private void CompleteDescriptionLineText(Text text, string message)
    {
        text.text = message;
        text.GetComponent<MovingText>().Activate();
    }

    private void ActivateActionButtons(List<HoverAction> actions)
    {
        for (int i = 0; i < actions.Count; ++i)
        {
            // At most three actions become buttons; any action after the third is ignored.
            if (i >= 3)
            {
                break;
            }
            ActivateActionButton(actionButtons[i], actions[i]);
        }
    }

    private void ActivateActionButton(Button button, HoverAction action)
    {
        // Only DeactivateActionButton clears onClick, so this action is added next to the Hide
        // listener registered there.
        button.AddListener(action.action);
        button.GetComponent<Text>().text = action.label;
        button.gameObject.SetActive(true);
    }

    public void Hide()
    {
        DeactivateActionButtons();
        ClearDescriptionLines();
        nameText.text = string.Empty;
        trans.localScale = new Vector2(0.0f, 1.0f);
        gameObject.SetActive(false);
    }

    private void ClearDescriptionLines()
    {
        foreach (Text text in descriptionLineTexts)
        {
            text.text = string.Empty;
        }
    }

    private void DeactivateActionButtons()
    {
        foreach (Button button in actionButtons)
        {
            DeactivateActionButton(button);
        }
    }

    private void DeactivateActionButton(Button button)
    {
        // Removing all listeners first keeps actions from earlier openings from building up; Hide
        // is then passed to the button's AddListener again.
        button.onClick.RemoveAllListeners();
        button.AddListener(Hide);
        button.gameObject.SetActive(false);
    }
}
