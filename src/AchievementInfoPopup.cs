/*
 * Fills one popup with an achievement's trophy colour, title, message, current condition value and
 * completion percentage, then activates it. The close button, wired once in Awake, deactivates it
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementInfoPopup : Singleton<AchievementInfoPopup>
{
    [SerializeField]
    private Image trophyIcon;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text messageText;
    [SerializeField]
    private Text currentConditionValueText;
    [SerializeField]
    private ProgressBar progressBar;
    [SerializeField]
    private Button closeButton;

    private void Awake()
    {
        Utilities.AddListener(closeButton, Hide);
    }

    public void Show(Achievement achievement)
    {
        ShowAchievementInfo(achievement);
        gameObject.SetActive(true);
    }

    private void ShowAchievementInfo(Achievement achievement)
    {
        trophyIcon.color = achievement.GetTrophyColor();
        titleText.text = achievement.title;
        messageText.text = achievement.message;
        currentConditionValueText.text = string.Format("Currently: {0}", 
            achievement.GetFormattedCurrentConditionValue());
        ShowCompletionBar(achievement.GetCompletionPercentValue());
    }

    /// <summary>
    /// A value of 0 percent hides the bar entirely rather than showing an empty one. Any other
    /// value, such as 40, is passed straight to the bar.
    /// </summary>
    private void ShowCompletionBar(int value)
    {
        if(value == 0)
        {
            progressBar.Hide();
        }
        else
        {
            progressBar.Show(value);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
