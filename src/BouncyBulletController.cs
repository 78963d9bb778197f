/*
 * Moves like the base bullet, but when it leaves the stage it turns back instead of being
 * destroyed, until bouncesCount runs out.
 */
using System.Collections;
using UnityEngine;

public class BouncyBulletController : BulletController {
	[SerializeField] private int bouncesCount;

	protected override IEnumerator ShootCoroutine() {
		while (true) {
			yield return new WaitForSeconds(0.05f);
			if (!Singleton<StageView>.Instance.IsInside(trans)) BounceBullet();
			trans.position += 0.05f * transform.TransformDirection(Vector3.up * speed);
		}
	}
	
	private void BounceBullet() {
		if (bouncesCount == 0) Destroy(gameObject);
		// A z angle that is a multiple of 90 is reversed by 180; any other angle is turned by 90.
		trans.eulerAngles -= new Vector3(0, 0, (int)trans.eulerAngles.z % 90 == 0 ? 180 : 90);
		bouncesCount--;
	}
}
