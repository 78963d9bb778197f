/*
 * Percentage bar whose value only grows by increments. UpdateValue adds to the fill, the label and
 * the running total, and Clear, which each Show calls, resets all three and the bar colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    const string INIT_VALUE = "0 %";

    [SerializeField]
    Image bar;
    [SerializeField]
    Text percentLabel;
    [SerializeField]
    Color color;
    int currentValue;

    public void Show(int percentValue)
    {
        Show();
        UpdateValue(percentValue);
    }

    public void Show()
    {
        Clear();
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public int GetCurrentValue()
    {
        return currentValue;
    }

    public void UpdateValue(int percentValue)
    {
        // percentValue is a delta, not an absolute: from 20, UpdateValue(30) adds 0.3 to the fill
        // and reaches 50.
        bar.fillAmount += (float) percentValue / 100;
        UpdateLabel(percentValue);
        currentValue += percentValue;
    }

    private void UpdateLabel(int percentValue)
    {
        // Shows the total after this increment, because currentValue is only increased after the
        // label is set.
        percentLabel.text = currentValue + percentValue + " %";
    }

    public void Clear()
    {
        percentLabel.text = INIT_VALUE;
        currentValue = 0;
        bar.fillAmount = 0;
        bar.color = color;
    }
}
