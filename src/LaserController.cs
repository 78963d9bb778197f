/*
 * Instead of travelling, the laser is stretched from its shooter to the top or bottom stage edge
 * and removes itself about one frame later. Shoot follows the base flow, but it reads the parent's
 * RectTransform before SetBulletParent runs, because the beam length is measured from the
 * shooter's edge. It also sizes the beam image and the collider before the short coroutine starts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LaserController : BulletController {
	[SerializeField] private RawImage beam;
	[SerializeField] private Color beamColor;
	[SerializeField] private BoxCollider2D beamCollider;

	private float singleTileHeight;
	private ShotDirection laserDirection;
	private RectTransform parentTrans;
	
	private void Awake() {
		base.Awake();
		
		// The unstretched height counts as one texture tile, used to repeat the beam texture
		// rather than stretch it.
		singleTileHeight = trans.rect.height;
	}
	
	public override void Shoot(ShotDirection direction, bool shotByShip, float parentAngleDelta = 0) {
		this.shotByShip = shotByShip;
		if(shotByShip) Singleton<OverheatBar>.Instance.UpdateOverheatValue(overheatIncreaseValue);
		laserDirection = direction;
		
		parentTrans = trans.parent.GetComponent<RectTransform>();
		
		PrepareBullet(direction, parentAngleDelta);
		PrepareLaser();
		
		Singleton<StageView>.Instance.SetBulletParent(this);
		StartCoroutine(ShootCoroutine());
	}
	
	private void PrepareLaser() {
		RectTransform stageTrans = Singleton<StageView>.Instance.GetTrans();
		
		float bounds = laserDirection == ShotDirection.DOWN ? 
			Utilities.GetBottomEdgePosition(stageTrans, false) :
			Utilities.GetTopEdgePosition(stageTrans, false);
		
		// This is the distance from the shooter's facing edge (its centre ± half its height) to
		// the stage edge; e.g. an edge at 500 and a shooter centred at 100 with height 40 firing
		// up gives |500 − 120| = 380.
		float beamHeight = Mathf.Abs(bounds - (parentTrans.position.y + GetDirectionModifier() * parentTrans.rect.height / 2));
		
		PrepareBeam(beamHeight);
		PrepareCollider(beamHeight);
	}

	private float GetDirectionModifier() {
		return laserDirection == ShotDirection.DOWN ? -1 : 1;
	}

	private void PrepareBeam(float beamHeight) {
		trans.sizeDelta = new Vector2(trans.sizeDelta.x, beamHeight);
		// The v extent equals beamHeight in tiles; e.g. 380 / 20 gives 19 repeats along the beam.
		beam.uvRect = new Rect(0, 0, 1, beamHeight / singleTileHeight);
		beam.color = beamColor;
	}

	private void PrepareCollider(float beamHeight) {
		beamCollider.size = new Vector2(beamCollider.size.x, beamHeight);
		// A half-height offset makes the collider span from the origin to beamHeight along the
		// beam.
		beamCollider.offset = new Vector2(beamCollider.offset.x, beamHeight / 2);
	}
	
	protected override IEnumerator ShootCoroutine() {
		// The beam exists for roughly one frame, long enough for its trigger to register contacts.
		yield return new WaitForSeconds(Time.smoothDeltaTime);
		Destroy(gameObject);
	}
}
