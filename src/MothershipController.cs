/*
 * Turns the opponent into a spawner. Its shooting loop skips the range check, and while a ship is
 * active each bullet spawn point produces a child opponent instead of a bullet. Each child is the
 * database prefab for childData's type, parented to the mothership, given the child data, set to
 * track the ship and barred from shooting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MothershipController : OpponentController
{
    [SerializeField]
    private OpponentData childData;

    [Header("Space Ship Tracking Movement Data")]
    [SerializeField]
    private OpponentMovementSettingsData childMovementData;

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
            Shoot();
        }
    }

    protected override void Shoot()
    {
        if (Singleton<StageView>.Instance.GetActiveSpaceShip() == null) return;
        bulletSpawns.ForEach(bulletSpawn => CreateChildAndShoot(bulletSpawn, Singleton<OpponentDatabase>.Instance.GetOpponentByType(childData.type)));
    }

    protected void CreateChildAndShoot(BulletSpawn bulletSpawn, OpponentController child)
    {
        var newChild = Instantiate(child);
        newChild.transform.SetParent(trans);
        newChild.transform.localPosition = bulletSpawn.point;
        // Data and settings are set before StartMoving, because its coroutine reads the movement
        // settings and the opponent's speed.
        SetChildData(newChild);
        Singleton<StageView>.Instance.PlaceOpponent(newChild);
        newChild.StartMoving();
    }

    private void SetChildData(OpponentController newChild)
    {
        newChild.SetOpponentData(childData);
        newChild.SetMovementAction(OpponentMovementActions.GetActionByType(OpponentMovementType.SPACE_SHIP_TRACKING));
        // The settings are copied so that the children do not share one settings object.
        newChild.SetMovementSettings(OpponentMovementSettings.Copy(childMovementData.settings));
        newChild.opponent.shootingDisabled = true;
    }
}
