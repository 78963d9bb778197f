/*
 * Plays a recoil after every shot, nudging the transform along y once every 0.01 seconds for
 * recoilIterations steps.
 */
using UnityEngine;
using System.Collections;

public class GreenCannonController : OpponentController
{
    [SerializeField]
    private int recoilIterations;
    protected override void Shoot()
    {
        base.Shoot();
        StartCoroutine(RecoilCoroutine());
    }

    private IEnumerator RecoilCoroutine()
    {
        var recoilTimes = 0;

        while (true)
        {
            yield return new WaitForSeconds(.01f);
            // With recoilIterations set to 6, steps 1–3 raise y by 1 and steps 4–6 lower it, so
            // the cannon ends where it started.
            var moveBackward = ++recoilTimes <= recoilIterations / 2;
            Recoil(moveBackward);
            if (recoilTimes == recoilIterations) yield break;
        }
    }

    private void Recoil(bool moveBackward)
    {
        trans.localPosition -= new Vector3(0, moveBackward ? -1 : 1, 0);
    }
}
