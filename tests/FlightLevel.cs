/*
 * Assembles a whole level scene in code for the flight tests and exposes its parts as fields, so a
 * test can add objects, call Start and then drive the engine. The constructor first sets the
 * static state for the first level with no artefact. It then builds sounds, particles and
 * projectile prefabs, and runs the Build methods in order. Reflection fills each public clip,
 * particle system, effect prefab and result text the scripts read, and sets several private
 * GameController values. The helper methods make objects, prefabs, enemies, obstacles and targets
 * that tests reuse.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds a level scene's objects as the scene file holds them: sounds, effects and projectile
/// pools, the HUD, the ship (MoveShip, GameController, FadeScript, spline mover) with its cabin,
/// hull collider and pilot, the head that gazes (AvoidShootController, UIColliderController) with
/// its guns and cursor, the shoot panel, the scene settings with their paths, and enemy prefabs.
/// Layers as the scene uses them: 8 enemies, 9 cockpit screen, 5 shoot panel, 12 hull, 13 pickups.
/// Everything is built under an inactive root; Start() wakes it as a scene load does.
/// </summary>
public class FlightLevel
{
    public GameObject root;
    public SoundController sound;
    public ParticleController particles;
    public ProjectileController projectiles;
    public GameObject ship, container, model, head;
    public MoveShip move;
    public GameController game;
    public FadeScript fade;
    public ScoreResults results;
    public SWS.splineMove spline;
    public SceneSettings settings;
    public CollisionDetector hull;
    public PilotController pilot;
    public AvoidShootController shooter;
    public UIColliderController panel;
    public GearVR_cursorCanvas cursor;
    public Slider speedBar, energyBar, energyBarShoot, hpSlider;
    public Slider[] weaponSliders = new Slider[3];
    public Text speedText, distText, enemyText, scrapText, reinforceText;
    public Scrollbar distBar;
    public GameObject lose, titles, hudCanvas, hpButton;
    public GameObject[] weaponButtons = new GameObject[3];
    public Sprite[] digits;
    public GameObject dronePrefab, bossPrefab, capPrefab, effectPrefab;

    public FlightLevel(float distance = 301f, bool bossFight = false)
    {
        // Clears the logged messages so that Errors reports only this level's exceptions.
        Debug.Messages.Clear();
        // What the menu leaves behind for a level: the first level, no artefact.
        GlobalPointManager.joystickAvaliable = false;
        GameController.miniGamePlayNow = false;
        GlobalPointManager.maxAvaliableLevel = 0;
        UI_LevelMenu.CurrentSelectedLevel = 0;
        ArtifactsController.selectedArtifact = -1;
        ArtifactsController.artefactUsed = false;
        root = TestEnv.Make("Level");
        root.SetActive(false);
        Transform r = root.transform;

        var snd = Obj("Sounds", r);
        snd.AddComponent<Animation>();
        sound = snd.AddComponent<SoundController>();
        // Type.GetFields() with no flags returns public fields. Every public AudioClip field thus
        // gets a clip named after it, while DroneDeath, an array, is set on its own.
        foreach (var f in typeof(SoundController).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(sound, new AudioClip(f.Name));
        sound.DroneDeath = new[] { new AudioClip("DroneDeath") };
        sound.ambientSource = Obj("Ambient", snd.transform).AddComponent<AudioSource>();
        sound.PlayerSourse = Obj("PlayerSrc", snd.transform).AddComponent<AudioSource>();
        sound.PhysicsSource = Obj("PhysicsSrc", snd.transform).AddComponent<AudioSource>();
        sound.VoiceSourse = Obj("VoiceSrc", snd.transform).AddComponent<AudioSource>();
        sound.EnemySource = Obj("EnemySrc", snd.transform).AddComponent<AudioSource>();
        Obj("ScoreManager", r).AddComponent<ScoreManager>();

        // One explosion prefab with an AudioSource serves as the destroy effect of every obstacle
        // made through Obstacle.
        effectPrefab = Prefab("Explosion");
        effectPrefab.AddComponent<AudioSource>();

        var pc = Obj("Particles", r);
        particles = pc.AddComponent<ParticleController>();
        foreach (var f in typeof(ParticleController).GetFields().Where(f => f.FieldType == typeof(ParticleSystem)))
            f.SetValue(particles, Obj(f.Name, pc.transform).AddComponent<ParticleSystem>());
        // Each public GameObject field of ParticleController becomes its own prefab with a
        // particle system, a line renderer and a Beam child.
        foreach (var f in typeof(ParticleController).GetFields().Where(f => f.FieldType == typeof(GameObject)))
        {
            var p = Prefab(f.Name);
            p.AddComponent<ParticleSystem>();
            p.AddComponent<LineRenderer>();
            Obj("Beam", p.transform);
            f.SetValue(particles, p);
        }

        projectiles = Obj("Projectiles", r).AddComponent<ProjectileController>();
        // Turret shots sit on layer 0 and deal 2 damage; drone rockets sit on layer 2 and deal 1.
        // Their kinematic rigidbodies let scripts move them while their colliders still report
        // contacts.
        var shot = Prefab("TurretShot", 0);
        shot.AddComponent<TurretProjectile>();
        Obstacle(shot, 2, true);
        shot.AddComponent<SphereCollider>().radius = 1f;
        shot.AddComponent<Rigidbody>().isKinematic = true;
        projectiles.turretProjectilePrefab = shot;
        var rocket = Prefab("DroneRocket", 2);
        Obstacle(rocket, 1, true);
        rocket.AddComponent<SphereCollider>().radius = 0.5f;
        rocket.AddComponent<Rigidbody>().isKinematic = true;
        projectiles.droneProjectilePrefab = rocket;

        // The order matters: BuildShip makes container, move and game, BuildHead builds on
        // container and move, BuildPanel adds its controller to the head, and BuildPrefabs writes
        // the prefabs into game.
        BuildHud(r);
        BuildShip(r, distance, bossFight);
        BuildHead();
        BuildPanel(r);
        BuildPrefabs();
    }

    /// <summary>Wakes the scene (Awake, OnEnable) as a scene load does; the first Step starts it.</summary>
    public FlightLevel Start()
    {
        // The game has run a while before a level loads (the gaze's hold timer counts from there).
        Engine.Run(0.2f);
        // Activating the root wakes every script under it at once, with all references already
        // set.
        root.SetActive(true);
        Engine.Step();
        return this;
    }

    void BuildHud(Transform r)
    {
        var hud = Obj("HUD", r);
        speedBar = Obj("SpeedBar", hud.transform).AddComponent<Slider>();
        // Unity's Slider defaults to a maximum of 1, so these sliders are raised to 10.
        speedBar.maxValue = 10;
        speedText = Obj("SpeedAmount", hud.transform).AddComponent<Text>();
        distBar = Obj("DistanceBar", hud.transform).AddComponent<Scrollbar>();
        distText = Obj("DistAmount", hud.transform).AddComponent<Text>();
        // AddPanel2 and DistAmount (1) have no field; they exist only under these names in the
        // HUD.
        Obj("AddPanel2", hud.transform).AddComponent<Scrollbar>();
        Obj("DistAmount (1)", hud.transform).AddComponent<Text>();
        enemyText = Obj("EnemyAmount", hud.transform).AddComponent<Text>();
        energyBar = Obj("EnergyBar", hud.transform).AddComponent<Slider>();
        energyBar.maxValue = 10;
        energyBarShoot = Obj("EnergyBarShoot", hud.transform).AddComponent<Slider>();
        energyBarShoot.maxValue = 10;
        hudCanvas = Obj("HUDCanvas (2)", hud.transform);
        hudCanvas.AddComponent<RectTransform>();
        // Ten sprites named 0 to 9, shared by the cursor's digits and the scrap popups.
        digits = Enumerable.Range(0, 10).Select(i => new Sprite { name = i.ToString() }).ToArray();
    }

    void BuildShip(Transform r, float distance, bool bossFight)
    {
        var st = Obj("SceneSettings", r);
        settings = st.AddComponent<SceneSettings>();
        settings.Distance = distance;
        settings.bossFight = bossFight;
        // points = floor((distance - 1) / 100) + 1. The default 301 gives floor(3) + 1 = 4
        // waypoints; 300 gives floor(2.99) + 1 = 3.
        int points = Mathf.FloorToInt((distance - 1f) / 100f) + 1;
        // For 4 points, path runs at z 300, 200, 100, 0, and testPathBack runs from distance in
        // steps of 100: 301, 201, 101, 1.
        settings.path = Path("Path", st.transform, points, i => new Vector3(0, 0, (points - 1 - i) * 100f));
        settings.testPathBack = Path("PathBack", st.transform, points, i => new Vector3(0, 0, distance - i * 100f));
        settings.Mines = Obj("Mines", r);
        settings.Turrets = Obj("Turrets", r);
        settings.Barries = Obj("Barriers", r);
        settings.HP = Obj("HP", r);
        settings.eventList = new List<ShooterEvents>();
        settings.eventUnits = new List<EnentUnit>();
        settings.VaultPoint = Obj("VaultPoint", r).transform;
        // The vault stands 50 beyond distance, at z 351 by default.
        settings.VaultPoint.position = new Vector3(0, 0, distance + 50f);
        settings.VaultAnimController = Obj("Vault", r);
        settings.VaultAnimController.AddComponent<Animator>();
        settings.VaultAnimController.AddComponent<VaultScripts>();
        settings.portal = Obj("Portal", r);
        settings.portalDestroyed = Obj("PortalDestroyed", r);
        // The destroyed portal starts hidden. The boss test expects it shown once the boss has
        // arrived.
        settings.portalDestroyed.SetActive(false);

        ship = Obj("Ship", r);
        spline = ship.AddComponent<SWS.splineMove>();
        ship.AddComponent<Animation>();
        container = Obj("ShipMoveContainer", ship.transform);
        // The turn into shooter mode: its events put the pilot and the guns into the fight.
        var change = new AnimationClip("ChangeMode", 1.5f);
        change.AddEvent(new AnimationEvent { time = 0.5f, functionName = "PilotShootState" });
        change.AddEvent(new AnimationEvent { time = 1f, functionName = "AcivateGun" });
        container.AddComponent<Animation>().AddClip(change, "ChangeMode");
        var mcs = container.AddComponent<MoveContainerScripts>();
        mcs.tunnel = Obj("Tunnel", container.transform);
        mcs.tunnel.AddComponent<MeshRenderer>();
        mcs.Asteroids = Obj("Asteroids", r).transform;
        mcs.Debris = Obj("Debris", r).transform;
        model = Obj("ShipModel", container.transform);
        // The hull box on layer 12 carries the CollisionDetector, which is handed the
        // GameController below.
        var hullGo = Obj("Hull", container.transform, 12);
        hullGo.AddComponent<BoxCollider>().size = new Vector3(4, 3, 6);
        hullGo.AddComponent<Rigidbody>().isKinematic = true;
        hull = hullGo.AddComponent<CollisionDetector>();
        var pilotGo = Obj("Pilot", container.transform);
        pilotGo.AddComponent<Animator>();
        pilot = pilotGo.AddComponent<PilotController>();
        mcs.pilot = pilot;

        move = ship.AddComponent<MoveShip>();
        move.shipMoveContainer = container.transform;
        move.shipModel = model.transform;
        move.maxSpeed = 20f;
        move.radius = 3f;
        move.damagePoints = new[] { Obj("DamagePoint", container.transform).transform };

        game = ship.AddComponent<GameController>();
        game.animationCurve = AnimationCurve.EaseInOut(0, 0, 10, 1);
        hull.gameController = game;
        // Private GameController values: an energy maximum of 10, 2 seconds to restore
        // acceleration, a glass material and two mask textures.
        Private(game, "EnergyAmountMax", 10);
        Private(game, "timeForRestoreAcceleration", 2f);
        Private(game, "glassMat", new Material());
        Private(game, "maskHard", new Texture());
        Private(game, "maskSoft", new Texture());
        // Each listed name must match a public GameController field. Each one gets its own object
        // under the root with an Animation.
        foreach (var name in new[] { "tipRepair", "tipCap", "tipCollect", "tipRotate", "tipShoot", "tipRepairInAvoider",
            "switchTip_GearVR", "reloadTip_GearVR", "repairFail", "switchTutor", "switchPlasmaTutor", "sirenObject", "scanVault", "alarmObj" })
        {
            var tip = Obj(name, r);
            tip.AddComponent<Animation>();
            typeof(GameController).GetField(name).SetValue(game, tip);
        }
        game.autoPilot = Obj("AutoPilot", r).AddComponent<Text>();
        game.enemyAmount = enemyText;
        game.reinforce = Obj("Reinforce", r);
        // Reinforce and its timer start hidden. The boss test reads the count from reinforceText
        // while they are shown.
        game.reinforce.SetActive(false);
        game.reinforceTime = Obj("ReinforceTime", r);
        game.reinforceTime.SetActive(false);
        reinforceText = game.reinforceTime.AddComponent<Text>();
        var shield = Obj("Shield", container.transform);
        shield.AddComponent<Animation>();
        game.shieldEffect = shield.transform;
        game.targetName = Obj("TargetName", r).AddComponent<Text>();
        game.targetIcon = Obj("TargetIcon", r).AddComponent<Image>();
        game.targetBG = Obj("TargetBG", r).AddComponent<Image>();
        // Eight sprites each for the artefact icons and their backgrounds.
        game.artefactSprites = Enumerable.Range(0, 8).Select(i => new Sprite()).ToList();
        game.artefactBGSprites = Enumerable.Range(0, 8).Select(i => new Sprite()).ToList();
        game.addScrapsPrefab = ScrapsPopup("AddScraps");
        game.removeScrapsPrefab = ScrapsPopup("RemoveScraps");

        ship.AddComponent<OVRScreenFade>();
        fade = ship.AddComponent<FadeScript>();
        // fadePrefab carries a RestartText TextMesh child; fadePrefab2 is only a renderer.
        var big = Prefab("FadeSphere");
        big.AddComponent<MeshRenderer>();
        Obj("RestartText", big.transform).AddComponent<TextMesh>();
        fade.fadePrefab = big;
        var small = Prefab("FadeSmall");
        small.AddComponent<MeshRenderer>();
        fade.fadePrefab2 = small;
        lose = Obj("Lose", r);
        lose.AddComponent<Animation>();
        lose.SetActive(false);
        fade.lose = lose;
        fade.Cabin = new[] { Obj("Cabin", container.transform) };
        fade.MyInterface = new[] { Obj("Interface", r) };

        results = ship.AddComponent<ScoreResults>();
        results.scoreUI_root = Obj("ScoreUI", r);
        results.scoreUI_root.SetActive(false);
        // Every public Text field of ScoreResults gets a Text under the hidden score root, named
        // after its field.
        foreach (var f in typeof(ScoreResults).GetFields().Where(f => f.FieldType == typeof(Text)))
            f.SetValue(results, Obj(f.Name, results.scoreUI_root.transform).AddComponent<Text>());
        results.stars = new[] { Obj("Star1", r), Obj("Star2", r), Obj("Star3", r) };
        titles = Obj("Titles", r);
        titles.AddComponent<Animation>();
        titles.SetActive(false);
        results.titlesRoot = titles;
    }

    void BuildHead()
    {
        // The head is a child of the container, so it moves with the ship, while Look and
        // LookAhead turn only the head.
        head = Obj("Head", container.transform);
        move.cameraContainer = head.transform;
        head.AddComponent<LineRenderer>();
        var screen = Obj("Screen", container.transform, 9);
        // A wide, thin box 5 ahead and 1 up on layer 9, the cockpit screen that screenMask
        // selects.
        screen.transform.localPosition = new Vector3(0, 1, 5);
        screen.AddComponent<BoxCollider>().size = new Vector3(20, 8, 0.1f);
        shooter = head.AddComponent<AvoidShootController>();
        // activeMask takes layers 8, 13 and 16, which covers the enemies and pickups. UI_Mask 5
        // matches the panel buttons that Button makes.
        shooter.activeMask = (1 << 8) | (1 << 13) | (1 << 16);
        shooter.screenMask = 1 << 9;
        shooter.UI_Mask = 1 << 5;
        shooter.UI_miniGame_Mask = 1 << 14;
        shooter.RocketSpeed = 200f;
        shooter.isCanReload = true;
        shooter.aimObj2 = Obj("Aim", head.transform);
        shooter.aimUI_Obj1 = Obj("AimUI", head.transform);
        shooter.aimUI_Obj2 = Obj("AimMiniGame", head.transform);
        var mark = Prefab("Mark");
        mark.AddComponent<MarkScript>();
        shooter.markPrefab = mark;
        var magnet = Obj("Magnet", container.transform);
        magnet.AddComponent<LineRenderer>();
        shooter.magnet = magnet.AddComponent<LaserBuild>();
        // Two gatling muzzles, one rocket point and a plasma point sit on the container. Each of
        // the three gun objects gets a single barrel.
        shooter.GatlingPoints = new[] { Obj("GatlingL", container.transform).transform, Obj("GatlingR", container.transform).transform };
        shooter.RocketPoints = new[] { Obj("RocketPoint", container.transform).transform };
        shooter.PlasmaPoint = Obj("PlasmaPoint", container.transform).transform;
        shooter.Gatlings = Gun("Gatlings", GunType.Gatlings);
        shooter.Rockets = Gun("Rockets", GunType.Rockets);
        shooter.Special = Gun("Special", GunType.Special);
        shooter.gatlingParticles = Obj("GatlingParticles", shooter.Gatlings.transform).AddComponent<ParticleSystem>();
        shooter.EnemyEnergyBar = Obj("EnemyEnergy", head.transform);
        shooter.EnemyEnergyBar.AddComponent<Slider>().maxValue = 10;
        var load = Obj("PlasmaLoad", head.transform);
        load.AddComponent<Slider>();
        shooter.plasmaLoadingObj = new[] { load };

        var cur = Obj("Cursor", head.transform);
        cursor = cur.AddComponent<GearVR_cursorCanvas>();
        cursor.shootController = shooter;
        cursor.ammoGutling = Obj("AmmoGatling", cur.transform).AddComponent<Slider>();
        cursor.ammoGutling.maxValue = 10;
        cursor.firstDigitImage = Obj("Digit1", cur.transform).AddComponent<Image>();
        cursor.secondDigitImage = Obj("Digit2", cur.transform).AddComponent<Image>();
        cursor.icon = Obj("Icon", cur.transform).AddComponent<Image>();
        // The cursor shows its counts with the shared digit sprites.
        cursor.numbers = digits;
        cursor.rocketIconSprite = new Sprite { name = "rocket" };
        cursor.plasmaIconSprite = new Sprite { name = "plasma" };
        shooter.gearVrCursorMenu = cursor;
    }

    /// <summary>
    /// The shoot panel below the view: the repair button and the three weapon buttons, tagged
    /// colliders on layer 5 that the head's UIColliderController fills by gaze.
    /// </summary>
    void BuildPanel(Transform r)
    {
        // The panel controller sits on the head, and its mask 1 << 5 selects only the layer 5
        // buttons.
        panel = head.AddComponent<UIColliderController>();
        panel.mask = 1 << 5;
        var hpBox = Obj("HpBox", container.transform);
        hpSlider = Obj("HpSlider", hpBox.transform).AddComponent<Slider>();
        Obj("frameEn", hpBox.transform);
        panel.Hp_slider = hpSlider;
        // The repair button sits at (0, -6, 3) in container space.
        hpButton = Button("HP_bar", new Vector3(0, -6, 3));
        var w1 = Obj("Weapon1Box", container.transform);
        weaponSliders[0] = Obj("Slider", w1.transform).AddComponent<Slider>();
        Obj("frame", w1.transform);
        // Weapon 1's slider is a direct child of its box, while weapons 2 and 3 hold theirs under
        // an Inner child. Each box also has a frame.
        for (int i = 1; i < 3; i++)
        {
            var box = Obj("Weapon" + (i + 1) + "Box", container.transform);
            var inner = Obj("Inner", box.transform);
            weaponSliders[i] = Obj("Slider", inner.transform).AddComponent<Slider>();
            Obj("frame", box.transform);
        }
        panel.weapon_1_slider = weaponSliders[0];
        panel.weapon_2_slider = weaponSliders[1];
        panel.weapon_3_slider = weaponSliders[2];
        // The weapon buttons go at x = -3 + 3i: -3, 0 and 3, all at y -3 and z 3.
        for (int i = 0; i < 3; i++)
            weaponButtons[i] = Button("Weapon " + (i + 1), new Vector3(-3 + 3 * i, -3, 3));
        panel.repearingText = Obj("Repairing", r).AddComponent<Text>();
        panel.weapon_2_icon = Obj("W2Icon", r).AddComponent<Image>();
        panel.weapon_3_icon = Obj("W3Icon", r).AddComponent<Image>();
        panel.weapon_2_amount_text = Obj("W2Amount", r).AddComponent<Text>();
        panel.weapon_3_amount_text = Obj("W3Amount", r).AddComponent<Text>();
        panel.weapon_2_open = Obj("W2Open", r);
        panel.weapon_2_lock = Obj("W2Lock", r);
        panel.weapon_3_open = Obj("W3Open", r);
        panel.weapon_3_lock = Obj("W3Lock", r);
        scrapText = Obj("Scraps", r).AddComponent<Text>();
        panel.ScrapAmountText = scrapText;
    }

    /// <summary>Enemy prefabs of the way back: a drone, the captain and the boss.</summary>
    void BuildPrefabs()
    {
        dronePrefab = DronePrefab("Drone", 1.5f, 2f, EnemyType.Drone, 2);
        // The drone's body, its first child, is an obstacle with 0 damage and saveObject off. Its
        // mainObject is the prefab root.
        Obstacle(dronePrefab.transform.GetChild(0).gameObject, 0, false).mainObject = dronePrefab;
        game.dronPrefab = dronePrefab;

        capPrefab = Chaser("Captain", EnemyType.Captain, 20);
        game.capPrefab = capPrefab;
        // The boss is a chaser with 3000 hp, tagged Boss, with an armingTime of 5 and its damage
        // target on a Core child.
        bossPrefab = Chaser("Boss", EnemyType.Boss, 3000);
        bossPrefab.tag = "Boss";
        bossPrefab.AddComponent<BossArming>().armingTime = 5;
        bossPrefab.GetComponent<CatchUpScript>().damageTarget = Obj("Core", bossPrefab.transform).transform;
        game.bossPrefab = bossPrefab;

        var bfs = Prefab("BossFightSounds");
        bfs.AddComponent<AudioSource>();
        var bf = bfs.AddComponent<BossFightSounds>();
        bf.bossSpeech = Enumerable.Range(0, 4).Select(i => new AudioClip("speech" + i)).ToArray();
        bf.voicePrepareToShoot = new AudioClip("prepare");
        bf.TrapDestroy = new AudioClip("trapDestroy");
        // Registered so that a Resources lookup by the name BossFightSounds finds it. The four
        // speech clips are named speech0 to speech3.
        Resources.Register("BossFightSounds", bfs);
    }

    /// <summary>An enemy flown by a DroneScript: its body on the enemy layer, shooting from a barrel.</summary>
    public GameObject DronePrefab(string name, float radius, float shootPeriod, EnemyType type, int hp)
    {
        var prefab = Prefab(name);
        // The body on layer 8 carries the collider and the DroneScript, whose main is the prefab
        // root.
        var body = Obj(name + "Body", prefab.transform, 8);
        body.AddComponent<SphereCollider>().radius = radius;
        var ai = body.AddComponent<DroneScript>();
        ai.main = prefab.transform;
        ai.flyCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        ai.catchTime = 1f;
        ai.shootPeriod = shootPeriod;
        ai.barrelPoint = Obj("Barrel", body.transform).transform;
        Enemy(body, type, hp);
        return prefab;
    }

    /// <summary>Captain or boss: follows the ship's path and launches rockets at it.</summary>
    GameObject Chaser(string name, EnemyType type, int hp)
    {
        // Unlike a drone, the chaser's root itself sits on layer 8 and carries the collider,
        // spline mover, enemy and launcher.
        var go = Prefab(name, 8);
        go.AddComponent<SphereCollider>().radius = 3f;
        go.AddComponent<SWS.splineMove>();
        go.AddComponent<CatchUpScript>();
        Enemy(go, type, hp);
        var launch = go.AddComponent<RocketLaunch>();
        // One rocket every 2 seconds, flying for 1 second and doing 1 damage. The rocket prefab's
        // frags array is empty, not null.
        launch.launchPeriod = 2f;
        launch.rocketFlyTime = 1f;
        launch.rocketDamage = 1;
        var rocket = Prefab(name + "Rocket");
        rocket.AddComponent<BossRocket>();
        var rocketBody = Obj("RocketBody", rocket.transform, 8);
        rocketBody.AddComponent<SphereCollider>().radius = 1f;
        Enemy(rocketBody, EnemyType.Rocket, 1);
        rocketBody.AddComponent<FragBossRocket>();
        rocket.GetComponent<BossRocket>().frags = new GameObject[0];
        launch.rocketPrefab = rocket;
        return go;
    }

    public GameObject Obj(string name, Transform parent, int layer = 0)
    {
        // Each object is made through TestEnv.Make under its parent, on layer 0 unless a layer is
        // given.
        var go = TestEnv.Make(name, parent);
        go.layer = layer;
        return go;
    }

    public GameObject Prefab(string name, int layer = 0)
    {
        // Made with new GameObject outside the level root and marked through Engine.MakePrefab.
        var go = new GameObject(name);
        go.layer = layer;
        Engine.MakePrefab(go);
        return go;
    }

    public EnemyScript Enemy(GameObject go, EnemyType type, int hp)
    {
        var e = go.AddComponent<EnemyScript>();
        e.enemyType = type;
        // hp starts equal to maxHp.
        e.maxHp = hp;
        e.hp = hp;
        return e;
    }

    public ObstacleObject Obstacle(GameObject go, int damage, bool save)
    {
        var o = go.AddComponent<ObstacleObject>();
        o.damage = damage;
        o.saveObject = save;
        o.destroyEffect = effectPrefab;
        return o;
    }

    GameObject Button(string tag, Vector3 local)
    {
        // The tag carries the button's role, such as HP_bar or Weapon 2. The name adds " button",
        // and the object sits on layer 5 with a thin box.
        var b = Obj(tag + " button", container.transform, 5);
        b.tag = tag;
        b.transform.localPosition = local;
        b.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.2f);
        return b;
    }

    GunsRotation Gun(string name, GunType type)
    {
        var go = Obj(name, container.transform);
        go.AddComponent<Animation>();
        var gun = go.AddComponent<GunsRotation>();
        gun.gunType = type;
        // Each gun has a single barrel, which tests read as guns[0].
        gun.guns = new[] { Obj("Barrel", go.transform).transform };
        var anim = go.AddComponent<GunAnimatorControll>();
        anim.leftGun = Obj("GunAnimator", go.transform).AddComponent<Animator>();
        return gun;
    }

    GameObject ScrapsPopup(string name)
    {
        var p = Prefab(name);
        p.AddComponent<RectTransform>();
        var maker = p.AddComponent<ScrapsAmountMaker>();
        maker.firstDigitImage = Obj("D1", p.transform).AddComponent<Image>();
        maker.secondDigitImage = Obj("D2", p.transform).AddComponent<Image>();
        maker.numbers = digits;
        return p;
    }

    SWS.PathManager Path(string name, Transform parent, int count, System.Func<int, Vector3> at)
    {
        var pm = Obj(name, parent).AddComponent<SWS.PathManager>();
        pm.waypoints = new Transform[count];
        for (int i = 0; i < count; i++)
        {
            // The waypoints are children of the manager, named after it with their index and
            // placed at at(i).
            pm.waypoints[i] = Obj(name + i, pm.transform).transform;
            pm.waypoints[i].position = at(i);
        }
        return pm;
    }

    static void Private(object o, string field, object value)
    {
        // Only non-public instance fields are searched. A name that does not match makes GetField
        // return null, and SetValue then throws.
        o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
    }

    /// <summary>Errors the scripts logged (an exception in a script is logged, as the engine does).</summary>
    public static string Errors()
    {
        // Joins every logged message that contains "Exception". An empty string means none was
        // logged, which the level tests assert.
        return string.Join("\n", Debug.Messages.Where(m => m.Contains("Exception")));
    }

    /// <summary>Turns the head's gaze onto a point.</summary>
    public void Look(Vector3 point)
    {
        // LookAt turns the head in world space toward the point; the ship and container keep their
        // orientation.
        head.transform.LookAt(point);
    }

    /// <summary>Turns the gaze back to straight ahead.</summary>
    public void LookAhead()
    {
        head.transform.localRotation = Quaternion.identity;
    }

    /// <summary>The way back as the vault scene starts it once the puzzle is won.</summary>
    public void StartWayBack()
    {
        // The scene's opening fade is over and the flight out has ended at the vault, which stops
        // the forward flight.
        Engine.Run(1.2f);
        // canMove is a static field of MoveShip, so setting it here affects MoveShip as a whole,
        // not just this ship.
        MoveShip.canMove = false;
        move.StartWayBack(true);
    }

    /// <summary>An enemy on the gaze line, distance ahead of the ship.</summary>
    public EnemyScript Target(EnemyType type, int hp, float distance = 30f)
    {
        // The target sits on layer 8, where activeMask takes it. It is placed along z from the
        // ship's current position, which lies on the gaze line only while the head looks straight
        // ahead.
        var go = Obj("Target" + type, root.transform, 8);
        go.transform.position = ship.transform.position + new Vector3(0, 0, distance);
        go.AddComponent<SphereCollider>().radius = 2f;
        return Enemy(go, type, hp);
    }
}
