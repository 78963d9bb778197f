/*
 * Turns the opponent toward the player's ship once it reaches its spawn point. The override waits
 * for the base walk, which also starts regular movement, and then re-aims every 0.02 seconds;
 * nothing happens while no ship is active.
 */
using UnityEngine;
using System.Collections;

public class PetadeathController : OpponentController
{
    public override void StartMovingToSpawnPoint()
    {
        StartCoroutine(WaitUntilMovingToSpawnPointIsFinished());
    }

    private IEnumerator WaitUntilMovingToSpawnPointIsFinished()
    {
        yield return StartCoroutine(MoveToSpawnPointCoroutine(Time.smoothDeltaTime));
        StartFacingToSpaceShip();
    }

    public void StartFacingToSpaceShip()
    {
        StartCoroutine(FaceToSpaceShipCoroutine());
    }

    private IEnumerator FaceToSpaceShipCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(.02f);
            TryToFaceToSpaceShip();
        }
    }

    private void TryToFaceToSpaceShip()
    {
        if (Singleton<StageView>.Instance.GetActiveSpaceShip() == null) return;
        var shipPos = (Vector2)Singleton<StageView>.Instance.GetSpaceShipTrans().localPosition;
        var deltaVector = shipPos - (Vector2)trans.localPosition;
        // The ±90 offset points the local up axis at the ship; with the ship straight below, this
        // gives atan(−∞) − 90 = −180.
        var deltaAngleZ = (Mathf.Atan(deltaVector.y / deltaVector.x) * Mathf.Rad2Deg) + (deltaVector.x >= 0 ? -90 : 90);
        trans.eulerAngles = new Vector3(0, 0, deltaAngleZ);
    }
}
