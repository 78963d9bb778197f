/*
 * A rocket whose image fades and whose damage drops in step with it as it flies. Instead of
 * exploding, it simply disappears.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PulseBulletController : RocketController {
	[SerializeField] private Image pulseBulletImage;
	
	public override void Shoot(ShotDirection direction, bool shotByShip, float parentAngleDelta = 0) {
		base.Shoot(direction, shotByShip, parentAngleDelta);
		
		StartCoroutine(RunPulseBulletOutCoroutine());
	}

	protected override void Explode() {
		Destroy(gameObject);
	}
	
	private IEnumerator RunPulseBulletOutCoroutine() {
		int startHitValue = hitValue;
		while (true) {
			// There are sixteen steps per moveDistance/speed, each lowering alpha by 16/255.
			// hitValue is truncated to alpha times the starting value; e.g. a start value of 10 at
			// alpha 0.5 gives 5.
			yield return new WaitForSeconds(moveDistance / speed / 16);
			pulseBulletImage.color -= new Color32(0, 0, 0, 16);
			hitValue = (int)(pulseBulletImage.color.a * startHitValue);
		}
	}
}
