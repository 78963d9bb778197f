/*
 * Gives the movement animator its preloaded sprites in Awake, after the base setup has run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OvalAlienController : OpponentController
{
    [SerializeField]
    private List<Sprite> preloadedSprites;

    protected override void Awake()
    {
        base.Awake();
        movementAnimator.SetPreloadedSprites(preloadedSprites);
    }
}
