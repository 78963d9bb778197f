using UnityEngine;

/// <summary>
/// A blast sized by its radius. Once played it goes back to the stage's preloaded effects.
/// </summary>
public class Explosion : Effect
{
    [SerializeField]
    private float duration = 0.5f;

    public static void GenerateExplosion(ExplosionType type, Vector2 position, float radius)
    {
        switch (type)
        {
            case ExplosionType.NORMAL: Singleton<EffectSpawner>.Instance.SpawnExplosion(position, radius); break;
            case ExplosionType.GIANT: Singleton<EffectSpawner>.Instance.SpawnGiantExplosion(position, radius); break;
            case ExplosionType.SHATTER: Singleton<EffectSpawner>.Instance.SpawnShatterExplosion(position, radius); break;
            case ExplosionType.FRAG: Singleton<EffectSpawner>.Instance.SpawnFragExplosion(position, radius); break;
        }
    }

    public void Explode(float radius)
    {
        SetRadius(radius);
        SetTimeout(duration);
    }

    protected override void Remove()
    {
        ReturnToStage();
    }
}

/// <summary>
/// The kinds are told apart by class, because preloaded effects are looked up by their exact type.
/// </summary>
public class GiantExplosion : Explosion { }

public class ShatterExplosion : Explosion { }

public class FragExplosion : Explosion { }
