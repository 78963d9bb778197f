using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A Button that also fires onHold while it is held down: first after holdDelay, then every
/// holdStep seconds until it is released. A plain click fires onClick as usual.
/// </summary>
public class HoldableButton : Button
{
    public UnityEvent onHold = new UnityEvent();
    [SerializeField]
    private float holdDelay = 0.5f;
    [SerializeField]
    private float holdStep = 0.1f;

    private IEnumerator holding;

    public override void OnPointerDown(PointerEventData ped)
    {
        base.OnPointerDown(ped);
        StopCoroutine(holding);
        holding = HoldCoroutine();
        StartCoroutine(holding);
    }

    public override void OnPointerUp(PointerEventData ped)
    {
        base.OnPointerUp(ped);
        StopCoroutine(holding);
    }

    private IEnumerator HoldCoroutine()
    {
        yield return new WaitForSeconds(holdDelay);
        while (true)
        {
            onHold.Invoke();
            yield return new WaitForSeconds(holdStep);
        }
    }
}
