/*
 * A singleton popup that asks for an integer amount from 0 up to a given maximum. Show sets the
 * texts and the slider range, rebinds the confirm button to the caller's action, and then
 * activates the popup. Confirming passes the truncated slider value and then hides the popup,
 * while cancel only hides it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SliderPopup : Singleton<SliderPopup> {
    [SerializeField] private Text titleText;
    [SerializeField] private Text messageText;
    [SerializeField] private Slider slider;
    [SerializeField] private Text amountText;
    [SerializeField] private Button confirmButton;
    [SerializeField] private Button cancelButton;
    
    private void Awake() {
        // Mirrors the slider value into the amount label on every change.
        slider.onValueChanged.AddListener((float a) => amountText.text = slider.value + "");
        
        Utilities.AddListener(cancelButton, Hide);
    }

    public void Show(string title, string message, int maxValue, Action<int> confirmAction) {
        titleText.text = title;
        messageText.text = message;

        InitializeSlider(maxValue);
        InitializeConfirmButton(confirmAction);
        
        gameObject.SetActive(true);
    }

    private void InitializeSlider(int maxValue) {
        slider.value = 0;
        slider.maxValue = maxValue;
    }

    private void InitializeConfirmButton(Action<int> confirmAction) {
        // Clears the previous caller's action so that confirm runs only the current one. This also
        // removes the hide listener, which is why Hide is added again below.
        confirmButton.onClick.RemoveAllListeners();
        Utilities.AddListener(confirmButton, () => confirmAction((int)slider.value));
        Utilities.AddListener(confirmButton, Hide);
    }

    public void Hide() {
        slider.value = 0;
        
        gameObject.SetActive(false);
    }
}
