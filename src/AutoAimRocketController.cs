/*
 * Flies a rocket at the opponent nearest the ship. If no target can be found, it falls back to the
 * base rocket's straight, timed flight. With a target, a coroutine runs every 0.05 s: it turns the
 * rocket toward the target, steps it forward, and explodes it once it is close enough or no target
 * remains. The trigger callback records whether the last collider touched was an opponent, which
 * stops retargeting after a hit.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class AutoAimRocketController : RocketController {
    private OpponentController targetOpponent;

    private bool targetHit;

    public void OnTriggerEnter2D(Collider2D col) {
        // Overwritten on every trigger entry, so a later non-opponent contact sets it back to
        // false.
        targetHit = col.GetComponent<OpponentController>() != null;
    }

    public override void Shoot(ShotDirection direction, bool shotByShip, float parentAngleDelta = 0) {
        this.shotByShip = shotByShip;

        PrepareBullet(direction, parentAngleDelta);
        Singleton<StageView>.Instance.SetBulletParent(this);

        // Leaves targetOpponent unchanged when no opponents are active.
        SetTargetOpponent();
        if (targetOpponent == null) {
            base.Shoot(direction, shotByShip, parentAngleDelta);
        }
        else {
            StartCoroutine(ShootCoroutine());
        }
    }

    private void SetTargetOpponent() {
        if (Singleton<StageView>.Instance.GetActiveOpponentsCount() == 0) {
            return;
        }

        var spaceShipPosition = Singleton<StageView>.Instance.GetSpaceShipTrans().position;

        // Picks the opponent closest to the ship, not to the rocket. For example, with opponents 3
        // and 5 units from the ship, the one at 3 is chosen.
        targetOpponent = Singleton<StageView>
            .Instance
            .GetActiveOpponents()
            .Where(opp => opp != null)
            .OrderBy(opp => (opp.transform.position - spaceShipPosition).sqrMagnitude)
            .First();
    }

    protected override IEnumerator ShootCoroutine() {
        while (true) {
            yield return new WaitForSeconds(0.05f);
            if (!Singleton<StageView>.Instance.IsInside(trans)) {
                Destroy(gameObject);
            }

            MoveTowardsOpponentPosition();

            if (CanExplode()) {
                Explode();
                break;
            }
        }
    }

    private void MoveTowardsOpponentPosition() {
        SetCorrectAngle();
        // Moves 0.05 × speed along the rocket's facing per tick, which matches the 0.05 s wait.
        trans.position += 0.05f * transform.TransformDirection(Vector3.up * speed);
    }

    private void SetCorrectAngle() {
        if (targetOpponent == null) {
            return;
        }

        var dir = (Vector2)(targetOpponent.transform.localPosition - trans.localPosition);
        // Atan covers only -90..90 degrees, so the ±90 offset chooses the side and turns the
        // rocket's up axis toward the target. A target to the right, dir (1,0), gives 0 - 90 =
        // -90; one to the left gives 0 + 90 = 90.
        var angle = Mathf.Atan(dir.y / dir.x) * Mathf.Rad2Deg + (dir.x >= 0 ? -90 : 90);

        trans.eulerAngles = new Vector3(0, 0, angle);
    }

    private bool CanExplode() {
        if (targetOpponent == null && !targetHit) {
            SetTargetOpponent();
        }

        // Explodes when the squared distance is under 2·(h/2)². For example, height 20 gives a
        // threshold of 200, which is a distance of about 14.1.
        return targetOpponent == null ||
               (targetOpponent.transform.localPosition - trans.localPosition).sqrMagnitude <
               2 * Mathf.Pow((trans.rect.height / 2), 2);
    }
}
