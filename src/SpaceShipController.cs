/*
 * Drives the player's ship. Activate must run before input is handled, since it caches the
 * components, copies the ship stats and reads the perks that the coroutines use. Each OnEnable
 * starts polling coroutines for movement, shooting and the shield. A newly clicked arrow key
 * starts a coroutine that moves and clamps the ship while the key is held. Shooting spawns one
 * bullet per spawn point, gated by the overheat bar and, for the secondary weapon, by the ammo
 * indicator. Contacts collect items, blow the ship up, or take down an active shield.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpaceShipController : MonoBehaviour {
	public SpaceShipType type;
	/// <summary>
	/// Filled by InitializeShipInfo from shipData.GetCopy(); the movement steps read their speeds
	/// from it.
	/// </summary>
	[NonSerialized] public SpaceShip ship;
	public Texture2D photo;
	
	[SerializeField] private UIAnimator leftTurningAnimator;
	[SerializeField] private UIAnimator rightTurningAnimator;
	[SerializeField] private RectTransform engineFlamesContainer;
	[SerializeField] private AudioSource bulletSoundSource;
	[SerializeField] private SpaceShipData shipData;
	
	[Header("Primary Weapon")]
	[SerializeField] private List<BulletSpawn> primaryBulletSpawns;
	[SerializeField] private BulletController primaryBullet;

	[Header("Secondary Weapon")]
	[SerializeField] private List<BulletSpawn> secondaryBulletSpawns;
	[SerializeField] private BulletController secondaryBullet;

	private Image shipImage;
	private RectTransform trans;
	/// <summary>
	/// Non-null while a shield is up; it blocks enemy and asteroid kills and stops a second shield
	/// from being raised.
	/// </summary>
	private Effect defenceEffect;
	/// <summary>
	/// Multiplies every movement step; it starts from the movement perk and can be replaced through
	/// SetMovementModifier.
	/// </summary>
	private float movementModifier;
	private Sprite preloadedPhoto;
	private bool destroyed;
	
	/// <summary>
	/// Runs on every enable, and Unity stops coroutines when the object is disabled, so re-enabling
	/// starts fresh coroutines.
	/// </summary>
	private void OnEnable() {
		ActivateCoroutines();
	}

	public void Activate() {
		trans = GetComponent<RectTransform>();
		
		InitializeShipInfo();
		
		shipImage = GetComponent<Image>();
		movementModifier = Singleton<DevTestController>.Instance.playerData.activePerks.shipMovementPerk;
		bulletSoundSource.volume = OptionsData.effectsVolume;
		PreloadSprites();
	}

	private void ActivateCoroutines() {
		StartCoroutine(MovementCoroutine());
		StartCoroutine(ShootingCoroutine());
		StartCoroutine(ActivateShieldCoroutine());
	}

	private void PreloadSprites() {
		// Builds the idle sprite once so SetDefaultShipPhoto can restore it after a turn without
		// creating a new sprite.
		preloadedPhoto = Sprite.Create(photo, new Rect(0, 0, photo.width, photo.height), new Vector2(0.5f, 0.5f));
		leftTurningAnimator.PreloadSprites();
		rightTurningAnimator.PreloadSprites();
	}

	public void InitializeShipInfo() {
		ship = shipData.GetCopy();
	}

	public void OnTriggerEnter2D(Collider2D col) {
		// Items are collected even by an immortal or destroyed ship, because this check comes
		// before the early return.
		if (WasDroppedItemCollected(col)) CollectItem(col.GetComponent<DroppedItemController>());
		// Destroy is deferred, so a ship already destroyed in this step takes no further contact.
		if (Singleton<DevTestController>.Instance.immortalLikeTouristicMeat || destroyed) return;
		// Both checks return false while a shield is up, so a shielded ship is never blown up
		// here.
		if (WasTouchedByEnemy(col) || WasTouchedByAsteroid(col)) BlowShipUp();
		// Only opponents and asteroids take the shield down; enemy bullets that hit a shielded
		// ship are ignored.
		if (WasTouchedByEnemyWithShield(col)) DeactivateShield();
	}

	private bool WasDroppedItemCollected(Component col) {
		return col.GetComponent<DroppedItemController>() != null;
	}

	private bool WasTouchedByEnemy(Component col) {
		if (defenceEffect != null) return false;
		BulletController bullet = col.GetComponent<BulletController>();
		// A bullet counts only if it was not fired by the ship; touching any opponent's body
		// counts as well.
		return bullet != null && !bullet.shotByShip || col.GetComponent<OpponentController>() != null;
	}

	private bool WasTouchedByAsteroid(Component col) {
		return defenceEffect == null && col.GetComponent<Asteroid>() != null;
	}

	private bool WasTouchedByEnemyWithShield(Component col) {
		return defenceEffect != null && (col.GetComponent<OpponentController>() != null || col.GetComponent<Asteroid>() != null);
	}

	private void CollectItem(DroppedItemController droppedItem) {
		Singleton<DevTestController>.Instance.playerData.AddItemToInventory(droppedItem.GetItem());
		Singleton<DropSystem>.Instance.ShowItemCollectedInfo(droppedItem.GetItem());
		Destroy(droppedItem.gameObject);
	}

	private void BlowShipUp() {
		Singleton<EffectSpawner>.Instance.SpawnExplosion(trans.localPosition, 50);
		DestroyShip();
	}
	
	public void DestroyShip() {
		destroyed = true;
		Destroy(gameObject);
		StageLoader.StopNextWaveSwitcherCoroutine();
		
		Singleton<StageView>.Instance.Clear<FloatingText>();
		Singleton<DevTestController>.Instance.playerData.timesDead++;
		Singleton<EffectSpawner>.Instance.SpawnFloatingText(Vector2.zero, "SHIP DESTROYED", "Press Space to continue", 0);
		// The wait runs on StageView, because this object is being destroyed and its own
		// coroutines would stop with it.
		Singleton<StageView>.Instance.StartCoroutine(StageLoader.WaitForSpacePressCoroutine(Singleton<DevTestController>.Instance.GetNextStage()));
	}

	private IEnumerator MovementCoroutine() {
		while (true) {
			// A 0.001 s wait resumes at most once per frame, so this polls roughly every frame.
			yield return new WaitForSeconds(0.001f);
			CheckMovement();
		}
	}

	private void CheckMovement() {
		// Only fresh clicks start a coroutine, so each press starts one move that lasts until the
		// key is released.
		MovementKeys clickedKeys = PressedKeysGetter.GetClickedMovementKeys();
		if ((clickedKeys & MovementKeys.LEFT) != 0) StartCoroutine(MoveLeft());
		if ((clickedKeys & MovementKeys.RIGHT) != 0) StartCoroutine(MoveRight());
		if ((clickedKeys & MovementKeys.UP) != 0) StartCoroutine(MoveUp());
		if ((clickedKeys & MovementKeys.DOWN) != 0) StartCoroutine(MoveDown());
	}

	private IEnumerator MoveLeft() {
		leftTurningAnimator.Animate(false);
		while (PressedKeysGetter.IsHeld(KeyCode.LeftArrow)) {
			yield return new WaitForSeconds(0.01f);
			// Each step moves movementModifier × moveLRSpeed world units, and then ClampObject
			// keeps the ship on the stage; e.g. a modifier of 1.2 and a speed of 5 give 6 units
			// per step. Steps resume at most once per frame, so the speed per second follows the
			// frame rate.
			trans.position -= new Vector3(movementModifier * ship.moveLRSpeed, 0, 0);
			Singleton<StageView>.Instance.ClampObject(trans);
		}
		leftTurningAnimator.AbortAnimation();
		// Restores the idle sprite once the turning animation is aborted.
		SetDefaultShipPhoto();
	}
	
	private IEnumerator MoveRight() {
		rightTurningAnimator.Animate(false);
		while (PressedKeysGetter.IsHeld(KeyCode.RightArrow)) {
			yield return new WaitForSeconds(0.01f);
			trans.position += new Vector3(movementModifier * ship.moveLRSpeed, 0, 0);
			Singleton<StageView>.Instance.ClampObject(trans);
		}
		rightTurningAnimator.AbortAnimation();
		SetDefaultShipPhoto();
	}

	private IEnumerator MoveUp() {
		ShowEngineFlames();
		
		while (PressedKeysGetter.IsHeld(KeyCode.UpArrow)) {
			yield return new WaitForSeconds(0.01f);
			trans.position += new Vector3(0, movementModifier * ship.moveUpSpeed, 0);
			Singleton<StageView>.Instance.ClampObject(trans);
		}
		
		HideEngineFlames();
	}

	private IEnumerator MoveDown() {
		while (PressedKeysGetter.IsHeld(KeyCode.DownArrow)) {
			yield return new WaitForSeconds(0.01f);
			trans.position -= new Vector3(0, movementModifier * ship.moveDownSpeed, 0);
			Singleton<StageView>.Instance.ClampObject(trans);
		}
	}

	private void SetDefaultShipPhoto() {
		shipImage.sprite = preloadedPhoto;
	}

	private void ShowEngineFlames() {
		engineFlamesContainer.gameObject.SetActive(true);
	}
	
	private void HideEngineFlames() {
		engineFlamesContainer.gameObject.SetActive(false);
	}

	private IEnumerator ShootingCoroutine() {
		while (true) {
			// Each weapon is checked every 0.1 s, which allows at most ten volleys per second.
			yield return new WaitForSeconds(0.1f);
			
			if (PressedKeysGetter.IsSpacePressed(true)) Shoot(primaryBullet, primaryBulletSpawns);
			if (PressedKeysGetter.IsShiftPressed(true)) ShootSecondary(secondaryBullet, secondaryBulletSpawns);
		}
	}

	private void Shoot(BulletController bullet, List<BulletSpawn> bulletSpawns) {
		// An overheated bar blocks only bullets that carry an overheat value; a weapon with
		// overheatIncreaseValue 0 still fires.
		if (Singleton<OverheatBar>.Instance.IsOverheated() && bullet.HasOverheatValue()) return;
		foreach (BulletSpawn bulletSpawn in bulletSpawns) {
			// One bullet is fired per spawn point, and each one charges the overheat bar once
			// through its Shoot.
			CreateBulletAndShoot(bullet, bulletSpawn);
		}
		PlayShotSound(bullet);
	}
	
	private void CreateBulletAndShoot(BulletController bullet, BulletSpawn bulletSpawn) {
		BulletController playerBullet = Instantiate(bullet);
		// The bullet is parented to the ship first so the spawn point is read in the ship's local
		// space; Shoot then calls SetBulletParent.
		playerBullet.transform.SetParent(trans);
		playerBullet.transform.localPosition = bulletSpawn.point;
		playerBullet.Shoot(bulletSpawn.direction, true);
		
		Singleton<DevTestController>.Instance.playerData.UpdateBulletsShotValue(1, bullet.HasOverheatValue());
	}
	
	private void PlayShotSound(BulletController bullet) {
		bulletSoundSource.clip = bullet.shotSound;
		bulletSoundSource.Play();
	}

	private void ShootSecondary(BulletController bullet, List<BulletSpawn> bulletSpawns) {
		// The secondary bullet must be a RocketController, or the cast below throws.
		// An overheat that blocks the shot also keeps the ammo and the loading as they are.
		if (!Singleton<SecondaryWeaponAmountIndicator>.Instance.IsReadyToShoot() ||
		    Singleton<OverheatBar>.Instance.IsOverheated() && bullet.HasOverheatValue()) return;
		Shoot(bullet, bulletSpawns);
		// Ammo drops by the number of spawn points, e.g. two pods spend two per volley.
		Singleton<SecondaryWeaponAmountIndicator>.Instance.DecrementAmount(bulletSpawns.Count);
		// The loading time is divided by the cooldown perk, e.g. 3 with a perk of 1.5 gives 2.
		Singleton<SecondaryWeaponAmountIndicator>.Instance.ActivateLoading(((RocketController) bullet).loadingTime / Singleton<DevTestController>.Instance.playerData.activePerks.secondaryWeaponCooldownPerk);
		Singleton<DevTestController>.Instance.playerData.secondaryWeaponItem.amount -= bulletSpawns.Count;
	}

	private IEnumerator ActivateShieldCoroutine() {
		while (true) {
			yield return new WaitForSeconds(0.001f);
			if (CanShieldBeActivated()) ActivateShield();
		}
	}

	private bool CanShieldBeActivated() {
		return defenceEffect == null && Singleton<ShieldIndicator>.Instance.IsLoaded() &&
		       PressedKeysGetter.IsSButtonPressed(false);
	}

	private void ActivateShield() {
		// The recharge value of 30 is divided by the loading perk, e.g. a perk of 2 gives 15.
		Singleton<ShieldIndicator>.Instance.ActivateLoading(30 / Singleton<DevTestController>.Instance.playerData.activePerks.shieldLoadingDurationPerk);
		// The shield lasts 5 times the duration perk, e.g. 10 with a perk of 2.
		defenceEffect = Singleton<EffectSpawner>.Instance.SpawnShield(5 * Singleton<DevTestController>.Instance.playerData.activePerks.shieldDurationPerk);
		// The shield is placed at the ship's origin as a child, so it follows the ship.
		defenceEffect.transform.SetParent(trans);
		defenceEffect.transform.localPosition = Vector2.zero;
	}
	
	private void DeactivateShield() {
		Destroy(defenceEffect.gameObject);
		// Clearing the field lets a new shield be raised once the indicator reports it is loaded
		// again.
		defenceEffect = null;
	}

	public void SetMovementModifier(float modifier) {
		movementModifier = modifier;
	}

	public SpaceShip GetSpaceShipData() {
		// Returns a new GetCopy result rather than the live ship field.
		return shipData.GetCopy();
	}

	public void SetPrimaryWeapon(BulletController primaryBullet) {
		// Takes effect on the next volley, since Shoot reads the field each time.
		this.primaryBullet = primaryBullet;
	}

	public void SetSecondaryWeapon(BulletController secondaryBullet) {
		this.secondaryBullet = secondaryBullet;
	}

	public bool HasOwner() {
		return Singleton<DevTestController>.Instance.playerData.HasShip(type);
	}
}
