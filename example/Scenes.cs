// The game's five scenes in build order, built from the game's own classes with blank placeholder
// art: what Unity's scene and prefab files would hold. Public, so that the tests build the same scenes.
using System.Collections.Generic;
using City;
using Lobby;
using Player;
using Projectiles;
using Score;
using Stubs;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects in code: every method creates GameObjects, adds the game's
/// components and wires their fields. The static fields outlive scene loads and are shared by every
/// scene that uses them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// One RegisteredPlayers instance goes to both the lobby's PlayerInitializer and the match's
    /// Root, so both scenes work on the same object; being static, it survives each scene load.
    /// </summary>
    public static readonly RegisteredPlayers Registered = new RegisteredPlayers();
    /// <summary>
    /// Four colours, and below them four materials in the same order, one per index, matching the
    /// four spawn points and the four lobby texts.
    /// </summary>
    static readonly Color[] s_colors =
    {
        new Color(0.9f, 0.2f, 0.2f), new Color(0.2f, 0.4f, 0.9f), new Color(0.2f, 0.8f, 0.3f), new Color(0.9f, 0.8f, 0.2f)
    };
    static readonly Material[] s_materials =
    {
        new Material { name = "Red" }, new Material { name = "Blue" }, new Material { name = "Green" }, new Material { name = "Yellow" }
    };
    static readonly Material s_solid = new Material { name = "Solid" };
    /// <summary>
    /// Both clips have a length of 120; Music puts one of them in each scene.
    /// </summary>
    static readonly AudioClip s_menuTheme = Clip("MenuTheme", 120), s_battleTheme = Clip("BattleTheme", 120);

    /// <summary>
    /// The order of the pairs gives each scene its index. MainMenu is 0, the index Program boots
    /// and the end screens' LoadSceneOnInput returns to. The end screens go through lambdas because
    /// EndScreen needs its type argument fixed.
    /// </summary>
    public static void Register() => Host.RegisterScenes(("MainMenu", MenuScene), ("Lobby", LobbyScene), ("MainGame", MatchScene),
        ("WinningScreen", () => EndScreen<WinningScreen>()), ("LoosingScreen", () => EndScreen<LoosingScreen>()));

    public static void MenuScene()
    {
        var canvas = Obj("Canvas");
        // The canvas carries the ButtonFunctionality that Program finds by type to load the lobby
        // and later to quit.
        canvas.AddComponent<ButtonFunctionality>();
        var play = Obj("Play", canvas.transform);
        Obj("Quit", canvas.transform);
        var events = Obj("EventSystem").AddComponent<EventSystem>();
        events.gameObject.AddComponent<MenuNavigation>().Set("eventSystem", events).Set("selected", play);
        Music(s_menuTheme);
    }

    public static void LobbyScene()
    {
        var canvas = Obj("Canvas");
        var texts = new TextMeshProUGUI[4];
        for (int i = 0; i < texts.Length; i++)
        {
            // The texts are named PressA1 to PressA4 and all start as "Press A". Their array order
            // matches the order of the spawn points given to the same PlayerInitializer.
            texts[i] = Obj("PressA" + (i + 1), canvas.transform).AddComponent<TextMeshProUGUI>();
            texts[i].text = "Press A";
        }
        // Player() and SpawnPoints() build new objects on each call, so the lobby and the match
        // each get their own prefab and spawn points, made the same way.
        Obj("PlayerInitializer").AddComponent<PlayerInitializer>().Set("m_playerPrefab", Player()).Set("m_registeredPlayers", Registered)
            .Set("m_spawnPoints", SpawnPoints()).Set("m_playerSpawnText", texts).Set("m_playerMaterials", s_materials)
            .Set("m_colors", s_colors).Set("m_solidMaterial", s_solid);
    }

    public static void MatchScene()
    {
        // At z = -10, the play field at z = 0 lies ahead along the camera's forward, +z.
        // MainCamera is the tag Unity's Camera.main looks for.
        var camera = Obj("Main Camera", null, 0, 0, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();
        Sounds();
        Music(s_battleTheme);
        var slider = Obj("CityHealth", Obj("Canvas").transform).AddComponent<Slider>();
        var score = Obj("Score").AddComponent<ScoreSetter>();
        var city = new CityConfig
        {
            NumberOfStonesTillDeath = 5, citySpeed = 0.5f, startingLocation = -6, despawnCutoff = -10,
            tileSet = new List<CityTuple> { new CityTuple(Tile("Houses"), 4), new CityTuple(Tile("Towers"), 4) }
        };
        // ScoreSetter and CityRoot point at each other. The inner Set chain first finishes
        // CityRoot, with the score and slider, and its result then goes into the score's
        // m_cityRoot. The same CityConfig object also goes to CityScrolling.
        score.Set("m_cityRoot", Obj("City").AddComponent<CityRoot>().Set("m_cityConfig", city).Set("m_scoreSetter", score).Set("m_slider", slider));
        // Turned so that the tiles' own x axis, along which they scroll, runs down the screen.
        var scrolling = Obj("CityScrolling").AddComponent<CityScrolling>();
        // Euler(0, 0, -90) takes local x (1, 0) to world (0, -1).
        scrolling.transform.rotation = Quaternion.Euler(0, 0, -90);
        scrolling.cityConfig = city;
        var water = Obj("Water", null, 0, 0, 1);
        water.layer = 13;
        // A 40 by 40 box around the origin covers x and y from -20 to 20, one unit behind the play
        // field.
        water.AddComponent<BoxCollider>().size = new Vector3(40, 40, 1);
        Boss();
        var players = Obj("Players");
        // Root gets the same registered players, materials, colours and solid material as the
        // lobby, but a new prefab and new spawn points; its parent field is the Players object
        // itself.
        players.AddComponent<Root>().Set("PlayerPrefab", Player()).Set("m_registeredPlayers", Registered).Set("m_spawnPoints", SpawnPoints())
            .Set("m_parent", players.transform).Set("m_playerMaterials", s_materials).Set("m_colors", s_colors).Set("m_solidMaterial", s_solid);
    }

    static void EndScreen<T>() where T : MonoBehaviour
    {
        var canvas = Obj("Canvas");
        // The component sits on the canvas together with the scene's only TextMeshProUGUI, which
        // is the text Program prints once the match is over.
        canvas.AddComponent<T>().Set("textmeshPro", Obj("Text", canvas.transform).AddComponent<TextMeshProUGUI>());
        // Scene 0 is MainMenu, the first pair in Register.
        Obj("Input").AddComponent<LoadSceneOnInput>().Set("m_sceneID", 0);
    }

    static void Boss()
    {
        // The boss's front is its local up; it starts facing the players below.
        var boss = Obj("Boss", null, 0, 3);
        // Euler(0, 0, 180) turns local up (0, 1) into world (0, -1). That points from the boss at
        // y = 3 toward the spawn points at y = -3.
        boss.transform.rotation = Quaternion.Euler(0, 0, 180);
        boss.AddComponent<Rigidbody2D>().isKinematic = true;
        boss.AddComponent<Collider2D>();
        var behaviour = boss.AddComponent<BossBehaviour>();
        var model = Obj("Model", boss.transform);
        behaviour.animator = model.AddComponent<Animator>();
        // The animator and the components that receive these events all sit on Model, because
        // Unity sends an animation event's function to the components on the animator's own
        // GameObject. BombThrow, for example, plays its sound at 0.2, throws at 0.5 and calls
        // ThrowEnd at 1.
        behaviour.animator.clips = new Dictionary<string, AnimationClip>
        {
            ["ShootLeft"] = Anim("ShootLeft", At(0.3f, "Shooting", "left")),
            ["ShootRight"] = Anim("ShootRight", At(0.3f, "Shooting", "right")),
            ["BombThrow"] = Anim("BombThrow", At(0.2f, "playSFX", number: (int)SFXCategory.BOSS_Shoot_Bomb), At(0.5f, "ShootBomb"), At(1f, "ThrowEnd")),
            ["GetHit"] = Anim("GetHit", At(0.1f, "playSFX", number: (int)SFXCategory.BOSS_Get_Hit))
        };
        behaviour.bad = model.AddComponent<BossAnimationDummy>();
        model.AddComponent<SFXAnimationEvent>();
        behaviour.renderer = model.AddComponent<SkinnedMeshRenderer>();
        behaviour.arms = new List<Arm>();
        foreach (var (side, x) in new[] { ("Left", -1.5f), ("Right", 1.5f) })
        {
            // The arms sit 1.5 to either side of the model's centre. Under the boss's 180 degree
            // turn, the left arm ends at world x = 1.5 and the right arm at -1.5.
            var arm = Obj("Arm" + side, model.transform, x).AddComponent<Arm>();
            arm.bulletSpawn = Obj("BulletSpawn", arm.transform, 0, 0.5f).transform;
            // Euler(-90, 0, 0) turns forward (0, 0, 1) into local up (0, 1, 0), the boss's front.
            // The turn of x * 10 degrees about z (-15 for the left arm, 15 for the right) then
            // tilts each muzzle 15 degrees toward the middle. The left arm's world direction comes
            // to about (-0.26, -0.97), starting from x = 1.5.
            arm.bulletSpawn.localRotation = Quaternion.AngleAxis(x * 10, Vector3.forward) * Quaternion.Euler(-90, 0, 0);
            behaviour.arms.Add(arm);
        }
        var weakSpot = Obj("WeakSpot", boss.transform, 0, 0.8f);
        weakSpot.AddComponent<Collider2D>();
        behaviour.weakSpot = weakSpot.AddComponent<WeakSpot>();
        // The spawn points' forward, along which the game shoots, is the boss's front.
        behaviour.bombSpawn = Obj("BombSpawn", boss.transform, 0, 0.5f).transform;
        // After the boss's 180 degree turn, this forward points to world (0, -1, 0).
        behaviour.bombSpawn.localRotation = Quaternion.Euler(-90, 0, 0);
        // This is a root object, not a child of the boss, so moving or turning the boss does not
        // carry it along. It sits at the boss's starting height, scaled to 8 by 2.
        var moveArea = Obj("MoveArea", null, 0, 3);
        moveArea.transform.localScale = new Vector3(8, 2, 1);
        behaviour.moveArea = moveArea.AddComponent<SpriteRenderer>();
        behaviour.bulletPrefab = Rocket();
        behaviour.bombPrefab = Stone();
        behaviour.dieParticle = Effect("BossDeath");
        // Each setting is a MinMaxFloat with min first, for example retarget checks between 4 and
        // 8.
        behaviour.bossConfig = new BossConfig
        {
            checkRetargetTime = Range(4, 8), bombCooldown = Range(3, 5), idleChangeTime = Range(2, 5), rotationChange = Range(1, 3), notRotate = Range(1, 3)
        };
    }

    public static GameObject Player()
    {
        var player = Host.Prefab("Player");
        var body = player.AddComponent<Rigidbody2D>();
        player.AddComponent<Collider2D>();
        var input = player.AddComponent<PlayerInput>();
        var controller = player.AddComponent<PlayerController>();
        // PlayerHitbox and PlayerCatchRange get the same controller and input. The catch range has
        // its own child collider, separate from the player's body collider.
        player.AddComponent<PlayerHitbox>().Set("m_playerController", controller).Set("m_playerInput", input);
        var model = Obj("Model", player.transform);
        model.AddComponent<SkinnedMeshRenderer>();
        var range = Obj("CatchRange", player.transform);
        range.AddComponent<Collider2D>();
        range.AddComponent<PlayerCatchRange>().Set("m_playerController", controller).Set("m_playerInput", input).Set("m_rigidbody2D", body);
        Obj("Cape", player.transform, -0.3f).AddComponent<CapeWiggle>().playerRB = body;
        // LeftMotor rises from 0 to 1 and RightMotor falls from 1 to 0 over time 0 to 1 (see
        // Curve).
        var config = new PlayerConfig
        {
            playermovementspeed = 4, RotationSpeed = 5, GrabCooldownSeconds = 0.5f, SecondsTillStandingStill = 0.5f,
            LeftMotor = Curve(0, 1), RightMotor = Curve(1, 0), LeftMotorMultiplier = 1, RightMotorMultiplier = 0.5f
        };
        // m_modelTransform is the player root's transform, not the Model child's. The projectile
        // parent is a Hand child 0.6 along the player's local x. The stun effect loops and the
        // impact effect does not; Particles turns off playOnAwake for both.
        controller.Set("m_input", input).Set("m_playerConfig", config).Set("m_rigidbody2D", body).Set("m_modelTransform", player.transform)
            .Set("m_animator", model.AddComponent<Animator>()).Set("m_projectileParent", Obj("Hand", player.transform, 0.6f).transform)
            .Set("m_stunEffect", Particles("StunEffect", player.transform, true).gameObject)
            .Set("m_impactEffect", Particles("ImpactEffect", player.transform).gameObject);
        return player;
    }

    // A kinematic, drawn prefab tagged as a projectile, which players can catch.
    static GameObject Projectile(string name)
    {
        var projectile = Host.Prefab(name);
        projectile.tag = "Projectile";
        projectile.AddComponent<Rigidbody2D>().isKinematic = true;
        projectile.AddComponent<SpriteRenderer>();
        return projectile;
    }

    public static GameObject Rocket()
    {
        var rocket = Projectile("Rocket");
        // The trail is a child of the rocket, so Instantiate clones it with each rocket and maps
        // this reference to the clone's own trail.
        rocket.AddComponent<RocketBehavior>().Set("_col", rocket.AddComponent<Collider2D>())
            .Set("m_particleSystem", Particles("Trail", rocket.transform, true)).rocketConfig = new RocketConfig
        {
            rocketSpeed = 3, speedIncreaseStep = 1, stunDuration = 1, stunDurationStep = 0.5f, damageDealt = 5, damageStep = 5,
            rocketSizeStep = 0.1f, holdTime = 2
        };
        return rocket;
    }

    public static GameObject Stone()
    {
        var stone = Projectile("Stone");
        var behaviour = stone.AddComponent<StoneBehavior>().Set("_col", stone.AddComponent<Collider2D>());
        behaviour.stoneConfig = new StoneConfig { stunDuration = 1, damageDealt = 10, playerHoldTime = 2, throwDistMult = 4, throwSpeedMult = 2, hitboxDelay = 0.8f };
        behaviour.movementCurve = Curve(1, 1);
        // sizeCurve runs in a straight line from 0.004 at time 0 to -0.004 at time 1, crossing 0
        // at 0.5; movementCurve stays at 1.
        behaviour.sizeCurve = Curve(0.004f, -0.004f);
        // The marker is a separate prefab, not a child, so Object.Copy finds no clone of it and
        // every stone clone still points at this same prefab.
        behaviour.targetIndicatior = Host.Prefab("LandingMarker");
        behaviour.targetIndicatior.AddComponent<SpriteRenderer>();
        behaviour.explosionParticleSystem = Effect("Explosion");
        behaviour.waterParticleSystem = Effect("Splash");
        return stone;
    }

    // A city tile: its box lies along its own -x, and its damage events start smoke, then fire.
    static GameObject Tile(string name)
    {
        var tile = Host.Prefab(name);
        var box = tile.AddComponent<BoxCollider>();
        // The box spans local x from -4 to 0 and y from -5 to 5, wholly on the tile's -x side.
        box.center = new Vector3(-2, 0);
        box.size = new Vector3(4, 10, 1);
        // Smoke is tied to 0.6 of health and fire to 0.2. Both loop and are started through their
        // Play method, passed as the UnityAction.
        tile.AddComponent<CityPartDamage>().Set("m_damageEvents", new List<CityPartDamage.DamageEvent>
        {
            Damage(0.6f, Particles("Smoke", tile.transform, true).Play), Damage(0.2f, Particles("Fire", tile.transform, true).Play)
        });
        return tile;
    }

    static void Sounds()
    {
        // Each of the nine categories gets its own child: an AudioSource with a clip named after
        // the category and 0.5 long, plus a TaggedAudioSource tagged with that one category.
        var sfx = Obj("SFX").AddComponent<SFX>();
        foreach (var category in new[]
                 {
                     SFXCategory.BOSS_Shoot_Bullet, SFXCategory.BOSS_Shoot_Bomb, SFXCategory.BOSS_Get_Hit, SFXCategory.PC_Throw_Bomb,
                     SFXCategory.PC_Throw_Bullet_Weak, SFXCategory.PC_Throw_Bullet_Medium, SFXCategory.PC_Throw_Bullet_Strong,
                     SFXCategory.BOMB_Hit_Water, SFXCategory.BOMB_Hit_City
                 })
        {
            var source = Obj(category.ToString(), sfx.transform);
            source.AddComponent<AudioSource>().clip = Clip(category.ToString(), 0.5f);
            source.AddComponent<TaggedAudioSource>().Set("categoryTags", new[] { category });
        }
        var hits = Obj("PlayerHits", sfx.transform);
        hits.AddComponent<AudioSourceCollection>();
        // The three player-hit categories share this single collection, which is spread over the
        // two PlayerHit sources made below it.
        hits.AddComponent<TaggedSFXCollection>().Set("categoryTags",
            new[] { SFXCategory.PC_Get_Hit_B_Weak, SFXCategory.PC_Get_Hit_B_Medium, SFXCategory.PC_Get_Hit_B_Strong });
        for (int i = 1; i <= 2; i++)
            Obj("PlayerHit" + i, hits.transform).AddComponent<AudioSource>().clip = Clip("PlayerHit" + i, 0.5f);
    }

    static void Music(AudioClip clip)
    {
        var music = Obj("BGM");
        music.AddComponent<AudioSource>().clip = clip;
        music.AddComponent<BGM>().Set("enableMusic", true);
    }

    static Transform[] SpawnPoints()
    {
        // SpawnPoint1 to SpawnPoint4 stand at x = -3 + 2i, that is -3, -1, 1 and 3, all at y = -3.
        // Euler(0, 0, 90) turns each one's local x (1, 0) into world (0, 1), up toward the boss.
        var points = new Transform[4];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = Obj("SpawnPoint" + (i + 1), null, -3 + 2 * i, -3).transform;
            points[i].rotation = Quaternion.Euler(0, 0, 90);
        }
        return points;
    }

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        // The parent is set first because Transform.parent keeps the world pose and rewrites the
        // local values. The local position, rotation and scale assigned next are therefore the
        // ones that stay, relative to the parent. Obj("Hand", player.transform, 0.6f), for
        // example, ends 0.6 along the player's local x.
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, z);
        g.transform.localRotation = Quaternion.identity;
        g.transform.localScale = Vector3.one;
        return g;
    }

    static ParticleSystem Particles(string name, Transform parent, bool loop = false)
    {
        var particles = Obj(name, parent).AddComponent<ParticleSystem>();
        // Since playOnAwake is off, these systems play only when something calls Play, as the tile
        // damage events do.
        particles.playOnAwake = false;
        particles.loop = loop;
        return particles;
    }

    // A particle prefab that plays once and removes itself.
    public static GameObject Effect(string name)
    {
        var effect = Host.Prefab(name);
        effect.AddComponent<ParticleSystem>();
        effect.AddComponent<ParticleDestruction>();
        return effect;
    }

    static CityPartDamage.DamageEvent Damage(float health, UnityAction call)
    {
        // The UnityEvent holds exactly one listener; Tile uses health values of 0.6 and 0.2.
        var damage = new CityPartDamage.DamageEvent { PercentageHealth = health, Events = new UnityEvent() };
        damage.Events.AddListener(call);
        return damage;
    }

    static AnimationClip Anim(string name, params AnimationEvent[] events) => new AnimationClip { name = name, events = events };

    /// <summary>
    /// A text or number left out stays null or 0.
    /// </summary>
    static AnimationEvent At(float time, string function, string text = null, int number = 0) =>
        new AnimationEvent { time = time, functionName = function, stringParameter = text, intParameter = number };

    static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

    /// <summary>
    /// Keyframe takes time, value, in tangent and out tangent. The first key's out tangent and the
    /// last key's in tangent both equal end - start, the slope of the line from (0, start) to (1,
    /// end), so the curve is that straight line. Curve(0, 1) climbs with slope 1; Curve(1, 1) stays
    /// flat at 1.
    /// </summary>
    static AnimationCurve Curve(float start, float end) => new AnimationCurve(new Keyframe(0, start, 0, end - start), new Keyframe(1, end, end - start, 0));

    static MinMaxFloat Range(float min, float max) => new MinMaxFloat { min = min, max = max };
}
