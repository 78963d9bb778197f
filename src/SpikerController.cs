/*
 * Shows a spikes child for 0.25 seconds after every shot. Once the walk to the spawn point
 * finishes, which also starts regular movement, it spins the opponent without end.
 */
using UnityEngine;
using System.Collections;

public class SpikerController : OpponentController
{
    [SerializeField]
    private float rotationSpeed;
    [SerializeField]
    private RectTransform spikes;

    protected override void Shoot()
    {
        base.Shoot();
        StartCoroutine(ShowSpikesCoroutine());
    }

    private IEnumerator ShowSpikesCoroutine()
    {
        spikes.gameObject.SetActive(true);
        yield return new WaitForSeconds(.25f);
        spikes.gameObject.SetActive(false);
    }

    public override void StartMovingToSpawnPoint()
    {
        StartCoroutine(WaitUntilMovingToSpawnPointIsFinished());
    }

    private IEnumerator WaitUntilMovingToSpawnPointIsFinished()
    {
        yield return StartCoroutine(MoveToSpawnPointCoroutine(Time.smoothDeltaTime));
        StartRotating();
    }

    public void StartRotating()
    {
        // The frame delta is captured once, so a rotationSpeed of 90 with a 0.02 s delta turns
        // 1.8° every 0.02 s.
        StartCoroutine(RotateCoroutine(Time.smoothDeltaTime));
    }

    private IEnumerator RotateCoroutine(float deltaTime)
    {
        while (true)
        {
            yield return new WaitForSeconds(deltaTime);
            trans.Rotate(0, 0, deltaTime * rotationSpeed);
        }
    }
}
