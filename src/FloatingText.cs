using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A title and a message shown on the stage, drifting at its speed. The countdown form shows each
/// string its countdown yields.
/// </summary>
public class FloatingText : Effect
{
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text messageText;
    private Vector3 speed;
    private IEnumerator countdown;

    public void Show(string title, string message, float horizontalSpeed, float verticalSpeed)
    {
        titleText.text = title;
        messageText.text = message;
        speed = new Vector3(horizontalSpeed, verticalSpeed);
    }

    /// <summary>
    /// The countdown is driven by the coroutine that runs it; this text only reads its current
    /// value, so the countdown is never advanced twice.
    /// </summary>
    public void ShowCountdown(IEnumerator countdown)
    {
        this.countdown = countdown;
        ShowCountdownMessage();
    }

    private void Update()
    {
        transform.localPosition += speed * Time.deltaTime;
        if (countdown != null)
            ShowCountdownMessage();
    }

    private void ShowCountdownMessage()
    {
        // Between the strings the countdown yields its waits; the last string stays shown.
        var message = countdown.Current as string;
        if (message != null)
            messageText.text = message;
    }
}
