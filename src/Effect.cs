using System.Collections;
using UnityEngine;

/// <summary>
/// Base of everything EffectSpawner puts on the stage. An effect ends after its timeout; a timeout
/// of 0 keeps it until something removes it.
/// </summary>
public class Effect : MonoBehaviour
{
    /// <summary>
    /// Scales the effect so its width spans twice the radius. A 64 wide effect with radius 64 gets
    /// a scale of 2.
    /// </summary>
    public void SetRadius(float radius)
    {
        var scale = 2 * radius / GetComponent<RectTransform>().sizeDelta.x;
        transform.localScale = new Vector3(scale, scale, 1);
    }

    public void SetTimeout(float timeout)
    {
        if (timeout > 0)
            StartCoroutine(RemoveAfterTimeoutCoroutine(timeout));
    }

    private IEnumerator RemoveAfterTimeoutCoroutine(float timeout)
    {
        // Scaled time, so the effect waits out a pause.
        yield return new WaitForSeconds(timeout);
        Remove();
    }

    protected virtual void Remove()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Hands the effect back to the preloaded effects of the stage being played. With every stage
    /// cleared there is none, and the effect is destroyed.
    /// </summary>
    protected void ReturnToStage()
    {
        var stage = Singleton<DevTestController>.Instance.GetNextStage();
        if (stage == null)
            Destroy(gameObject);
        else
            stage.GetPreloadedEffectBack(this);
    }
}
