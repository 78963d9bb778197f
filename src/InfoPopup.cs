/*
 * Shows one titled message at a time, with an icon chosen by severity. Messages that arrive while
 * one is visible are queued. Hiding, by the OK button or by pressing Space while the popup is
 * shown, deactivates the popup and at once shows the oldest queued message, so queued messages
 * appear in the order they arrived.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InfoPopup : Singleton<InfoPopup>
{
    /// <summary>
    /// Holds one queued message until the popup currently on screen is closed.
    /// </summary>
    private class PendingMessageInfo
    {
        public string title;
        public string message;
        public InfoType type;
    }

    public enum InfoType
    {
        INFO,
        ERROR,
        WARNING
    }

    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text messageText;
    [SerializeField]
    private Image iconField;
    [SerializeField]
    private Button okButton;
    [Header("ICONS")]
    [SerializeField]
    private Texture2D errorIcon;
    [SerializeField]
    private Texture2D warningIcon;
    [SerializeField]
    private Texture2D infoIcon;
    private List<PendingMessageInfo> pendingMessages;

    private void Awake()
    {
        pendingMessages = new List<PendingMessageInfo>();
        InitializeOkButton();
    }

    public void Show(string title, string message, InfoType type)
    {
        if (IsActive())
        {
            PreparePendingMessage(title, message, type);
        }
        else
        {
            ShowMessage(title, message, type);
        }
    }

    private void ShowMessage(string title, string message, InfoType type)
    {
        titleText.text = title;
        messageText.text = message;
        LoadIcon(type);
        gameObject.SetActive(true);
        // The coroutine is started after activation, because Unity cannot run coroutines on an
        // inactive object. Its loop ends once the popup is hidden.
        StartCoroutine(PressSpaceToCloseCoroutine());
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        // The popup is already inactive here, so the Show call inside ShowPendingMessage displays
        // the next message directly instead of queuing it again.
        if(pendingMessages.Count > 0) ShowPendingMessage();
    }

    private void LoadIcon(InfoType type)
    {
        var texture = GetCorrectIcon(type);
        // Each time an icon is loaded, a new sprite is built that covers the whole texture and has
        // a centred pivot.
        iconField.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
            new Vector2(0.5f, 0.5f));
    }

    private Texture2D GetCorrectIcon(InfoType type)
    {
        switch (type)
        {
            case InfoType.ERROR:
                return errorIcon;
            case InfoType.INFO:
                return infoIcon;
            case InfoType.WARNING:
                return warningIcon;
            default:
                // Any value outside the three declared types throws an exception.
                throw new System.IndexOutOfRangeException("Unrecognized info type.");
        }
    }

    private void InitializeOkButton()
    {
        Utilities.AddListener(okButton, Hide);
    }

    private IEnumerator PressSpaceToCloseCoroutine()
    {
        while (gameObject.activeSelf)
        {
            // The very short wait amounts to checking for a Space press about once per frame.
            yield return new WaitForSeconds(0.001f);
            if (PressedKeysGetter.IsSpacePressed()) Hide();
        }
    }

    private bool IsActive()
    {
        return gameObject.activeSelf;
    }

    private void PreparePendingMessage(string title, string message, InfoType type)
    {
        pendingMessages.Add(new PendingMessageInfo()
        {
            message = message,
            title = title,
            type = type
        });
    }

    private void ShowPendingMessage()
    {
        // Always takes the front entry, so the queue is first-in first-out.
        var message = pendingMessages[0];
        Show(message.title, message.message, message.type);
        pendingMessages.RemoveAt(0);
    }
}
