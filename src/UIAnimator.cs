/*
 * Flip-book animation for a UI Image. Animate checks that a time and at least one texture are set,
 * then builds sprites from the textures unless a list of equal length is already there, from
 * SetPreloadedSprites or an earlier run. It then starts one coroutine that shows each sprite for
 * time divided by the sprite count. That coroutine either plays the list once and runs the
 * callback, or loops while the object is active. Optional resizing scales the Image by each new
 * texture's size relative to the previous one, and AbortAnimation stops the most recently started
 * coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIAnimator : MonoBehaviour
{
    [SerializeField, Header("Remember to put sprites in correct order!")]
    List<Texture2D> sprites;
    [SerializeField, Header("Image Component")]
    Image image;
    [SerializeField, Header("Animation time")]
    float time;
    [SerializeField, Header("Infinite animation")]
    bool infiniteAnimation;

    Vector2 previousSizeDelta;
    IEnumerator activeCoroutine;
    List<Sprite> preloadedSprites;

    public void Animate(bool changeDimensions = false, Action toExecute = null)
    {
        // Both checks throw before anything starts when the inspector values are unset.
        if (time == 0) { throw new NullReferenceException("Set animation time before starting the animation."); }
        if (sprites.Count == 0) { throw new NullReferenceException("Choose animation sprites before starting the animation."); }
        if (!AllSpritesPreloaded()) { PreloadSprites(); }

        StartCorrectCoroutine(changeDimensions, toExecute);
    }

    private bool AllSpritesPreloaded()
    {
        // Only the count is compared, so sprites set from elsewhere are reused as long as their
        // number matches the textures.
        return preloadedSprites != null && preloadedSprites.Count == sprites.Count;
    }

    public void PreloadSprites()
    {
        preloadedSprites = new List<Sprite>();
        foreach (Texture2D texture in sprites)
        {
            preloadedSprites.Add(PreloadSprite(texture));
        }
    }

    private Sprite PreloadSprite(Texture2D sprite)
    {
        return Sprite.Create(sprite, new Rect(0.0f, 0.0f, sprite.width, sprite.height),
                new Vector2(0.5f, 0.5f));
    }

    private void StartCorrectCoroutine(bool changeDimensions, Action toExecute)
    {
        // Only the latest coroutine is kept; calling Animate again leaves an earlier one running
        // and out of reach of AbortAnimation.
        activeCoroutine = infiniteAnimation ? StartInfiniteAnimationCoroutine(changeDimensions, toExecute) :
            StartAnimationCoroutine(changeDimensions, toExecute);
        StartCoroutine(activeCoroutine);
    }

    private IEnumerator StartInfiniteAnimationCoroutine(bool changeDimensions, Action toExecute)
    {
        // A time of 1 with 4 sprites gives 0.25 s per frame, one full cycle per second.
        float deltaTime = time / sprites.Count;
        int spriteNo = 0;

        while (gameObject.activeSelf)
        {
            LoadNewSprite(spriteNo++, changeDimensions);

            // Wraps back to the first sprite after the last, so frames repeat 0, 1, 2, 3, 0 and so
            // on.
            if (spriteNo >= sprites.Count)
            {
                spriteNo = 0;
            }

            yield return new WaitForSeconds(deltaTime);
        }

        if (toExecute != null)
        {
            toExecute();
        }
    }

    private IEnumerator StartAnimationCoroutine(bool changeDimensions, Action toExecute)
    {
        float deltaTime = time / sprites.Count;
        int spriteNo = 0;

        // Each sprite is shown once; the callback runs one frame time after the last sprite
        // appears.
        while (spriteNo < sprites.Count)
        {
            LoadNewSprite(spriteNo++, changeDimensions);

            yield return new WaitForSeconds(deltaTime);
        }

        if (toExecute != null)
        {
            toExecute();
        }
    }

    private void LoadNewSprite(int spriteNo, bool changeDimensions)
    {
        // Indexes the preloaded list, whose length matches sprites after Animate's check.
        Sprite newSprite = preloadedSprites[spriteNo];

        if (changeDimensions)
        {
            ChangeImageDimensions(newSprite.texture);
        }

        image.sprite = newSprite;
    }

    private void ChangeImageDimensions(Texture2D texture)
    {
        // On the first resize, the previous size is this texture's own, so the ratio is 1 and the
        // first frame keeps the Image's size.
        if(previousSizeDelta == Vector2.zero)
        {
            SetInitialSizeDelta(texture);
        }

        // Scales by the change in texture size: going from a 64×64 texture to a 128×64 one doubles
        // the Image width and keeps its height.
        float ratioX = texture.width / previousSizeDelta.x;
        float ratioY = texture.height / previousSizeDelta.y;
        previousSizeDelta = new Vector2(texture.width, texture.height);

        image.rectTransform.sizeDelta = new Vector2(image.rectTransform.sizeDelta.x * ratioX,
            image.rectTransform.sizeDelta.y * ratioY);
    }

    private void SetInitialSizeDelta(Texture2D texture)
    {
        previousSizeDelta = new Vector2(texture.width, texture.height);
    }

    public void AbortAnimation()
    {
        // Does nothing when no animation was started or it was already aborted; the Image keeps
        // its last sprite.
        if(activeCoroutine == null) { return; }

        StopCoroutine(activeCoroutine);
        activeCoroutine = null;
    }

    #region Sprite preloading
    /// <summary>
    /// The list counts as preloaded only if it has as many entries as the texture list.
    /// </summary>
    public void SetPreloadedSprites(List<Sprite> preloadedSprites)
    {
        this.preloadedSprites = preloadedSprites;
    }

    public List<Sprite> GetPreloadedSprites()
    {
        return preloadedSprites;
    }
    #endregion
}
