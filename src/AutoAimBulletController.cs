/*
 * Turns a bullet toward the player's ship every 0.05 s and then moves it along its rotated up
 * axis. It stops turning for good once it comes within moveForwardDistanceDelta of the ship, or
 * while there is no active ship. It is destroyed when it leaves the stage.
 */
using System.Collections;
using UnityEngine;

public class AutoAimBulletController : BulletController {
	[SerializeField] private float moveForwardDistanceDelta;
	
	private bool moveForward;
	
	protected override IEnumerator ShootCoroutine() {
		while (true) {
			yield return new WaitForSeconds(0.05f);
			if (!Singleton<StageView>.Instance.IsInside(trans)) Destroy(gameObject);
			
			if (!HasToMoveForward()) {
				SetCorrectAngle();
			}
			trans.position += 0.05f * transform.TransformDirection(Vector3.up * speed);
		}
	}

	private bool HasToMoveForward() {
		return Singleton<StageView>.Instance.GetActiveSpaceShip() == null || moveForward;
	}

	private void SetCorrectAngle() {
		Vector2 selfSpaceShipDistance = Singleton<StageView>.Instance.GetSpaceShipTrans().localPosition - trans.localPosition;
		// Squared lengths are compared, so no square root is needed. Once this is true it stays
		// true, because SetCorrectAngle is not called again.
		moveForward = selfSpaceShipDistance.sqrMagnitude < Mathf.Pow(moveForwardDistanceDelta, 2);
		// Atan of y/x only covers ±90°, so the ±90 shift by the sign of x turns it into a z
		// rotation that points the up axis at the ship; e.g. a ship straight to the right (x>0,
		// y=0) gives 0 − 90 = −90.
		float angle = Mathf.Atan(selfSpaceShipDistance.y / selfSpaceShipDistance.x) * Mathf.Rad2Deg + (selfSpaceShipDistance.x < 0 ? 90 : -90);
		
		trans.eulerAngles = new Vector3(0, 0, angle);
	}
}
