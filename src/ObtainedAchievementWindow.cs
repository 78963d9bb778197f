using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown during play when an achievement has just been completed. It closes by itself after timeout
/// seconds of game time, or with its close button.
/// </summary>
public class ObtainedAchievementWindow : Singleton<ObtainedAchievementWindow>
{
    [SerializeField]
    private Image trophyIcon;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text messageText;
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private float timeout;

    private IEnumerator hiding;

    private void Awake()
    {
        Utilities.AddListener(closeButton, Hide);
    }

    public void Show(Achievement achievement)
    {
        trophyIcon.color = achievement.GetTrophyColor();
        titleText.text = achievement.title;
        messageText.text = achievement.message;
        gameObject.SetActive(true);
        // Started after SetActive, because a coroutine cannot start on an inactive object. A new
        // achievement restarts the countdown.
        if (hiding != null)
        {
            StopCoroutine(hiding);
        }
        hiding = HideCoroutine();
        StartCoroutine(hiding);
    }

    private IEnumerator HideCoroutine()
    {
        yield return new WaitForSeconds(timeout);
        Hide();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
