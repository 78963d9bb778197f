/*
 * Keeps a child opponent turned toward the player's ship: after the base movement starts, a
 * coroutine re-aims the transform every 0.02 seconds for as long as the object lives.
 */
using UnityEngine;
using System.Collections;
public class AlienChildController : OpponentController
{
    public override void StartMoving()
    {
        base.StartMoving();
        StartFacingToSpaceShip();
    }

    private void StartFacingToSpaceShip()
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
        // The ±90 offset makes the local up axis point at the ship: with the ship straight to the
        // right this gives atan(0) − 90 = −90, and straight to the left it gives +90.
        var deltaAngleZ = (Mathf.Atan(deltaVector.y / deltaVector.x) * Mathf.Rad2Deg) + (deltaVector.x >= 0 ? -90 : 90);
        trans.eulerAngles = new Vector3(0, 0, deltaAngleZ);
    }
}
