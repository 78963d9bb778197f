/*
 * Builds enemy bullets, the opponent prefabs with their data assets, the movement settings and
 * both stages, then hands them to OpponentDatabase and StageDatabase under root. FillStages runs
 * from Fill after holder is set, because every prefab here is a Node placed under it. The data
 * assets from OpponentAsset and Moves are ScriptableObject instances shared by reference, so every
 * design that reuses childData, blueLazorData or lobsterData sees the changes made to them. Of the
 * two Python texts, WelcomeScript is one wave's script, and StageEvents is a library that other
 * wave scripts pull in through their import line and that WriteScriptFiles writes to disk.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The opponents and the two stages. Between them the waves use every design type, spawn side,
/// movement type and opponent controller, a safe zone, a track change, a frozen design, drop
/// chances, an asteroid rain and wave event scripts. Positions are local to the stage container,
/// 1920x1080 centred on (0, 0), with the stage margins at (100, 100) and the ship starting at
/// (0, -400).
/// </summary>
public static partial class Content
{
    /// <summary>
    /// Shared by the wave event scripts through `#unity_import Lib/stage_events.py`. Output printed
    /// later, from a delayed action, is not captured, so those lines log directly.
    /// </summary>
    private const string StageEvents = @"import UnityEngine
import DevTestController
import EffectSpawner
import StageView

def current_wave():
    stage = DevTestController.Instance.GetNextStage()
    return stage.GetNextWave() if stage else None

def warn(title, message):
    EffectSpawner.Instance.SpawnFloatingText(UnityEngine.Vector2(0.0, 200.0), title, message, 2.0)

def start_asteroid_rain():
    current_wave().GenerateAsteroidRains()
    warn('WARNING', 'Asteroid rain incoming')
    print('Asteroid rain started')

def release_frozen_when_alone():
    wave = current_wave()
    def alone():
        return current_wave() is not wave or StageView.Instance.GetActiveOpponentsCount() <= 1
    def release(arg):
        if current_wave() is not wave:
            return
        for info in wave.GetFrozenOpponentsInfo():
            StageView.Instance.LoadOpponents(info.preloadedOpponents, info.design, False)
            for created in info.preloadedOpponents:
                created.controller.StartMoving()
        warn('REINFORCEMENTS', 'The frozen squad wakes up')
        UnityEngine.Debug.Log('Frozen opponents released')
    DevTestController.Instance.WaitUntilConditionIsTrueAndExecute(0.01, release, alone)
    print('Frozen opponents wait for the last one standing')
";

    /// <summary>
    /// The event script of the first wave in stage one: it adds 100 credits to the player data,
    /// shows a floating text 200 above the centre for 3.0, and prints a line.
    /// </summary>
    private const string WelcomeScript = @"import UnityEngine
import DevTestController
import EffectSpawner
DevTestController.Instance.playerData.IncreaseCreditsAccount(100)
EffectSpawner.Instance.SpawnFloatingText(UnityEngine.Vector2(0.0, 200.0), 'WELCOME BONUS', '100 CR for showing up', 3.0)
print('Welcome bonus: 100 CR')
";

    private static void FillStages(GameObject root)
    {
        // Every enemy bullet adds 0 heat; the bouncy one flies at 350 and has a bouncesCount of 2.
        var bouncyBullet = Bullet<BouncyBulletController>("Bouncy Bullet", 12, 12, 350, 1, 0).Set("bouncesCount", 2);
        // The homing bullet is the slowest at 250, with a moveForwardDistanceDelta of 400.
        var homingBullet = Bullet<AutoAimBulletController>("Homing Bullet", 12, 12, 250, 1, 0).Set("moveForwardDistanceDelta", 400f);
        // The same 10x24 size as the blaster, but moving at 400 instead of 1200.
        var enemyBullet = Bullet<BulletController>("Enemy Bullet", 10, 24, 400, 1, 0);

        // Opponents that face down fire from 45 below their centre, just past the lower edge of an
        // 80-high body at -40.
        var tribase = Opponent<OpponentController>(OpponentType.TRIBASE, "Tribase", 80, 80, enemyBullet, ExplosionType.NORMAL, Spawn(0, -45, DOWN));
        var oval = Opponent<OvalAlienController>(OpponentType.OVAL_ALIEN, "Oval Alien", 80, 80, bouncyBullet, ExplosionType.NORMAL, Spawn(0, -45, DOWN));
        // The animator steps through the two textures every 0.6 and loops, and preloadedSprites
        // holds sprites made from those same textures.
        var ovalFrames = Frames("Oval Alien 1", "Oval Alien 2");
        oval.Set("movementAnimator", Animator(oval.gameObject, oval.GetComponent<Image>(), 0.6f, true, ovalFrames))
            .Set("preloadedSprites", Sprites(ovalFrames));
        var cannon = Opponent<GreenCannonController>(OpponentType.GREEN_CANNON, "Green Cannon", 80, 80, enemyBullet, ExplosionType.NORMAL, Spawn(0, -45, DOWN))
            .Set("recoilIterations", 6);
        // The Spiker is 70x70, so its gun sits at -40, right on its lower edge; it fires homing
        // bullets and shatters on death.
        var spiker = Opponent<SpikerController>(OpponentType.SPIKER, "Spiker", 70, 70, homingBullet, ExplosionType.SHATTER, Spawn(0, -40, DOWN))
            .Set("rotationSpeed", 90f);
        // The 100x100 spikes node is larger than the body, is a child of the spiker and starts
        // inactive.
        var spikes = Node("Spikes", 100, 100, spiker.transform);
        spikes.gameObject.SetActive(false);
        spiker.Set("spikes", spikes);
        // The F5's death-wish shots use the ordinary enemy bullet and leave diagonally from 30 on
        // either side of centre.
        var f5 = Opponent<F5Controller>(OpponentType.F5, "F5", 80, 80, enemyBullet, ExplosionType.FRAG, Spawn(0, -45, DOWN))
            .Set("deathWishBullet", enemyBullet)
            .Set("deathWishBulletSpawns", new List<BulletSpawn> { Spawn(-30, -45, DOWN_LEFT), Spawn(30, -45, DOWN_RIGHT) });
        // The mothership is 200x120 with a 160x96 box, has two guns 60 on either side of centre
        // and a giant explosion, and is marked as the boss.
        var mothership = Opponent<MothershipController>(OpponentType.ALIEN_MOTHERSHIP, "Alien Mothership", 200, 120, enemyBullet, ExplosionType.GIANT, Spawn(-60, -70, DOWN), Spawn(60, -70, DOWN))
            .Set("isBoss", true);
        // Children face the ship, so their guns point up, towards it; they never fire, though.
        var child = Opponent<AlienChildController>(OpponentType.ALIEN_CHILD, "Alien Child", 40, 40, enemyBullet, ExplosionType.NORMAL, Spawn(0, 25, UP));
        // The Petadeath fires UP from 45 above its centre.
        var petadeath = Opponent<PetadeathController>(OpponentType.PETADEATH, "Petadeath", 80, 80, enemyBullet, ExplosionType.NORMAL, Spawn(0, 45, UP));
        // Four guns, one on each side, each 45 from the centre and pointing away from it.
        var verdorex = Opponent<VerdorexController>(OpponentType.VERDOREX, "Verdorex", 80, 80, enemyBullet, ExplosionType.SHATTER,
                Spawn(0, -45, DOWN), Spawn(0, 45, UP), Spawn(-45, 0, LEFT), Spawn(45, 0, RIGHT))
            .Set("rotationSpeed", 60f);
        var blueLazor = Opponent<BlueLazorController>(OpponentType.BLUE_LAZOR, "Blue Lazor", 80, 80, enemyBullet, ExplosionType.NORMAL, Spawn(0, -45, DOWN));
        // The RD's death-wish shots are bouncy bullets sent left, right and down.
        var rd = Opponent<RDController>(OpponentType.RD, "RD", 80, 80, enemyBullet, ExplosionType.FRAG, Spawn(0, -45, DOWN))
            .Set("deathWishBullet", bouncyBullet)
            .Set("deathWishBulletSpawns", new List<BulletSpawn> { Spawn(-45, 0, LEFT), Spawn(45, 0, RIGHT), Spawn(0, -45, DOWN) });
        var lobster = Opponent<SpaceLobsterController>(OpponentType.SPACE_LOBSTER, "Space Lobster", 90, 90, enemyBullet, ExplosionType.NORMAL, Spawn(-30, -50, DOWN), Spawn(30, -50, DOWN));

        // Built before the database so the mothership can take it; the last wave of stage two
        // reuses this same asset for its child grid.
        var tracking = Moves(new OpponentMovementSettings { type = OpponentMovementType.SPACE_SHIP_TRACKING });
        // After the name come hits to kill, speed, shortest and longest wait to shoot, and XP;
        // equal waits of 5 leave no range. The mothership and the child grid in stage two share
        // this asset.
        var childData = OpponentAsset(OpponentType.ALIEN_CHILD, "Alien Child", 1, 100, 5, 5, 5);
        mothership.Set("childData", childData).Set("childMovementData", tracking);

        // One prefab for each OpponentType used in this file, twelve in all.
        Find<OpponentDatabase>(root).Set("opponents", new List<OpponentController>
        {
            tribase, oval, cannon, spiker, f5, mothership, child, petadeath, verdorex, blueLazor, rd, lobster
        });

        // Moves wraps each settings record in a ScriptableObject named after its type, for example
        // "HORIZONTAL".
        var horizontal = Moves(new OpponentMovementSettings { type = OpponentMovementType.HORIZONTAL });
        var vertical = Moves(new OpponentMovementSettings { type = OpponentMovementType.VERTICAL, moveBottom = true });
        // In every setting below, each remaining-length field starts equal to its delta, here 60
        // and 60.
        var sawToothHor = Moves(new OpponentMovementSettings
        {
            type = OpponentMovementType.SAWTOOTH_HOR, moveSawToothTop = true, moveSawToothDelta = 60, moveSawToothLengthLeft = 60
        });
        var sawToothVer = Moves(new OpponentMovementSettings
        {
            type = OpponentMovementType.SAWTOOTH_VER, moveBottom = true, moveSawToothTop = true, moveSawToothDelta = 60, moveSawToothLengthLeft = 60
        });
        var circle = Moves(new OpponentMovementSettings
        {
            type = OpponentMovementType.CIRCLE, moveCircleClockwise = true, moveCircleRadius = 120
        });
        // Sandglass has two deltas, 100 vertical and 150 horizontal, each with its remaining
        // length starting full.
        var sandglass = Moves(new OpponentMovementSettings
        {
            type = OpponentMovementType.SANDGLASS, moveSandglassHorizontal = true, moveSandglassDelta = 100, moveSandglassLengthLeft = 100,
            moveSandglassHorizontalDelta = 150, moveSandglassHorizontalLengthLeft = 150
        });
        // SURPRISE sets a speed modifier of 3 over a faster-move length of 200.
        var surprise = Moves(new OpponentMovementSettings
        {
            type = OpponentMovementType.SURPRISE, moveBottom = true, moveSurpriseBorderDelta = 100, moveSurpriseBorderLengthLeft = 100,
            moveSurpriseSpeedModifier = 3, moveSurpriseFasterMoveDelta = 200, moveSurpriseFasterMoveLengthLeft = 200
        });
        // The border spans x -800 to 800 and y 0 to 400, which is inside the stage's upper half,
        // since that half reaches y 540; the minimum distance to the ship is 300 and the time
        // delta is 2.
        var teleport = Moves(new OpponentMovementSettings
        {
            type = OpponentMovementType.TELEPORT, moveTeleportBorder = new Rect(-800, 0, 1600, 400), moveTeleportMinDistanceToShip = 300,
            moveTeleportDeltaTime = 2, moveTeleportTimeLeft = 2
        });
        var square = Moves(new OpponentMovementSettings
        {
            type = OpponentMovementType.SQUARE, moveBottom = true, moveSquareDelta = 150, moveSquareLengthLeft = 150, moveSquareHorizontalModifier = 1
        });

        // Kept in variables because the loop below changes them and stage two's grids use these
        // same assets.
        var blueLazorData = OpponentAsset(OpponentType.BLUE_LAZOR, "Blue Lazor", 4, 150, 1, 2, 30);
        var lobsterData = OpponentAsset(OpponentType.SPACE_LOBSTER, "Space Lobster", 4, 200, 1, 2, 35);
        foreach (var data in new[] { blueLazorData, lobsterData })
        {
            data.opponent.continuousFire = true;
            // The chained assignment sets both overheatTime and overheatTimeLeft to 0.5.
            data.opponent.overheatTime = data.opponent.overheatTimeLeft = 0.5f;
            data.opponent.cooldownTime = 3;
        }
        // Of the two, only the lobster gets stealthMode.
        lobsterData.opponent.stealthMode = true;

        // Stage one awards 200 credits and preloads no asteroids, since none of its waves has a
        // rain. Its second wave puts a safe zone at (0, -300), 100 above where the ship starts.
        var firstStage = StageAsset(1, "First Contact", 200, 0, new[]
        {
            new Wave
            {
                // Three Tribases in one row with no spawn side; the drop chances are 30, 0 and 0
                // for low, medium and high.
                designs = new List<OpponentDesign>
                {
                    Grid(OpponentAsset(OpponentType.TRIBASE, "Tribase", 2, 150, 2, 4, 10), horizontal, OpponentSpawnSide.NONE, -260, 200, 3)
                },
                dropChance = Drops(30, 0, 0),
                eventScript = Script("Welcome", WelcomeScript)
            },
            new Wave
            {
                safeZoneEnabled = true,
                safeZonePosition = new Vector2(0, -300),
                designs = new List<OpponentDesign>
                {
                    Grid(OpponentAsset(OpponentType.OVAL_ALIEN, "Oval Alien", 2, 200, 2, 4, 15), sawToothHor, OpponentSpawnSide.LEFT, -600, 250, 2),
                    Grid(OpponentAsset(OpponentType.GREEN_CANNON, "Green Cannon", 3, 200, 1.5f, 3, 20), square, OpponentSpawnSide.RIGHT, 300, 150, 2)
                },
                dropChance = Drops(50, 20, 0)
            },
            new Wave
            {
                track = AudioClip.Create("Danger Track", 44100, 2, 44100, false),
                designs = new List<OpponentDesign>
                {
                    new OpponentDesign
                    {
                        // Four Spikers set in a circle of radius 120, the same radius their circle
                        // movement uses; the F5 row next to them has speed 0 and is a static grid.
                        type = OpponentDesignType.CIRCLE, data = OpponentAsset(OpponentType.SPIKER, "Spiker", 2, 150, 4, 6, 20),
                        movementSettingsData = circle, spawnSide = OpponentSpawnSide.TOP, horizontalMargin = -500, verticalMargin = 150,
                        radius = 120, opponentsCount = 4
                    },
                    StaticGrid(OpponentAsset(OpponentType.F5, "F5", 3, 0, 2, 4, 25), 400, -150, 3)
                },
                dropChance = Drops(40, 20, 10)
            },
            new Wave
            {
                designs = new List<OpponentDesign>
                {
                    Single(OpponentAsset(OpponentType.ALIEN_MOTHERSHIP, "Alien Mothership", 20, 120, 3, 5, 100), horizontal, OpponentSpawnSide.TOP, 0, 300)
                },
                dropChance = Drops(0, 50, 50)
            }
        });

        // Stage two preloads 3 asteroids, the number of rocks in its first wave's rain, and awards
        // 300.
        var secondStage = StageAsset(2, "Alien Nest", 300, 3, new[]
        {
            new Wave
            {
                // The script in this wave calls start_asteroid_rain, which generates the rains of
                // the current wave and then shows a warning.
                designs = new List<OpponentDesign>
                {
                    Grid(OpponentAsset(OpponentType.PETADEATH, "Petadeath", 3, 250, 2, 3, 25), vertical, OpponentSpawnSide.BOTTOM, -800, 200, 2),
                    Grid(OpponentAsset(OpponentType.VERDOREX, "Verdorex", 3, 150, 2, 4, 25), sawToothVer, OpponentSpawnSide.TOP, 500, 200, 2)
                },
                dropChance = Drops(40, 10, 0),
                eventScript = Script("Asteroid Rain", "#unity_import Lib/stage_events.py\nstart_asteroid_rain()"),
                asteroidRainGenerators = new List<AsteroidRainGenerator>
                {
                    new AsteroidRainGenerator
                    {
                        // The rocks start at y 640 and 700, above the stage's top edge at 540; two
                        // fall straight down and the one at x 800 moves down-left.
                        asteroids = new List<AsteroidInfo>
                        {
                            Rock(-500, 640, Asteroid.AsteroidMoveDirection.DOWN),
                            Rock(400, 700, Asteroid.AsteroidMoveDirection.DOWN),
                            Rock(800, 640, Asteroid.AsteroidMoveDirection.DOWN_LEFT)
                        }
                    }
                }
            },
            new Wave
            {
                designs = new List<OpponentDesign>
                {
                    Grid(blueLazorData, sandglass, OpponentSpawnSide.NONE, -400, 250, 2),
                    Frozen(Grid(OpponentAsset(OpponentType.RD, "RD", 3, 150, 2, 4, 30), surprise, OpponentSpawnSide.NONE, 200, 250, 2))
                },
                dropChance = Drops(40, 20, 10),
                eventScript = Script("Reinforcements", "#unity_import Lib/stage_events.py\nrelease_frozen_when_alone()")
            },
            new Wave
            {
                designs = new List<OpponentDesign>
                {
                    Grid(lobsterData, teleport, OpponentSpawnSide.RIGHT, 200, 250, 2),
                    Grid(childData, tracking, OpponentSpawnSide.LEFT, -700, 300, 3)
                },
                dropChance = Drops(30, 30, 30)
            }
        });

        Find<StageDatabase>(root).Set("stagesData", new List<StageData> { firstStage, secondStage });
    }

    //--------------------------- builders ---------------------------

    private static T Opponent<T>(OpponentType type, string name, float width, float height, BulletController bullet, ExplosionType explosion, params BulletSpawn[] spawns) where T : OpponentController
    {
        // Opponent bodies use Body's 80 % box, so an 80x80 opponent collides through 64x64.
        var obj = Body(name, width, height);
        // The spawns are copied into a new list, and each opponent gets its own AudioSource for
        // its shots.
        var opponent = obj.AddComponent<T>()
            .Set("bulletSpawns", spawns.ToList())
            .Set("bullet", bullet)
            .Set("bulletSoundSource", obj.AddComponent<AudioSource>())
            .Set("explosionType", explosion);
        opponent.type = type;
        opponent.photo = Art(name);
        return opponent;
    }

    private static OpponentData OpponentAsset(OpponentType type, string name, int hits, float speed, float minWaitToShoot, float maxWaitToShoot, int xp)
    {
        var data = ScriptableObject.CreateInstance<OpponentData>();
        data.name = name;
        data.type = type;
        // hitsToKillRemaining starts equal to hitsToKill, so a new record counts as undamaged.
        data.opponent = new Opponent
        {
            name = name, hitsToKill = hits, hitsToKillRemaining = hits, speed = speed,
            minWaitTimeToShoot = minWaitToShoot, maxWaitTimeToShoot = maxWaitToShoot, XPGained = xp
        };
        return data;
    }

    private static OpponentMovementSettingsData Moves(OpponentMovementSettings settings)
    {
        var data = ScriptableObject.CreateInstance<OpponentMovementSettingsData>();
        data.name = settings.type.ToString();
        data.settings = settings;
        return data;
    }

    /// <summary>
    /// One row of columns opponents; the margins move the row from the stage margins.
    /// </summary>
    private static OpponentDesign Grid(OpponentData data, OpponentMovementSettingsData moves, OpponentSpawnSide side, float x, float y, int columns)
    {
        // rowsCount is fixed at 1, so a grid holds exactly columns opponents; Grid(..., 3) gives
        // three.
        return new OpponentDesign
        {
            type = OpponentDesignType.GRID, data = data, movementSettingsData = moves, spawnSide = side,
            horizontalMargin = x, verticalMargin = y, columnsCount = columns, rowsCount = 1
        };
    }

    /// <summary>
    /// A centred row that does not move; y moves it down from the top margin.
    /// </summary>
    private static OpponentDesign StaticGrid(OpponentData data, float x, float y, int columns)
    {
        // No movement settings or spawn side are set.
        return new OpponentDesign
        {
            type = OpponentDesignType.STATIC_GRID, data = data, horizontalMargin = x, verticalMargin = y,
            columnsCount = columns, rowsCount = 1
        };
    }

    private static OpponentDesign Single(OpponentData data, OpponentMovementSettingsData moves, OpponentSpawnSide side, float x, float y)
    {
        return new OpponentDesign
        {
            type = OpponentDesignType.SINGLE, data = data, movementSettingsData = moves, spawnSide = side,
            horizontalMargin = x, verticalMargin = y
        };
    }

    private static OpponentDesign Frozen(OpponentDesign design)
    {
        // This changes the design it is given and returns it, so it can wrap a Grid call inline.
        // The RD row in stage two is the one that uses it; its Reinforcements script waits until
        // the wave changes or at most one active opponent remains, and then, if the wave has not
        // changed, loads the frozen opponents and starts them moving.
        design.freezeAtStart = true;
        return design;
    }

    private static DropChance Drops(int low, int medium, int high)
    {
        // Arguments are in the order low, medium, high.
        return new DropChance { lowLevelChance = low, mediumLevelChance = medium, highLevelChance = high };
    }

    private static AsteroidInfo Rock(float x, float y, Asteroid.AsteroidMoveDirection direction)
    {
        // Every rock has radius 40, speed 150 and takes 3 hits.
        return new AsteroidInfo { position = new Vector2(x, y), radius = 40, speed = 150, direction = direction, hitsToDestroy = 3 };
    }

    private static StageData StageAsset(int id, string name, int award, int asteroids, Wave[] waves)
    {
        foreach (var wave in waves)
        {
            // A wave without generators gets an empty list instead of null, and a wave that lists
            // its own keeps them.
            wave.asteroidRainGenerators = wave.asteroidRainGenerators ?? new List<AsteroidRainGenerator>();
        }
        var data = ScriptableObject.CreateInstance<StageData>();
        data.name = name;
        // Each stage gets a one-second stereo track and a 1920x1080 background named after it,
        // plus fixed preload counts of 4 explosions and 2 of each other kind; only the asteroid
        // count is passed in.
        return data.Set("stage", new Stage
        {
            id = id, name = name, track = AudioClip.Create(name + " Track", 44100, 2, 44100, false),
            background = Art(name + " Background", 1920, 1080), stageClearCreditsAward = award,
            preloadedEffectsInfo = new PreloadedEffectsInfo
            {
                asteroidsAmount = asteroids, explosionsAmount = 4, giantExplosionsAmount = 2,
                shatterExplosionsAmount = 2, fragExplosionsAmount = 2
            },
            waves = waves.ToList()
        });
    }
}
