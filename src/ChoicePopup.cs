/*
 * Shows a reusable two-button question whose captions and actions come from the caller. Each Show
 * replaces the listeners on both buttons, so a button runs only the action from the latest call
 * and then closes the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChoicePopup : Singleton<ChoicePopup>
{
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text messageText;
    [SerializeField]
    private Button positiveButton;
    [SerializeField]
    private Text positiveButtonText;
    [SerializeField]
    private Button negativeButton;
    [SerializeField]
    private Text negativeButtonText;

    public void Show(string title, string message, Action positiveButtonAction,
        string positiveButtonCaption, Action negativeButtonAction, string negativeButtonCaption)
    {
        titleText.text = title;
        messageText.text = message;
        InitializeButtons(positiveButtonAction, positiveButtonCaption,
            negativeButtonAction, negativeButtonCaption);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void InitializeButtons(Action positiveButtonAction, string positiveButtonCaption,
        Action negativeButtonAction, string negativeButtonCaption)
    {
        InitializePositiveButton(positiveButtonAction, positiveButtonCaption);
        InitializeNegativeButton(negativeButtonAction, negativeButtonCaption);
    }

    private void InitializePositiveButton(Action positiveButtonAction, string positiveButtonCaption)
    {
        // Clearing the listeners drops the actions of earlier questions. The caller's action is
        // then added ahead of the hide listener.
        positiveButton.onClick.RemoveAllListeners();
        Utilities.AddListener(positiveButton, positiveButtonAction);
        Utilities.AddListener(positiveButton, () => Hide());
        positiveButtonText.text = positiveButtonCaption;
    }

    private void InitializeNegativeButton(Action negativeButtonAction, string negativeButtonCaption)
    {
        // The negative button is set up the same way as the positive one: clear the listeners, add
        // the action, add Hide, then set the caption.
        negativeButton.onClick.RemoveAllListeners();
        Utilities.AddListener(negativeButton, negativeButtonAction);
        Utilities.AddListener(negativeButton, () => Hide());
        negativeButtonText.text = negativeButtonCaption;
    }
}
