/*
 * A bullet that explodes after a fixed travel time and damages everything within damageDistance.
 * Shoot launches it like a normal bullet and then waits moveDistance / speed seconds, for example
 * 300 / 150 = 2 s. Explode then shows the effect, hits the opponents and asteroids in range, and
 * destroys the rocket.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RocketController : BulletController {
    [Header("Rocket Settings")]
    [SerializeField]
    protected float damageDistance;

    [SerializeField]
    [Tooltip("How many pixels rocket must move to explode")]
    protected float moveDistance;

    public float loadingTime;

    public override void Shoot(ShotDirection direction, bool shotByShip, float parentAngleDelta = 0) {
        base.Shoot(direction, shotByShip, parentAngleDelta);
        StartCoroutine(WaitAndExplodeCoroutine());
    }

    /// <summary>
    /// Touching colliders does nothing here; damage is dealt only in Explode.
    /// </summary>
    public void OnTriggerEnter2D(Collider2D col) { }

    protected IEnumerator WaitAndExplodeCoroutine() {
        yield return new WaitForSeconds(moveDistance / speed);
        Explode();
    }

    /// <summary>
    /// Virtual so that subclasses can replace the damage step.
    /// </summary>
    protected virtual void Explode() {
        Singleton<EffectSpawner>.Instance.SpawnGiantExplosion(trans.localPosition, damageDistance);
        HurtOpponentsInRange();
        HurtAsteroidsInRange();
        Destroy(gameObject);
    }

    private void HurtOpponentsInRange() {
        var opponents = Singleton<StageView>.Instance.GetActiveOpponents();
        foreach (var opp in opponents) {
            if (CanBeHurt(opp)) {
                // Damage is delivered by calling the target's trigger handler directly with this
                // rocket's box collider, as if the two had collided.
                opp.OnTriggerEnter2D(GetComponent<BoxCollider2D>());
            }
        }
    }

    private bool CanBeHurt(Component opp) {
        if (opp == null) {
            return false;
        }

        // Compares squared distances to avoid a square root; a target exactly on the radius counts
        // as in range.
        return (opp.transform.position - trans.position).sqrMagnitude <=
               Mathf.Pow(damageDistance, 2);
    }

    private void HurtAsteroidsInRange() {
        var hits = Singleton<StageView>.Instance.GetEffectsByType<Asteroid>();

        foreach (var opp in hits) {
            if (CanBeHurt(opp)) {
                opp.OnTriggerEnter2D(GetComponent<BoxCollider2D>());
            }
        }
    }
}
