/*
 * Shoots in bursts while the ship is in range. Each burst fires every GetCorrectShootDeltaTime
 * seconds until the summed intervals reach overheatTime, and then the outer loop resumes its
 * cooldown and range checks.
 */
using UnityEngine;
using System.Collections;

public class SpaceLobsterController : OpponentController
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
            // Each call here can charge overheat while the ship is in range. With continuous fire,
            // a 0.05 s step and an overheatTime of 2 give a 40-shot burst.
            shootTime += GetCorrectShootDeltaTime();
            Shoot();
            if (!IsShipInRange())
            {
                opponent.UpdateOverheatTimeLeft(GetCorrectShootDeltaTime());
            }
        }
    }
}
