/*
 * Holds where and in which direction a weapon spawns bullets, and the base bullet behaviour. Shoot
 * records which side fired, charges the overheat bar for ship shots, adds the direction and parent
 * angles to the rotation, hands the bullet to SetBulletParent and starts the movement coroutine.
 * The coroutine steps the bullet every 0.05 s and destroys it once it is outside the stage.
 * Subclasses override Shoot or ShootCoroutine to change this flow.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class BulletSpawn {
	public Vector2 point;
	[BitMask(typeof(ShotDirection))] public ShotDirection direction;
}

public class BulletController : MonoBehaviour {
	public bool shotByShip;
	[Header("pixel/s")] public int speed;
	[Header("Hits/shot")] public int hitValue;
	[Header("Overheat Percent")] public int overheatIncreaseValue;
	[Header("Shot Sound")] public AudioClip shotSound;
	
	protected RectTransform trans;

	protected void Awake() {
		trans = GetComponent<RectTransform>();
	}
	
	public void OnTriggerEnter2D(Collider2D col) {
		if (WasExecutorFriendTouched(col)) return;
		Destroy(gameObject);
	}

	private bool WasExecutorFriendTouched(Component col) {
		// && binds tighter than ||, so a ship bullet ignores the player's ship and an opponent
		// bullet ignores opponents; any other collider destroys the bullet.
		return col.GetComponent<SpaceShipController>() != null && shotByShip || col.GetComponent<OpponentController>() != null && !shotByShip;
	}
	
	public virtual void Shoot(ShotDirection direction, bool shotByShip, float parentAngleDelta = 0) {
		this.shotByShip = shotByShip;
		if(shotByShip) Singleton<OverheatBar>.Instance.UpdateOverheatValue(overheatIncreaseValue);
		PrepareBullet(direction, parentAngleDelta);
		
		Singleton<StageView>.Instance.SetBulletParent(this);
		StartCoroutine(ShootCoroutine());
	}

	protected void PrepareBullet(ShotDirection direction, float parentAngleDelta) {
		// Angles are added to the current z rotation, so the prefab's own rotation, the direction
		// angle and the parent delta all combine.
		trans.eulerAngles += new Vector3(0, 0, Opponent.GetAngleByDirection(direction));
		
		CorrectAngle(parentAngleDelta);
	}

	private void CorrectAngle(float angle) {
		trans.eulerAngles += new Vector3(0, 0, angle);
	}

	protected virtual IEnumerator ShootCoroutine() {
		while (true) {
			yield return new WaitForSeconds(0.05f);
			if (!Singleton<StageView>.Instance.IsInside(trans)) Destroy(gameObject);
			// speed is per second and each step is 0.05 s, so a speed of 200 moves the bullet 10
			// units along its rotated up axis per step.
			trans.position += 0.05f * transform.TransformDirection(Vector3.up * speed);
		}
	}

	public bool HasOverheatValue() {
		return overheatIncreaseValue > 0;
	}
}
