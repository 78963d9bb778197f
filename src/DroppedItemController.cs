/*
 * Visual pickup spawned by DropSystem. Awake caches its own RectTransform and that of its first
 * child, the part that spins. It also hands the serialized sprites to the UIAnimator, which skips
 * building its own when the counts match. Initialize must come before StartFallingDown.
 * StartFallingDown starts the animation, an endless spin and one movement coroutine: it homes on
 * the active ship when the magnet perk value is 1 and otherwise falls straight down until it
 * leaves the stage and is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DroppedItemController : MonoBehaviour
{
    [SerializeField]
    private Image icon;
    [SerializeField]
    private UIAnimator animator;
    [SerializeField]
    private List<Sprite> animationSprites;
    private RectTransform trans;
    private RectTransform shieldTrans;
    private Item item;

    private void Awake()
    {
        trans = GetComponent<RectTransform>();
        // Child 0 is the transform rotated by RotateShieldCoroutine.
        shieldTrans = transform.GetChild(0).GetComponent<RectTransform>();
        animator.SetPreloadedSprites(animationSprites);
    }

    public void Initialize(Item item)
    {
        this.item = item;
        // Builds a sprite over the whole photo texture with a centred pivot; the tint comes from
        // item.color.
        icon.sprite = Sprite.Create(item.photo, new Rect(0.0f, 0.0f, item.photo.width, item.photo.height),
                new Vector2(0.5f, 0.5f));
        icon.color = item.color;
    }

    public Item GetItem()
    {
        return item;
    }

    public void StartFallingDown(float speed)
    {
        animator.Animate();
        StartCoroutine(RotateShieldCoroutine());
        // The perk is read once, here; only the value 1 selects homing, and any other value
        // selects falling.
        StartCoroutine(Singleton<DevTestController>.Instance.playerData.activePerks.droppedItemMagnetPerk == 1 ?
            MoveToShipCoroutine(speed) : FallDownCoroutine(speed));
    }

    private IEnumerator RotateShieldCoroutine()
    {
        while(true)
        {
            // Turns 9 degrees every 0.05 s, about 180 degrees per second, for as long as the
            // object lives.
            yield return new WaitForSeconds(0.05f);
            shieldTrans.Rotate(0, 0, 9);
        }
    }

    private IEnumerator FallDownCoroutine(float speed)
    {
        while(true)
        {
            yield return new WaitForSeconds(0.05f);
            // Leaving the stage destroys the object, which also ends its coroutines once the
            // destruction takes effect.
            if (!StageView.Instance.IsInside(trans))
            {
                Destroy(gameObject);
            }
            // Moves 0.05 × speed units every 0.05 s, about speed units per second: a speed of 200
            // gives steps of 10.
            trans.localPosition -= new Vector3(0, 0.05f * speed);
        }
    }

    private IEnumerator MoveToShipCoroutine(float speed)
    {
        while (true)
        {
            yield return new WaitForSeconds(0.05f);
            // If the ship is gone, the item switches to plain falling for good; this coroutine
            // ends and homing never resumes.
            if(!ShipExists())
            {
                StartCoroutine(FallDownCoroutine(speed));
                yield break;
            }
            MoveToShip(speed);
        }
    }

    private bool ShipExists()
    {
        return StageView.Instance.GetActiveSpaceShip() != null;
    }

    private void MoveToShip(float speed, float modifier = 0.05f)
    {
        SpaceShipController spaceShip = StageView.Instance.GetActiveSpaceShip();
        if(spaceShip == null) { return; }

        // The direction is normalized in world space, so every step is 0.05 × speed long whatever
        // the distance to the ship.
        Vector3 direction = (spaceShip.transform.position - trans.position).normalized;
        trans.position += new Vector3(modifier * direction.x * speed, modifier * direction.y * speed);
    }
}
