/*
 * A bullet that flies like the base bullet for distanceToSpread. It then replaces itself with one
 * child bullet per configured direction, fired from its current position and owned by the same
 * side.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpreadBulletController : BulletController {
	[BitMask(typeof(ShotDirection))]
	[SerializeField] private List<ShotDirection> spreadBulletDirections;
	[SerializeField] private float distanceToSpread;
	[SerializeField] private BulletController bullet;

	public override void Shoot(ShotDirection direction, bool shotByShip, float parentAngleDelta = 0) {
		base.Shoot(direction, shotByShip, parentAngleDelta);

		StartCoroutine(WaitAndSpreadBulletCoroutine(shotByShip));
	}
	
	private IEnumerator WaitAndSpreadBulletCoroutine(bool shotByShip) {
		// The delay is distance over speed; e.g. 100 units at a speed of 200 splits the bullet
		// after 0.5 s.
		yield return new WaitForSeconds(distanceToSpread / speed);
		SpreadBullets(shotByShip);
	}

	private void SpreadBullets(bool shotByShip) {
		foreach (var direction in spreadBulletDirections) {
			CreateBulletAndShoot(direction, shotByShip);
		}
		Destroy(gameObject);
	}

	private void CreateBulletAndShoot(ShotDirection direction, bool shotByShip) {
		BulletController spreadBullet = Instantiate(bullet);
		// Each child gets the same parent and local position, so it starts where this bullet
		// splits.
		spreadBullet.transform.SetParent(trans.parent);
		spreadBullet.transform.localPosition = trans.localPosition;
		// The clone's overheat value is zeroed before Shoot, so the split does not charge the
		// overheat bar a second time.
		spreadBullet.overheatIncreaseValue = 0;
		spreadBullet.Shoot(direction, shotByShip);
	}
}
