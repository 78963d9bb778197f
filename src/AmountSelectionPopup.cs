/*
 * Lets the player pick a non-negative amount with two hold-capable buttons that step by an
 * increment the caller supplies. On confirm, the amount goes to a callback the caller also
 * supplies. The amount is kept in selectedValue across clicks and is reset to zero whenever the
 * popup hides, whether by confirm or by cancel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AmountSelectionPopup : Singleton<AmountSelectionPopup>
{
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text messageText;
    [SerializeField]
    private HoldableButton lowerButton;
    [SerializeField]
    private HoldableButton higherButton;
    [SerializeField]
    private Text amountText;
    [SerializeField]
    private Button confirmButton;
    [SerializeField]
    private Button cancelButton;
    private int selectedValue;

    private void Awake()
    {
        Utilities.AddListener(cancelButton, Hide);
    }

    public void Show(string title, string message, int value, Action<int> confirmAction)
    {
        titleText.text = title;
        messageText.text = message;
        InitializeButtons(value);
        InitializeConfirmButton(confirmAction);
        gameObject.SetActive(true);
    }

    private void InitializeButtons(int value)
    {
        InitializeLowerButton(value);
        InitializeHigherButton(value);
    }

    private void InitializeLowerButton(int value)
    {
        // Listeners are cleared first because the singleton is reused. Without this, the steps
        // from earlier Show calls would also fire on every click.
        lowerButton.onClick.RemoveAllListeners();
        Utilities.AddListener(lowerButton, () => UpdateValue(-value));
        lowerButton.onHold.RemoveAllListeners();
        Utilities.AddHoldableListener(lowerButton, () => UpdateValue(-value));
    }

    private void InitializeHigherButton(int value)
    {
        higherButton.onClick.RemoveAllListeners();
        Utilities.AddListener(higherButton, () => UpdateValue(value));
        higherButton.onHold.RemoveAllListeners();
        Utilities.AddHoldableListener(higherButton, () => UpdateValue(value));
    }

    private void InitializeConfirmButton(Action<int> confirmAction)
    {
        confirmButton.onClick.RemoveAllListeners();
        // The callback is added before Hide, so it reads selectedValue before Hide sets it back to
        // zero.
        Utilities.AddListener(confirmButton, () => confirmAction(selectedValue));
        Utilities.AddListener(confirmButton, () => Hide());
    }

    private void UpdateValue(int value)
    {
        selectedValue += value;
        // The value is clamped at zero. With a step of 5 and a current value of 3, pressing lower
        // gives -2, which becomes 0.
        if (selectedValue < 0) selectedValue = 0;
        amountText.text = selectedValue.ToString();
    }

    public void Hide()
    {
        UpdateValue(-selectedValue);
        gameObject.SetActive(false);
    }
}
