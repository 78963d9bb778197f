/*
 * Adds death-wish bullets to an opponent: when a hit brings its remaining hits to zero or below,
 * one inspector-set bullet is fired from each death-wish spawn point.
 */
using System.Collections.Generic;
using UnityEngine;

public class F5Controller : OpponentController
{
    [SerializeField]
    private BulletController deathWishBullet;
    [SerializeField]
    private List<BulletSpawn> deathWishBulletSpawns;

    public override void OnTriggerEnter2D(Collider2D col)
    {
        // Already dead: the death-wish bullets were fired once.
        if (opponent.hitsToKillRemaining <= 0) return;
        base.OnTriggerEnter2D(col);
        // This is checked after the base handler has applied the hit.
        if (opponent.hitsToKillRemaining <= 0) DestroyOpponent();
    }

    private void DestroyOpponent()
    {
        ShootDeathWishBullets();
    }

    private void ShootDeathWishBullets()
    {
        deathWishBulletSpawns.ForEach(bulletSpawn => CreateBulletAndShoot(bulletSpawn, deathWishBullet));
    }
}
