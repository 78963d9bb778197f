/*
 * Builds the game's prefabs and data at run time and hands them to the components it finds under a
 * root object. Fill first points the shared holder field at the prefabs object, because every
 * builder that makes a node without a parent places it there. It then builds bullets, ships,
 * items, achievements, levels, drops and effects, in an order where later steps reuse earlier
 * results, and ends with FillStages for opponents and stages. Most prefabs follow one pattern: a
 * RectTransform node, an Image made from a generated texture named after the object, and a
 * controller set up through chained Set calls. WriteScriptFiles stands apart and only writes the
 * shared wave event library to disk, encrypted.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's data and game prefabs, as the project's assets would hold them: weapons and perks,
/// ships, achievements, levels, drop classes, effects, and the stages with their opponents and wave
/// event scripts (ContentStages.cs). Prefabs go under the inactive holder, so they never run.
/// </summary>
public static partial class Content
{
    /// <summary>
    /// Short aliases so the direction lists below read as compass points; each straight direction
    /// is a single ShotDirection value.
    /// </summary>
    private const ShotDirection UP = ShotDirection.UP;
    private const ShotDirection DOWN = ShotDirection.DOWN;
    private const ShotDirection LEFT = ShotDirection.LEFT;
    private const ShotDirection RIGHT = ShotDirection.RIGHT;
    /// <summary>
    /// A diagonal ORs together a vertical value, DIAGONAL and a horizontal value, so UP_LEFT holds
    /// UP, DIAGONAL and LEFT at once.
    /// </summary>
    private const ShotDirection UP_LEFT = ShotDirection.UP | ShotDirection.DIAGONAL | ShotDirection.LEFT;
    private const ShotDirection UP_RIGHT = ShotDirection.UP | ShotDirection.DIAGONAL | ShotDirection.RIGHT;
    private const ShotDirection DOWN_LEFT = ShotDirection.DOWN | ShotDirection.DIAGONAL | ShotDirection.LEFT;
    private const ShotDirection DOWN_RIGHT = ShotDirection.DOWN | ShotDirection.DIAGONAL | ShotDirection.RIGHT;

    /// <summary>
    /// Fill assigns this before any builder runs, and Node falls back to it whenever no parent is
    /// passed; if a builder ran before Fill, SetParent would get null and the object would end up
    /// at the scene root.
    /// </summary>
    private static Transform holder;

    /// <summary>
    /// root is searched for the components to configure, and prefabs becomes the parent of
    /// everything built; the steps run in dependency order, for example the shard prefab must exist
    /// before the spread shot and the cluster rocket can take it.
    /// </summary>
    public static void Fill(GameObject root, GameObject prefabs)
    {
        // This must come first, because every parentless Node call below, including those in
        // FillStages, reads holder.
        holder = prefabs.transform;

        // The arguments after the name are width, height, speed, hit value and heat per shot, so
        // the blaster is 10x24, moves at 1200, hits for 1 and adds 4 heat.
        var blaster = Bullet<BulletController>("Blaster Shot", 10, 24, 1200, 1, 4);
        var laser = Laser();
        // Shards add 0 heat, and the only code that receives this prefab is the spread shot and
        // the cluster rocket, each taking it as its "bullet".
        var shard = Bullet<BulletController>("Spread Shard", 8, 8, 900, 1, 0);
        // The shards of one spread start at the same point; their boxes sit ahead of them, so
        // shards flying apart do not touch each other.
        shard.GetComponent<BoxCollider2D>().offset = new Vector2(0, 20);
        // The spread shot adds 5 heat of its own; its controller gets the three directions, the
        // 250 distance and the shard prefab built above.
        var spread = Bullet<SpreadBulletController>("Spread Shot", 10, 24, 900, 1, 5)
            .Set("spreadBulletDirections", new List<ShotDirection> { UP_LEFT, UP, UP_RIGHT })
            .Set("distanceToSpread", 250f)
            .Set("bullet", shard);
        // The rocket arguments are hit value, damage distance, move distance and loading time, so
        // the plain rocket hits for 3 within 150, travels 450 and loads in 2.
        var rocket = Rocket<RocketController>("Rocket", 3, 150, 450, 2);
        var homingRocket = Rocket<AutoAimRocketController>("Homing Rocket", 4, 100, 600, 3);
        // The cluster rocket lists all eight directions, the four straight ones and the four
        // diagonals, and reuses the spread shot's shard prefab.
        var clusterRocket = Rocket<BulletSpreadRocketController>("Cluster Rocket", 1, 60, 350, 3)
            .Set("spreadBulletDirections", new List<ShotDirection> { UP, UP_LEFT, LEFT, DOWN_LEFT, DOWN, DOWN_RIGHT, RIGHT, UP_RIGHT })
            .Set("bullet", shard);
        // Of all the rockets, this is the only one given a damage distance of 0.
        var pulseBomb = Rocket<PulseBulletController>("Pulse Bomb", 10, 0, 700, 4);
        // The Image passed here is the one Body added to this same object through Picture, so the
        // bomb's controller gets its own picture.
        pulseBomb.Set("pulseBulletImage", pulseBomb.GetComponent<Image>());

        // Ship takes the type, the stats record and the primary and secondary bullet prefabs; the
        // small fighter costs 0 and is also the ship given to DevTestController below.
        var smallFighter = Ship(SpaceShipType.SMALL_FIGHTER, new SpaceShip
        {
            name = "Small Fighter", condition = 100, moveUpSpeed = 6, moveDownSpeed = 6, moveLRSpeed = 8,
            cooldownTime = 3, continuousCooldownCycleValue = 5, price = 0
        }, blaster, rocket);
        // The red fighter pairs the laser with the homing rocket, where the small fighter has the
        // blaster and the plain rocket.
        var redFighter = Ship(SpaceShipType.RED_FIGHTER, new SpaceShip
        {
            name = "Red Fighter", condition = 150, moveUpSpeed = 8, moveDownSpeed = 8, moveLRSpeed = 10,
            cooldownTime = 2, continuousCooldownCycleValue = 8, price = 1500
        }, laser, homingRocket);
        // Find searches inactive children too and throws if root holds no SpaceShipDatabase.
        Find<SpaceShipDatabase>(root).Set("spaceShips", new List<SpaceShipController> { smallFighter, redFighter });

        // Weapon items point at their bullet prefab through objectReference. Primaries get amount
        // 1 and unlimited; secondaries get a finite amount, such as 10 rockets or 3 pulse bombs.
        // The item names are repeated as plain strings in the default weapon names and the drop
        // classes below, so renaming an item means editing those strings as well.
        Find<ItemDatabase>(root).Set("items", new List<Item>
        {
            Weapon("Blaster", ItemType.PRIMARY_WEAPON, blaster, 1, true, 100, "Twin bolts, quick to fire.\nHeats up slowly."),
            Weapon("Laser", ItemType.PRIMARY_WEAPON, laser, 1, true, 800, "A beam to the edge of the stage.\nHits all in its way."),
            Weapon("Spread Gun", ItemType.PRIMARY_WEAPON, spread, 1, true, 1200, "Splits into three shards.", true),
            Weapon("Rocket", ItemType.SECONDARY_WEAPON, rocket, 10, false, 20, "Explodes after a short flight.\nHurts all around it."),
            Weapon("Homing Rocket", ItemType.SECONDARY_WEAPON, homingRocket, 5, false, 50, "Flies to the opponent\nnearest the ship."),
            Weapon("Cluster Rocket", ItemType.SECONDARY_WEAPON, clusterRocket, 5, false, 60, "Bursts into eight shards."),
            Weapon("Pulse Bomb", ItemType.SECONDARY_WEAPON, pulseBomb, 3, false, 80, "A fading wave that passes\nthrough opponents."),
            Perk("Money Perk", PerkType.MONEY, 1.5f, 500, "Stage awards x1.5."),
            Perk("Cooler", PerkType.PRIMARY_WEAPON_COOLDOWN, 2, 400, "Primary weapon cools down\ntwice as fast."),
            Perk("Rocket Loader", PerkType.SECONDARY_WEAPON_COOLDOWN, 1.5f, 400, "Secondary weapon loads faster."),
            Perk("Thrusters", PerkType.MOVEMENT, 1.5f, 300, "The ship moves faster."),
            Perk("Item Magnet", PerkType.DROPPED_ITEM_MAGNET, 1, 300, "Dropped items fly to the ship."),
            Perk("Shield Charger", PerkType.SHIELD_LOADING, 2, 400, "The shield recharges\ntwice as fast."),
            Perk("Shield Extender", PerkType.SHIELD_DURATION, 2, 400, "The shield lasts twice as long.")
        });

        // The two default weapon names must match item names above exactly; devStageDatabase is
        // the same StageDatabase that FillStages fills at the end of Fill.
        Find<DevTestController>(root)
            .Set("devStageDatabase", Find<StageDatabase>(root))
            .Set("ship", smallFighter)
            .Set("sellItemModifier", 0.5f)
            .Set("defaultPrimaryWeaponItemName", "Blaster")
            .Set("defaultSecondaryWeaponItemName", "Rocket")
            .Set("versionInfo", "1.0.0")
            .Set("waveEventBaseScript", Script("Wave Events Base", "print(\"Wave event scripts ready\")"))
            .Set("pauseLoadingTimeout", 10f);

        // Each entry gives title, message, condition, operator, value and trophy. "Stage Master"
        // needs exactly 2 stages completed, which is the number of stages FillStages builds, so
        // adding a stage means raising that value too.
        Find<AchievementDatabase>(root).Set("achievements", new List<Achievement>
        {
            Achievement("First Blood", "Destroy your first opponent.", ConditionType.OPPONENTS_KILLED, OperatorType.AT_LEAST, 1, TrophyColor.BRONZE),
            Achievement("Alien Hunter", "Destroy 50 opponents.", ConditionType.OPPONENTS_KILLED, OperatorType.AT_LEAST, 50, TrophyColor.SILVER),
            Achievement("Trigger Happy", "Fire 500 primary weapon shots.", ConditionType.PRIMARY_WEAPON_SHOTS, OperatorType.AT_LEAST, 500, TrophyColor.BRONZE),
            Achievement("Rocket Science", "Fire 10 secondary weapon shots.", ConditionType.SECONDARY_WEAPON_SHOTS, OperatorType.AT_LEAST, 10, TrophyColor.BRONZE),
            Achievement("Sharpshooter", "Keep your accuracy above 50 %.", ConditionType.ACCURACY, OperatorType.HIGHER_THAN, 50, TrophyColor.SILVER),
            Achievement("Spray and Pray", "Keep your accuracy below 20 %.", ConditionType.ACCURACY, OperatorType.LOWER_THAN, 20, TrophyColor.BRONZE),
            Achievement("Night Shift", "Play for an hour.", ConditionType.PLAY_TIME, OperatorType.AT_LEAST, 3600, TrophyColor.SILVER),
            Achievement("Untouchable", "Never lose your ship.", ConditionType.TIMES_DEAD, OperatorType.AT_MOST, 0, TrophyColor.GOLD),
            Achievement("Third Time Lucky", "Lose your ship exactly three times.", ConditionType.TIMES_DEAD, OperatorType.EXACTLY, 3, TrophyColor.BRONZE),
            Achievement("Stage Master", "Clear every stage.", ConditionType.STAGES_COMPLETED, OperatorType.EXACTLY, 2, TrophyColor.GOLD),
            Achievement("Boss Slayer", "Destroy a boss.", ConditionType.BOSSES_KILLED, OperatorType.AT_LEAST, 1, TrophyColor.SILVER),
            Achievement("Rock Breaker", "Destroy 3 asteroids.", ConditionType.ASTEROIDS_DESTROYED, OperatorType.AT_LEAST, 3, TrophyColor.BRONZE),
            Achievement("Rich Pilot", "Have more than 5000 CR.", ConditionType.CREDITS, OperatorType.HIGHER_THAN, 5000, TrophyColor.GOLD)
        });

        // The level table is an in-memory ScriptableObject instance, not a loaded asset; each
        // entry pairs a level number with its condition, from 100 at level 1 up to 1500 at level
        // 5.
        var levels = ScriptableObject.CreateInstance<LevelData>();
        levels.levels = new List<LevelData.Level>
        {
            Level(1, 100), Level(2, 300), Level(3, 600), Level(4, 1000), Level(5, 1500)
        };
        Find<LevelBar>(root).Set("levelData", levels);

        // Drop classes name their items by string, and each name must match an item in the list
        // above; "Laser" here is the primary weapon item. At most 2 drops per wave, moving at 150.
        Find<DropSystem>(root)
            .Set("dropClasses", new List<DropClass>
            {
                new DropClass { level = DropLevel.LOW, itemNames = new List<string> { "Rocket" } },
                new DropClass { level = DropLevel.MEDIUM, itemNames = new List<string> { "Homing Rocket", "Cluster Rocket" } },
                new DropClass { level = DropLevel.HIGH, itemNames = new List<string> { "Pulse Bomb", "Laser" } }
            })
            .Set("droppedItem", DroppedItem())
            .Set("droppedItemSpeed", 150f)
            .Set("dropLimitPerWave", 2);

        // Effect adds no collider, so the asteroid gets a 52x52 box by hand on top of its 64x64
        // picture.
        var asteroid = Effect<Asteroid>("Asteroid");
        asteroid.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(52, 52);
        // The floating text root is a 600x120 node, and its two 600x50 labels sit at y 30 and y
        // -30, so the title is drawn above the message.
        var floatingText = Node("Floating Text", 600, 120).gameObject.AddComponent<FloatingText>();
        floatingText
            .Set("titleText", Label("Floating Title", floatingText.transform, 30))
            .Set("messageText", Label("Floating Message", floatingText.transform, -30));
        // The shield is the one effect built at 120 instead of the default 64.
        Find<EffectSpawner>(root)
            .Set("explosion", Effect<Explosion>("Explosion"))
            .Set("giantExplosion", Effect<GiantExplosion>("Giant Explosion"))
            .Set("shatterExplosion", Effect<ShatterExplosion>("Shatter Explosion"))
            .Set("fragExplosion", Effect<FragExplosion>("Frag Explosion"))
            .Set("floatingText", floatingText)
            .Set("shield", Effect<Effect>("Shield", 120))
            .Set("safeZone", Effect<Effect>("Safe Zone"))
            .Set("asteroid", asteroid);

        // This runs last, after holder has been set, because FillStages also builds nodes under it
        // and calls Find and Bullet from this file.
        FillStages(root);
    }

    /// <summary>
    /// Writes the script files that `#unity_import` lines read, as a build ships them in its data
    /// folder: dataPath/Src/Py/&lt;name&gt;_enc.py, encrypted.
    /// </summary>
    public static void WriteScriptFiles(string dataPath)
    {
        // Path.Combine joins the parts with the platform's separator; CreateDirectory makes any
        // missing folders and does nothing if they already exist.
        var folder = Path.Combine(dataPath, "Src", "Py");
        Directory.CreateDirectory(folder);
        // Only the StageEvents library is written, and WriteAllText replaces an existing file with
        // the same name.
        File.WriteAllText(Path.Combine(folder, "stage_events_enc.py"), DataEncryption.EncryptString(StageEvents));
    }

    //--------------------------- builders ---------------------------

    private static T Find<T>(GameObject root)
    {
        // The search covers root and all of its descendants, inactive ones included, and takes the
        // first match; an empty result makes the [0] index throw.
        return root.GetComponentsInChildren<T>(true)[0];
    }

    private static Texture2D Art(string name, int width = 64, int height = 64)
    {
        // A new texture of the given size, 64x64 by default, that carries only a name.
        return new Texture2D(width, height) { name = name };
    }

    /// <summary>
    /// A GameObject with a RectTransform of that size, under the prefab holder unless a parent is
    /// given.
    /// </summary>
    private static RectTransform Node(string name, float width, float height, Transform parent = null, float x = 0, float y = 0)
    {
        // Adding a RectTransform to a new GameObject replaces its plain Transform, which is what
        // lets sizeDelta be set below.
        var trans = new GameObject(name).AddComponent<RectTransform>();
        // Passing false keeps the localPosition set next relative to the parent instead of
        // preserving a world position.
        trans.SetParent(parent ?? holder, false);
        trans.localPosition = new Vector2(x, y);
        trans.sizeDelta = new Vector2(width, height);
        return trans;
    }

    private static Image Picture(GameObject obj, string name, float width, float height)
    {
        var image = obj.AddComponent<Image>();
        // The texture and the sprite rect both take the given size, with the pivot at the centre;
        // the casts to int drop any fraction, and every caller in this code passes whole numbers.
        image.sprite = Sprite.Create(Art(name, (int)width, (int)height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
        return image;
    }

    /// <summary>
    /// A drawn prefab that collides, its box a little smaller than its picture.
    /// </summary>
    private static GameObject Body(string name, float width, float height)
    {
        var obj = Node(name, width, height).gameObject;
        Picture(obj, name, width, height);
        // Because the box is 80 % of the picture, an 80x80 ship collides through a 64x64 box.
        obj.AddComponent<BoxCollider2D>().size = new Vector2(width * 0.8f, height * 0.8f);
        return obj;
    }

    private static BulletSpawn Spawn(float x, float y, ShotDirection direction)
    {
        return new BulletSpawn { point = new Vector2(x, y), direction = direction };
    }

    private static T Bullet<T>(string name, float width, float height, int speed, int hitValue, int overheat) where T : BulletController
    {
        // A 10x24 bullet built here collides through an 8x19.2 box.
        var bullet = Body(name, width, height).AddComponent<T>();
        bullet.speed = speed;
        bullet.hitValue = hitValue;
        bullet.overheatIncreaseValue = overheat;
        // 4410 samples at 44100 Hz on one channel make a 0.1 second clip, not streamed.
        bullet.shotSound = AudioClip.Create(name, 4410, 1, 44100, false);
        return bullet;
    }

    /// <summary>
    /// Rockets add no heat, so their shots count as the secondary weapon's.
    /// </summary>
    private static T Rocket<T>(string name, int hitValue, float damageDistance, float moveDistance, float loadingTime) where T : RocketController
    {
        // Every rocket is 16x40 and moves at 500; the two distances go to the controller through
        // Set, while loadingTime is assigned as a field.
        var rocket = Bullet<T>(name, 16, 40, 500, hitValue, 0)
            .Set("damageDistance", damageDistance)
            .Set("moveDistance", moveDistance);
        rocket.loadingTime = loadingTime;
        return rocket;
    }

    /// <summary>
    /// The beam is the laser's own RawImage and box, stretched when fired; its height here is one
    /// tile of the beam's texture.
    /// </summary>
    private static LaserController Laser()
    {
        // Unlike Body, the box here covers the full 8x20 of the node instead of 80 % of it, and
        // the picture is a RawImage.
        var obj = Node("Laser Beam", 8, 20).gameObject;
        var beam = obj.AddComponent<RawImage>();
        var box = obj.AddComponent<BoxCollider2D>();
        box.size = new Vector2(8, 20);
        // Bullet is not used here, so no speed is assigned; each shot adds 8 heat.
        var laser = obj.AddComponent<LaserController>()
            .Set("beam", beam)
            .Set("beamColor", new Color(0.3f, 0.8f, 1, 1))
            .Set("beamCollider", box);
        laser.hitValue = 1;
        laser.overheatIncreaseValue = 8;
        laser.shotSound = AudioClip.Create("Laser Beam", 4410, 1, 44100, false);
        return laser;
    }

    private static List<Texture2D> Frames(params string[] names)
    {
        // One 64x64 texture per name, kept in the order given.
        return names.Select(name => Art(name)).ToList();
    }

    private static List<Sprite> Sprites(List<Texture2D> frames)
    {
        // One sprite per texture, covering all of it with the pivot at the centre; the list keeps
        // the order of the frames.
        return frames.Select(frame => Sprite.Create(frame, new Rect(0, 0, frame.width, frame.height), new Vector2(0.5f, 0.5f))).ToList();
    }

    private static UIAnimator Animator(GameObject obj, Image image, float time, bool infinite, List<Texture2D> frames)
    {
        // The animator receives the texture list itself, together with the target image, the frame
        // time and whether it loops.
        return obj.AddComponent<UIAnimator>()
            .Set("sprites", frames)
            .Set("image", image)
            .Set("time", time)
            .Set("infiniteAnimation", infinite);
    }

    private static SpaceShipController Ship(SpaceShipType type, SpaceShip data, BulletController primary, BulletController secondary)
    {
        // Every ship body is 80x80 whatever its stats; the object takes its name from the stats
        // record.
        var obj = Body(data.name, 80, 80);
        var image = obj.GetComponent<Image>();
        var shipData = ScriptableObject.CreateInstance<SpaceShipData>();
        shipData.name = data.name;
        shipData.ship = data;
        // A 30x40 node centred 55 below the ship's centre; it starts inactive.
        var engineFlames = Node("Engine Flames", 30, 40, obj.transform, 0, -55);
        engineFlames.gameObject.SetActive(false);
        // Both turning animators drive the body's own Image, each with a single frame named after
        // the ship and the side. The primary fires from two points 12 left and right of centre,
        // and the secondary from one point 50 above it.
        var ship = obj.AddComponent<SpaceShipController>()
            .Set("leftTurningAnimator", Animator(obj, image, 0.2f, false, Frames(data.name + " Left")))
            .Set("rightTurningAnimator", Animator(obj, image, 0.2f, false, Frames(data.name + " Right")))
            .Set("engineFlamesContainer", engineFlames)
            .Set("bulletSoundSource", obj.AddComponent<AudioSource>())
            .Set("shipData", shipData)
            .Set("primaryBulletSpawns", new List<BulletSpawn> { Spawn(-12, 45, UP), Spawn(12, 45, UP) })
            .Set("primaryBullet", primary)
            .Set("secondaryBulletSpawns", new List<BulletSpawn> { Spawn(0, 50, UP) })
            .Set("secondaryBullet", secondary);
        ship.type = type;
        ship.photo = Art(data.name);
        return ship;
    }

    private static Item Weapon(string name, ItemType type, BulletController weapon, int amount, bool unlimited, int price, string description, bool lockedInDemo = false)
    {
        // Weapons get a white tint and a fresh texture named after the item as their photo.
        return new Item
        {
            name = name, description = description, type = type, amount = amount, unlimited = unlimited,
            price = price, color = new Color(1, 1, 1, 1), photo = Art(name), objectReference = weapon.gameObject,
            lockedInDemoVersion = lockedInDemo
        };
    }

    private static Item Perk(string name, PerkType perk, float value, int price, string description)
    {
        // A perk is always one unlimited item with a gold tint; perkValue is the factor in its
        // description, such as 2 for "twice as fast".
        return new Item
        {
            name = name, description = description, type = ItemType.PERK, amount = 1, unlimited = true,
            price = price, color = new Color(1, 0.85f, 0.3f, 1), photo = Art(name), perkType = perk, perkValue = value
        };
    }

    private static Achievement Achievement(string title, string message, ConditionType condition, OperatorType operatorType, float value, TrophyColor trophy)
    {
        return new Achievement
        {
            title = title, message = message, conditionType = condition, operatorType = operatorType,
            conditionValue = value, trophyColor = trophy
        };
    }

    private static LevelData.Level Level(int no, int condition)
    {
        return new LevelData.Level { no = no, condition = condition };
    }

    /// <summary>
    /// The item's icon with a rotating shield around it; the shield must be the first child.
    /// </summary>
    private static DroppedItemController DroppedItem()
    {
        var obj = Node("Dropped Item", 48, 48).gameObject;
        // The box matches the 48x48 node.
        obj.AddComponent<BoxCollider2D>().size = new Vector2(48, 48);
        // The shield node is created before the icon, and that order is what makes it the first
        // child.
        var shield = Picture(Node("Item Shield", 56, 56, obj.transform).gameObject, "Item Shield", 56, 56);
        var icon = Picture(Node("Item Icon", 40, 40, obj.transform).gameObject, "Item Icon", 40, 40);
        var frames = Frames("Item Shield 1", "Item Shield 2");
        // The animator and the sprite list are built from the same two textures, so animator frame
        // i and sprite i show the same image.
        return obj.AddComponent<DroppedItemController>()
            .Set("icon", icon)
            .Set("animator", Animator(obj, shield, 0.5f, true, frames))
            .Set("animationSprites", Sprites(frames));
    }

    private static Text Label(string name, Transform parent, float y)
    {
        // A 600x50 Text placed only vertically inside its parent.
        return Node(name, 600, 50, parent, 0, y).gameObject.AddComponent<Text>();
    }

    private static T Effect<T>(string name, float size = 64) where T : Effect
    {
        // Square effects, 64 by default, get a picture but no collider.
        var obj = Node(name, size, size).gameObject;
        Picture(obj, name, size, size);
        return obj.AddComponent<T>();
    }

    /// <summary>
    /// A wave event script: a GameObject named after it, holding its lines.
    /// </summary>
    private static PythonScript Script(string name, string lines)
    {
        // A 0x0 node under holder, since no parent is passed; SetLines receives the whole script
        // text at once.
        var script = Node(name, 0, 0).gameObject.AddComponent<PythonScript>();
        script.SetLines(lines);
        return script;
    }
}
