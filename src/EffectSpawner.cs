using System.Collections;
using UnityEngine;

/// <summary>
/// Puts effects on the stage: explosions, floating texts, the shield, the safe zone and asteroids,
/// and shakes the camera. Preloaded kinds are taken from the stage being played when it has one
/// left, and made from their prefab otherwise.
/// </summary>
public class EffectSpawner : Singleton<EffectSpawner>
{
    [Header("Explosions")]
    [SerializeField]
    private Explosion explosion;
    [SerializeField]
    private GiantExplosion giantExplosion;
    [SerializeField]
    private ShatterExplosion shatterExplosion;
    [SerializeField]
    private FragExplosion fragExplosion;

    [Header("Other effects")]
    [SerializeField]
    private FloatingText floatingText;
    [SerializeField]
    private Effect shield;
    [SerializeField]
    private Effect safeZone;
    [SerializeField]
    private Asteroid asteroid;

    //---------------- Explosions ------------------------

    public void SpawnExplosion(Vector2 position, float radius)
    {
        SpawnAnyExplosion(explosion, position, radius);
    }

    public void SpawnGiantExplosion(Vector2 position, float radius)
    {
        SpawnAnyExplosion(giantExplosion, position, radius);
    }

    public void SpawnShatterExplosion(Vector2 position, float radius)
    {
        SpawnAnyExplosion(shatterExplosion, position, radius);
    }

    public void SpawnFragExplosion(Vector2 position, float radius)
    {
        SpawnAnyExplosion(fragExplosion, position, radius);
    }

    private void SpawnAnyExplosion<T>(T prefab, Vector2 position, float radius) where T : Explosion
    {
        var newExplosion = GetEffect(prefab);
        Place(newExplosion, position);
        newExplosion.Explode(radius);
    }

    //---------------- Texts ------------------------

    /// <summary>
    /// A timeout of 0 keeps the text until it is destroyed or cleared. The speeds are in units per
    /// second.
    /// </summary>
    public FloatingText SpawnFloatingText(Vector2 position, string title, string message, float timeout = 0, float horizontalSpeed = 0, float verticalSpeed = 0)
    {
        var newText = Instantiate(floatingText);
        Place(newText, position);
        newText.Show(title, message, horizontalSpeed, verticalSpeed);
        newText.SetTimeout(timeout);
        return newText;
    }

    /// <summary>
    /// The countdown must already be running, started by the caller; the text shows what it yields
    /// and goes after timeout seconds, as the countdown ends.
    /// </summary>
    public FloatingText SpawnFloatingText(Vector2 position, string title, int timeout, IEnumerator countdown)
    {
        var newText = SpawnFloatingText(position, title, string.Empty, timeout);
        newText.ShowCountdown(countdown);
        return newText;
    }

    //---------------- Other effects ------------------------

    public Effect SpawnShield(float duration)
    {
        var newShield = Instantiate(shield);
        Singleton<StageView>.Instance.PlaceEffect(newShield);
        newShield.SetTimeout(duration);
        return newShield;
    }

    public void SpawnSafeZone(Vector2 position, float radius, float timeout)
    {
        var newSafeZone = Instantiate(safeZone);
        Place(newSafeZone, position, true);
        newSafeZone.SetRadius(radius);
        newSafeZone.SetTimeout(timeout);
    }

    public void SpawnAsteroid(AsteroidInfo info)
    {
        var newAsteroid = GetEffect(asteroid);
        Place(newAsteroid, info.position);
        newAsteroid.Launch(info);
    }

    public void SpawnCameraShake(float strength, float duration)
    {
        StartCoroutine(CameraShakeCoroutine(strength, duration));
    }

    private IEnumerator CameraShakeCoroutine(float strength, float duration)
    {
        var cameraTrans = Camera.main.transform;
        var startPosition = cameraTrans.position;
        for (var time = 0f; time < duration; time += Time.deltaTime)
        {
            cameraTrans.position = startPosition + new Vector3(Random.Range(-strength, strength), Random.Range(-strength, strength));
            yield return null;
        }
        cameraTrans.position = startPosition;
    }

    //---------------- Preloading ------------------------

    public Effect PreloadAsteroid()
    {
        return Instantiate(asteroid);
    }

    public Effect PreloadExplosion()
    {
        return Instantiate(explosion);
    }

    public Effect PreloadGiantExplosion()
    {
        return Instantiate(giantExplosion);
    }

    public Effect PreloadShatterExplosion()
    {
        return Instantiate(shatterExplosion);
    }

    public Effect PreloadFragExplosion()
    {
        return Instantiate(fragExplosion);
    }

    /// <summary>
    /// The stage being played is the next one to clear, as everywhere else during a stage.
    /// </summary>
    private T GetEffect<T>(T prefab) where T : Effect
    {
        var stage = Singleton<DevTestController>.Instance.GetNextStage();
        var effect = stage != null ? stage.GetPreloadedEffect<T>() : null;
        return effect != null ? effect : Instantiate(prefab);
    }

    private void Place(Effect effect, Vector2 position, bool underShip = false)
    {
        Singleton<StageView>.Instance.PlaceEffect(effect, underShip);
        effect.transform.localPosition = position;
    }
}
