/*
 * Fills one stats row with a name and value.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsInfoController : MonoBehaviour
{
    [SerializeField] private Text nameText;
    [SerializeField] private Text valueText;

    public void Initialize(string name, string value)
    {
        nameText.text = name;
        valueText.text = value;
        // The name label needs a MovingText component, since GetComponent gives null without one.
        nameText.GetComponent<MovingText>().Activate();
    }
}
