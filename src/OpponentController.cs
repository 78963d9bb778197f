/*
 * Base behaviour for opponent prefabs. Awake caches the RectTransform and the starting z angle,
 * and Start launches the animation, the shooting loop and the stealth tint, so SetOpponentData
 * must run before the first frame. A spawner injects movement by setting an action and settings
 * and then calling StartMoving, or StartMovingToSpawnPoint, which walks to the spawn point first.
 * Hits from the ship lower the remaining hits, and reaching zero records stats, spawns an
 * explosion and a possible drop, and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class OpponentController : MonoBehaviour
{
    public OpponentType type;
    [SerializeField]
    private bool isBoss;
    [System.NonSerialized]
    public Opponent opponent;
    public Texture2D photo;
    [System.NonSerialized]
    public Vector2 targetPosition;
    [SerializeField]
    protected UIAnimator movementAnimator;
    [SerializeField]
    protected List<BulletSpawn> bulletSpawns;
    [SerializeField]
    private BulletController bullet;
    [SerializeField]
    private AudioSource bulletSoundSource;
    [SerializeField]
    private ExplosionType explosionType;
    protected RectTransform trans;
    private OpponentMovementActions.MovementAction movementAction;
    private OpponentMovementSettings movementSettings;
    private OpponentDesignCreator.SpawnPointData spawnPointData;
    /// <summary>
    /// Holds the prefab's starting z rotation, so that angle deltas are measured from the designed
    /// pose.
    /// </summary>
    private float initialAngleValue;

    protected virtual void Awake()
    {
        trans = GetComponent<RectTransform>();
        bulletSoundSource.volume = OptionsData.effectsVolume;
        initialAngleValue = trans.eulerAngles.z;
    }

    void Start()
    {
        if (movementAnimator != null)
        {
            movementAnimator.Animate();
        }
        StartCoroutine(ShootingCoroutine());
        ActivateStealthMode();
    }

    #region Static Opponent Methods
    public bool IsStatic()
    {
        // Static means neither an action nor settings is set; a spawner that sets only one of them
        // gets false.
        return movementAction == null && movementSettings == null;
    }
    #endregion

    #region Opponent Data
    public void SetOpponentData(OpponentData opponentData)
    {
        // Every instance works on the Opponent returned by GetCopy, and all hit and shooting logic
        // below reads it.
        opponent = opponentData.GetCopy();
    }

    public float GetWidth()
    {
        return trans.rect.width;
    }

    public float GetHeight()
    {
        return trans.rect.height;
    }
    #endregion

    #region Physics
    /// <summary>
    /// Enemy bullets are ignored. Touching the ship's body counts as 1 hit. An opponent already at
    /// 0 hits left takes no further hit, so a second bolt in the same frame does not kill it again.
    /// </summary>
    public virtual void OnTriggerEnter2D(Collider2D col)
    {
        if (!WasTouchedByShip(col) || opponent.hitsToKillRemaining <= 0) return;
        opponent.hitsToKillRemaining -= GetHitValue(col);
        Singleton<DevTestController>.Instance.playerData.bulletsHit++;
        if (opponent.hitsToKillRemaining <= 0) DestroyOpponent();
    }

    private bool WasTouchedByShip(Component col)
    {
        var bulletContr = col.GetComponent<BulletController>();
        // && binds tighter than ||, so a bullet counts only if shotByShip is set, while the ship's
        // own collider counts regardless.
        return bulletContr != null && bulletContr.shotByShip || col.GetComponent<SpaceShipController>() != null;
    }

    private int GetHitValue(Component col)
    {
        var bulletContr = col.GetComponent<BulletController>();
        // Any non-bullet contact, which is the ship's body, is worth 1; a bullet brings its own
        // hitValue.
        return bulletContr == null ? 1 : bulletContr.hitValue;
    }
    #endregion

    #region On Opponent Destroy
    private void DestroyOpponent()
    {
        UpdateStats();
        Explosion.GenerateExplosion(explosionType, trans.localPosition, GetExplosionRadius());
        Singleton<DropSystem>.Instance.TryToDropItem(Singleton<DevTestController>.Instance.GetNextStage().GetNextWave().dropChance, trans.localPosition);
        Destroy(gameObject);
    }

    private float GetExplosionRadius()
    {
        // Uses the larger side of the size; for example, 80×120 gives 120.
        return trans.sizeDelta.x >= trans.sizeDelta.y ? trans.sizeDelta.x : trans.sizeDelta.y;
    }

    private void UpdateStats()
    {
        Singleton<DevTestController>.Instance.playerData.currentXP += opponent.XPGained;
        Singleton<DevTestController>.Instance.playerData.opponentsKilled++;
        if (isBoss) Singleton<DevTestController>.Instance.playerData.bossesKilled++;
    }
    #endregion

    #region Movement
    public void SetMovementAction(OpponentMovementActions.MovementAction movementAction)
    {
        this.movementAction = movementAction;
    }

    public void SetMovementSettings(OpponentMovementSettings settings)
    {
        movementSettings = settings;
    }

    public OpponentMovementSettings GetMovementSettings()
    {
        return movementSettings;
    }

    public virtual void StartMoving()
    {
        StartCoroutine(MovementCoroutine());
    }

    private IEnumerator MovementCoroutine()
    {
        // This is set once, when movement begins, and it requires the settings to have been
        // supplied.
        movementSettings.moveDeltaTime = Time.smoothDeltaTime;
        while (true)
        {
            yield return new WaitForSeconds(Time.smoothDeltaTime);
            Move(ref movementSettings, Time.smoothDeltaTime);
        }
    }

    public void Move(ref OpponentMovementSettings settings, float modifier)
    {
        // Static opponents have no action, so calling Move on them throws.
        if (movementAction == null) throw new System.NullReferenceException("Movement action does not exist.");
        movementAction(
            trans,
            modifier * opponent.speed,
            ref settings
        );
    }
    #endregion

    #region Shooting Behaviour
    protected virtual IEnumerator ShootingCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(GetCorrectShootDeltaTime());
            if (opponent.IsOverheated())
            {
                yield return StartCoroutine(opponent.CooldownCoroutine());
            }
            if (!Singleton<StageView>.Instance.IsInside(trans)) continue;
            if (IsShipInRange())
            {
                Shoot();
            }
        }
    }

    protected float GetCorrectShootDeltaTime()
    {
        if (opponent.continuousFire && IsShipInRange())
        {
            // As a side effect, while continuous fire is on and the ship is in range, every call
            // charges 0.05 s of overheat, matching the fixed 0.05 s interval it returns.
            opponent.UpdateOverheatTimeLeft(.05f);
        }
        return opponent.continuousFire ? .05f : Random.Range(opponent.minWaitTimeToShoot, opponent.maxWaitTimeToShoot);
    }

    protected bool IsShipInRange()
    {
        var shipTrans = Singleton<StageView>.Instance.GetSpaceShipTrans();
        if (shipTrans == null) return false;
        // The ship is in range if Opponent.IsShipInRange accepts any spawn direction with the
        // current angle delta; if there is no ship, this is false.
        return bulletSpawns.Any(bs => Opponent.IsShipInRange(shipTrans, trans, bs.direction, GetAngleDelta()));
    }

    protected virtual void Shoot()
    {
        // Mothership children have this flag set, so they fly without firing.
        if (opponent.shootingDisabled) return;
        bulletSpawns.ForEach(bulletSpawn => CreateBulletAndShoot(bulletSpawn, bullet));
        PlayShotSound(bullet);
    }

    protected void CreateBulletAndShoot(BulletSpawn bulletSpawn, BulletController bullet)
    {
        var newBullet = Instantiate(bullet);
        newBullet.transform.SetParent(trans);
        newBullet.transform.localPosition = bulletSpawn.point;
        // The spawn point is a local offset on the opponent, and the angle delta is passed along
        // with the direction.
        newBullet.Shoot(bulletSpawn.direction, false, GetAngleDelta());
    }

    private float GetAngleDelta()
    {
        // For example, a prefab placed at 180° that is now at 210° gives 30.
        return trans.eulerAngles.z - initialAngleValue;
    }

    protected void PlayShotSound(BulletController bullet)
    {
        if (!gameObject.activeSelf) return;
        bulletSoundSource.clip = bullet.shotSound;
        // The clip is assigned even when the source is disabled; only Play is skipped.
        if (!bulletSoundSource.enabled) return;
        bulletSoundSource.Play();
    }
    #endregion

    #region Spawning Behaviour
    public void SetSpawnPointData(OpponentDesignCreator.SpawnPointData data)
    {
        spawnPointData = data;
    }

    public bool HasSpawnPointData()
    {
        return spawnPointData != null;
    }

    public virtual void StartMovingToSpawnPoint()
    {
        StartCoroutine(MoveToSpawnPointCoroutine(Time.smoothDeltaTime));
    }

    protected IEnumerator MoveToSpawnPointCoroutine(float modifier)
    {
        movementSettings.moveDeltaTime = Time.smoothDeltaTime;
        while (!spawnPointData.IsInPosition(
            targetPosition: targetPosition, 
            transPosition: trans.localPosition, 
            threshold: modifier * opponent.speed)
        )
        {
            yield return new WaitForSeconds(Time.smoothDeltaTime);
            // Each step moves by modifierX and modifierY times modifier × speed; for example, a
            // speed of 100, a modifier of 0.02 and a modifierX of 1 move x by 2.
            trans.localPosition += new Vector3(
                spawnPointData.modifierX * modifier * opponent.speed, 
                spawnPointData.modifierY * modifier * opponent.speed,
                0
            );
        }
        // Arriving hands over to regular movement, and subclasses add more behaviour after it by
        // overriding StartMovingToSpawnPoint.
        StartMoving();
    }

    public Vector2 GetSpawnPoint()
    {
        return spawnPointData.spawnPointPosition;
    }

    #endregion

    #region Stealth Mode
    public bool HasSpawnData()
    {
        return spawnPointData != null;
    }
    
    public void ActivateStealthMode()
    {
        if (!opponent.stealthMode) return;
        var color = GetComponent<Image>().color;
        // Keeps the colour and sets alpha to 50/255, which is about 20% opacity.
        GetComponent<Image>().color = new Color(color.r, color.g, color.b, 50f / 255f);
    }
    #endregion
}
