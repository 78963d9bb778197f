using UnityEngine;

/// <summary>
/// Crosses the stage in its direction. The ship's bullets wear it down, and it explodes when its
/// hits run out. Touching the ship is handled by SpaceShipController.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class Asteroid : Effect
{
    public enum AsteroidMoveDirection
    {
        DOWN, DOWN_LEFT, DOWN_RIGHT, LEFT, RIGHT, UP, UP_LEFT, UP_RIGHT
    }

    private float radius;
    private float speed;
    private Vector3 direction;
    private int hitsToDestroy;
    private bool hasEnteredStage;

    /// <summary>
    /// Resets everything, since a preloaded asteroid may have flown before.
    /// </summary>
    public void Launch(AsteroidInfo info)
    {
        radius = info.radius;
        speed = info.speed;
        direction = GetDirectionVector(info.direction);
        hitsToDestroy = info.hitsToDestroy;
        hasEnteredStage = false;
        SetRadius(radius);
    }

    private static Vector3 GetDirectionVector(AsteroidMoveDirection direction)
    {
        switch (direction)
        {
            case AsteroidMoveDirection.DOWN: return new Vector3(0, -1);
            case AsteroidMoveDirection.DOWN_LEFT: return new Vector3(-1, -1).normalized;
            case AsteroidMoveDirection.DOWN_RIGHT: return new Vector3(1, -1).normalized;
            case AsteroidMoveDirection.LEFT: return new Vector3(-1, 0);
            case AsteroidMoveDirection.RIGHT: return new Vector3(1, 0);
            case AsteroidMoveDirection.UP: return new Vector3(0, 1);
            case AsteroidMoveDirection.UP_LEFT: return new Vector3(-1, 1).normalized;
            default: return new Vector3(1, 1).normalized;
        }
    }

    private void Update()
    {
        transform.localPosition += direction * (speed * Time.deltaTime);

        // An asteroid may start outside the stage, so it leaves only after it has been inside.
        if (Singleton<StageView>.Instance.IsInside(GetComponent<RectTransform>()))
            hasEnteredStage = true;
        else if (hasEnteredStage)
            Remove();
    }

    /// <summary>
    /// Only the ship's bullets count, each with its hit value, and only while hits are left, so a
    /// second bolt in the same frame does not explode it again. Rockets call this directly with
    /// their own collider.
    /// </summary>
    public void OnTriggerEnter2D(Collider2D col)
    {
        var bullet = col.GetComponent<BulletController>();
        if (bullet == null || !bullet.shotByShip || hitsToDestroy <= 0) return;
        hitsToDestroy -= bullet.hitValue;
        if (hitsToDestroy <= 0) Explode();
    }

    private void Explode()
    {
        Singleton<EffectSpawner>.Instance.SpawnExplosion(transform.localPosition, radius);
        Singleton<DevTestController>.Instance.playerData.asteroidsDestroyed++;
        Remove();
    }

    protected override void Remove()
    {
        ReturnToStage();
    }
}
