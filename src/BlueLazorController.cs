/*
 * Fires in bursts. When the ship is in range, a burst shoots every GetCorrectShootDeltaTime
 * seconds until the summed intervals reach overheatTime, and only then does the outer loop wait
 * and check again.
 */
using UnityEngine;
using System.Collections;

public class BlueLazorController : OpponentController
{
    protected override IEnumerator ShootingCoroutine()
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
                yield return StartCoroutine(ContinuousShootCoroutine());
            }
        }
    }

    private IEnumerator ContinuousShootCoroutine()
    {
        var shootTime = 0f;
        while (shootTime < opponent.overheatTime)
        {
            yield return new WaitForSeconds(GetCorrectShootDeltaTime());
            // This is a second call, so with non-continuous fire it adds a fresh random interval.
            // With continuous fire at 0.05 and an overheatTime of 1, a burst is 20 shots.
            shootTime += GetCorrectShootDeltaTime();
            Shoot();
            if (!IsShipInRange())
            {
                opponent.UpdateOverheatTimeLeft(GetCorrectShootDeltaTime());
            }
        }
    }
}
