/*
 * Replaces the rocket's area damage with a burst of bullets. On explosion it shows the
 * giant-explosion effect, fires one new copy of the bullet prefab for each listed direction, and
 * then destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletSpreadRocketController : RocketController {
    [BitMask(typeof(ShotDirection))]
    [SerializeField]
    private List<ShotDirection> spreadBulletDirections;

    [SerializeField]
    private BulletController bullet;

    protected override void Explode() {
        Singleton<EffectSpawner>.Instance.SpawnGiantExplosion(trans.localPosition, damageDistance);
        SpreadBullets(shotByShip);
        Destroy(gameObject);
    }

    private void SpreadBullets(bool shotByShip) {
        foreach (var direction in spreadBulletDirections) {
            CreateBulletAndShoot(direction, shotByShip);
        }
    }

    private void CreateBulletAndShoot(ShotDirection direction, bool shotByShip) {
        // Each copy takes the rocket's parent and local position, so the spread starts where the
        // rocket burst, and it keeps the rocket's shooter flag.
        var bullet = Instantiate(this.bullet);
        bullet.transform.SetParent(trans.parent);
        bullet.transform.localPosition = trans.localPosition;
        bullet.Shoot(direction, shotByShip, 0);
    }
}
