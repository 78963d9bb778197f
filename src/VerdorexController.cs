/*
 * Once at its spawn point, the opponent spins forever on top of its regular movement.
 */
using UnityEngine;
using System.Collections;

public class VerdorexController : OpponentController
{
    [SerializeField]
    private float rotationSpeed;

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
        // Waiting 1/rotationSpeed seconds and turning deltaTime × rotationSpeed makes every step
        // exactly 1°; for example, a rotationSpeed of 60 gives 60 steps per second.
        StartCoroutine(RotateCoroutine(1f / rotationSpeed));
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
