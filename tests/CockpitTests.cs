/*
 * Builds small scenes from single objects and moves game time with Engine.Run and Step to check
 * behaviour within tolerances. The checks cover cockpit parts that swing, spin and glow, the
 * magnet and guns that follow the gaze, the HUD frame rate, the menu corners and intro, the
 * headset and controller choices, and the demo path mover. Most objects are made active and wake
 * at once. Held makes them inactive, so a test can set fields before components that read them on
 * waking see them. Tests built on FlightLevel finish by asserting that no script logged an
 * exception.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Cockpit and scene behaviours and the demo move, each in the scene that holds it.
/// </summary>
public class CockpitTests
{
    /// <summary>An object built inactive, as a scene holds it before loading.</summary>
    static GameObject Held(string name, Transform parent = null)
    {
        var go = TestEnv.Make(name, parent);
        go.SetActive(false);
        return go;
    }

    [Fact]
    public void PartsSwingSpinAndGlow()
    {
        TestEnv.Fresh();
        var door = TestEnv.Make("Door");
        // The door moves and turns between the Open pose (z 10, turned 90 degrees about y) and
        // Closed at the origin.
        var swing = door.AddComponent<RotateDinamicObject>();
        swing.movement = true;
        swing.rotation = true;
        swing.firstPoint = TestEnv.Make("Open").transform;
        swing.firstPoint.position = new Vector3(0, 0, 10);
        swing.firstPoint.rotation = Quaternion.Euler(0, 90, 0);
        swing.secondPoint = TestEnv.Make("Closed").transform;
        // The asserts assume a two second swing every 3 seconds. At 2.1 s the door rests exactly
        // at open; by about 4 s it is halfway back, with z between 4 and 6.
        swing.Interval = 3f;
        // A hatch on the default interval, which equals its swing time.
        var hatch = TestEnv.Make("Hatch");
        var hatchSwing = hatch.AddComponent<RotateDinamicObject>();
        // The hatch shares the door's poses but keeps its default interval and leaves rotation
        // unset, so only its position is checked.
        hatchSwing.movement = true;
        hatchSwing.firstPoint = swing.firstPoint;
        hatchSwing.secondPoint = swing.secondPoint;

        var fan = TestEnv.Make("Fan").AddComponent<SimpleRotation>();
        // 90 degrees a second about z, so one second gives about 90, as asserted.
        fan.rotationSpeed = 90f;

        var cube = TestEnv.Make("Tesseract");
        var glow = TestEnv.Make("Mesh", cube.transform).AddComponent<MeshRenderer>();
        var tesseract = cube.AddComponent<TesseractAnim>();
        tesseract.rotationSpeed = 30f;
        // 30 degrees a second about y. illum is expected to show up on the mesh child's material
        // as _Intensity.
        tesseract.illum = 0.7f;

        var spinnerGo = TestEnv.Make("Loading");
        spinnerGo.AddComponent<RectTransform>();
        var ring = spinnerGo.AddComponent<Image>();
        spinnerGo.AddComponent<ZalsaRix.MaterialDesignLoadingAnimationScript>();

        Engine.Run(1f);
        // Half way through its two seconds, eased: half the way and half the turn.
        Assert.InRange(door.transform.position.z, 4.5f, 5.5f);
        Assert.InRange(door.transform.eulerAngles.y, 40f, 50f);
        Assert.InRange(fan.transform.eulerAngles.z, 88f, 92f);
        Assert.InRange(cube.transform.eulerAngles.y, 29f, 31f);
        // Renderer.material returns the renderer's own material instance, so this reads what
        // TesseractAnim wrote to it.
        Assert.Equal(0.7f, glow.material.GetFloat("_Intensity"));
        // The ring turns 200 to 400 degrees a second while its arc breathes between 0.2 and 0.8.
        Assert.InRange(spinnerGo.transform.eulerAngles.z, 215f, 250f);
        Assert.InRange(ring.fillAmount, 0.65f, 0.75f);

        Engine.Run(1.1f);
        // Exact equality: the eased swing ends exactly on the open pose and holds it there until
        // the next swing starts.
        Assert.Equal(new Vector3(0, 0, 10), door.transform.position);
        Assert.InRange(door.transform.eulerAngles.y, 89.9f, 90.1f);
        // The hatch has just turned back from the open pose.
        Assert.InRange(hatch.transform.position.z, 9f, 10f);
        // The next swing, a second later, heads back to the closed pose.
        Engine.Run(2f);
        Assert.InRange(door.transform.position.z, 4f, 6f);
    }

    [Fact]
    public void MagnetAndGunsFollowWhatTheGazeFinds()
    {
        TestEnv.Fresh();
        var level = new FlightLevel();
        // Layer 13 is a pickup layer in the head's activeMask. The pickup is placed 40 ahead on
        // the straight gaze line, so the first frame's gaze finds it.
        var pickup = level.Obj("Repair", level.settings.HP.transform, 13);
        pickup.transform.position = new Vector3(0, 0, 40);
        pickup.AddComponent<SphereCollider>().radius = 1f;
        var heal = pickup.AddComponent<HealScript>();
        heal.RotateObject = pickup.transform;
        // HealScript gets its turning object and its icon from these two fields.
        heal.icon = level.Obj("Icon", pickup.transform).AddComponent<lookAt>();
        // The gatlings' show clip arms them at its end.
        var show = new AnimationClip("ShowGatlings", 0.5f);
        show.AddEvent(new AnimationEvent { time = 0.5f, functionName = "ActivateGuns" });
        level.shooter.Gatlings.GetComponent<Animation>().AddClip(show, "ShowGatlings");
        level.Start();

        // Caught at once: the beam joins the magnet and the pickup as it flies in.
        var beam = level.shooter.magnet.GetComponent<LineRenderer>();
        Engine.Step();
        Assert.True(beam.enabled);
        Assert.Equal(level.shooter.magnet.transform.position, beam.GetPosition(0));
        // The far end is where the pickup was when the magnet drew it, on its way in.
        Assert.InRange(beam.GetPosition(1).z, pickup.transform.position.z, 40f);
        Engine.Run(0.5f);
        // Half a second later the pickup is destroyed, which a UnityEngine.Object tests as false,
        // and the beam is switched off.
        Assert.False(pickup);
        Assert.False(beam.enabled);

        // The guns turn only on the way back. The two seconds cover the ChangeMode clip, whose
        // events at 0.5 s and 1 s put the pilot and the guns into the fight.
        level.StartWayBack();
        Engine.Run(2f);
        Transform barrel = level.shooter.Gatlings.guns[0];
        // (0.5, 0, 0.866) is 30 degrees right of forward, since sin 30 = 0.5 and cos 30 = 0.866.
        // After 1.5 s the barrel settles near 30 degrees.
        level.Look(level.head.transform.position + new Vector3(0.5f, 0, 0.866f));
        Engine.Run(1.5f);
        Assert.InRange(Vector3.Angle(barrel.forward, Vector3.forward), 29f, 31f);
        // Looking back over the shoulder, the guns stop at their 90 degrees.
        level.Look(level.head.transform.position + new Vector3(0.5f, 0, -0.866f));
        // The point is 150 degrees from forward, beyond where the guns can turn.
        Engine.Run(1.5f);
        Assert.InRange(Vector3.Angle(barrel.forward, Vector3.forward), 89f, 91f);
        Assert.Equal("", FlightLevel.Errors());
    }

    [Fact]
    public void HudReadsTheFrameRate()
    {
        TestEnv.Fresh();
        var level = new FlightLevel();
        // HUDFPS sits on the ship and writes to speedText. The asserted 60.0 comes from the
        // engine's frame steps during the one second run.
        level.ship.AddComponent<HUDFPS>();
        var eq = level.Obj("Equalizer", level.root.transform);
        var bars = Enumerable.Range(0, 8).Select(i => level.Obj("Bar" + i, eq.transform).AddComponent<Image>()).ToArray();
        // Eight equalizer bars go to temp_script as its images. The test only checks that driving
        // them logs no exception.
        eq.AddComponent<temp_script>().image = bars;
        level.Start();
        Engine.Run(1f);
        Assert.Equal("60.0 FPS", level.speedText.text);
        Assert.Equal("", FlightLevel.Errors());
    }

    [Fact]
    public void MenuCornersGrowUnderTheGazeAndTheIntroOpensTheFirstRun()
    {
        TestEnv.Fresh();
        var s = new MenuScene();
        // A WalkerCreator with menu set, as the menu scene holds it.
        TestEnv.Make("Walker").AddComponent<WalkerCreator>().menu = true;
        var cam = TestEnv.Make("Eye").AddComponent<Camera>();
        var introRoot = Held("Intro");
        var introScreen = TestEnv.Make("IntroScreen", introRoot.transform);
        introScreen.AddComponent<MeshRenderer>();
        introRoot.AddComponent<Animation>();
        var intro = introRoot.AddComponent<intro_first>();
        intro.intro = introScreen;
        // onlyIntro is a culling mask holding only layer 20. While the intro plays the camera sees
        // that layer alone, and disabling the intro gives back the camera's previous mask of -1,
        // every layer.
        intro.onlyIntro = 1 << 20;
        intro.myMainCameras = new[] { cam };
        introRoot.SetActive(true);

        var button = s.Button(-1);
        var cornersGo = Held("Corners", button.transform);
        cornersGo.tag = "Level";
        var corners = cornersGo.AddComponent<CornersController>();
        // A mask of -1 covers every layer, so the gaze may find the button on any layer.
        corners.mask = -1;
        corners.transformObject = TestEnv.Make("Frame", cornersGo.transform).AddComponent<RectTransform>();
        // Scale z starts at 0. Under the gaze it reaches about half after 0.25 s and 1 by 0.55 s,
        // then falls back to 0 within 0.6 s of looking away.
        corners.transformObject.localScale = new Vector3(1, 1, 0);
        cornersGo.SetActive(true);

        Engine.Step();
        Assert.Equal(1 << 20, cam.cullingMask);
        Assert.True(introScreen.activeSelf);
        Assert.Equal(new[] { "intro" }, introRoot.GetComponent<Animation>().Played);
        Assert.Equal(new Color(1, 1, 1, 0), introScreen.GetComponent<Renderer>().material.GetColor("_TintColor"));
        // The intro's end leaves the cameras as they were.
        introRoot.SetActive(false);
        Assert.Equal(-1, cam.cullingMask);

        Engine.Run(1.1f);
        s.Gaze(s.story, 0.2f);
        s.head.transform.LookAt(button.transform);
        Engine.Run(0.25f);
        Assert.InRange(corners.transformObject.localScale.z, 0.45f, 0.55f);
        Engine.Run(0.3f);
        Assert.Equal(1f, corners.transformObject.localScale.z);
        s.head.transform.LookAt(s.panel.transform);
        Engine.Run(0.6f);
        Assert.Equal(0f, corners.transformObject.localScale.z);
        // cornersActivate plays once, for the single time the gaze reached the button.
        Assert.Single(s.sound.PlayerSourse.Played, s.sound.cornersActivate);
    }

    [Fact]
    public void HeadsetOrControllerChoosesLogoMenuAndTips()
    {
        // The same scene is built twice, once with a controller and once with the headset.
        // GearVR_Mode and joystickAvaliable are static, so each run begins with TestEnv.Fresh.
        foreach (bool headset in new[] { false, true })
        {
            TestEnv.Fresh();
            GlobalPointManager.GearVR_Mode = headset;
            var ui = Held("UI");
            var logo = TestEnv.Make("Logo", ui.transform).AddComponent<Image>();
            var choose = logo.gameObject.AddComponent<ChooseSpriteLogo>();
            choose.Logo = new Sprite { name = "logo" };
            choose.gearLogo = new Sprite { name = "gear" };
            var menus = ui.AddComponent<ControllerMenu>();
            menus.gearMenu = TestEnv.Make("GearMenu", ui.transform);
            menus.defaultMenu = TestEnv.Make("DefaultMenu", ui.transform);
            var tips = TestEnv.Make("Tips", ui.transform).AddComponent<JoystickCheckerForTips>();
            tips.NeedMoreUpdate = true;
            tips.tipIcon = TestEnv.Make("TipIcon", ui.transform).AddComponent<Image>();
            tips.tipText = TestEnv.Make("TipText", ui.transform).AddComponent<Text>();
            tips.tipIcons = new[] { new Sprite { name = "gaze" }, new Sprite { name = "pad" } };
            // The texts hold a backslash followed by n, and the asserts expect a real newline, so
            // the tips script turns that pair into a line break.
            tips.tipTexts = new[] { "Look at\\nthe button", "Press\\nA" };
            tips.tipObj = new[] { TestEnv.Make("PadHint", ui.transform) };
            TestEnv.Make("Joystick").AddComponent<JoystickChecker>();
            ui.SetActive(true);

            Engine.Run(1.1f);
            Assert.Equal(headset ? "gear" : "logo", logo.sprite.name);
            Assert.Equal(headset, menus.gearMenu.activeSelf);
            Assert.Equal(!headset, menus.defaultMenu.activeSelf);
            Assert.Equal("Look at\nthe button", tips.tipText.text);
            Assert.Equal("gaze", tips.tipIcon.sprite.name);
            Assert.False(tips.tipObj[0].activeSelf);
            Assert.False(GlobalPointManager.joystickAvaliable);

            // A controller plugged in: the tips follow within a second, and the choice survives
            // a scene load.
            Input.SetJoystickNames(new[] { "Pad" });
            Engine.Run(1f);
            Assert.Equal("Press\nA", tips.tipText.text);
            Assert.Equal("pad", tips.tipIcon.sprite.name);
            Assert.True(tips.tipObj[0].activeSelf);
            Assert.True(GlobalPointManager.joystickAvaliable);
            // After the scene load the joystick list is emptied. joystickAvaliable goes false
            // within 1.1 s, so the check keeps running after the load.
            Engine.LoadScene("Menu");
            Input.SetJoystickNames(new string[0]);
            Engine.Run(1.1f);
            Assert.False(GlobalPointManager.joystickAvaliable);
        }
    }

    [Fact]
    public void DemoMoveWaitsForTheUpArrow()
    {
        TestEnv.Fresh();
        var cart = Held("Camera");
        var path = TestEnv.Make("Path").AddComponent<SWS.PathManager>();
        // Three waypoints 10 apart along z: 0, 10 and 20.
        path.waypoints = Enumerable.Range(0, 3).Select(i => TestEnv.Make("P" + i, path.transform).transform).ToArray();
        for (int i = 0; i < 3; i++)
            path.waypoints[i].position = new Vector3(0, 0, 10 * i);
        var move = cart.AddComponent<SWS.splineMove>();
        move.SetPath(path);
        // At speed 5 the cart covers about 5 units in the one second after the tween starts, hence
        // 4.8 to 5.2.
        move.speed = 5f;
        cart.AddComponent<CameraInputDemo>();
        cart.SetActive(true);

        Engine.Run(1f);
        Assert.Equal(Vector3.zero, cart.transform.position);
        Assert.False(move.tween.IsPlaying());
        // The down arrow leaves the cart where it is; only the up arrow starts it.
        Input.PressKey(KeyCode.DownArrow);
        Engine.Run(0.5f);
        Assert.Equal(Vector3.zero, cart.transform.position);

        Input.PressKey(KeyCode.UpArrow);
        // The Step after the press lets the key register before the second of movement runs.
        Engine.Step();
        Engine.Run(1f);
        Assert.True(move.tween.IsPlaying());
        Assert.InRange(cart.transform.position.z, 4.8f, 5.2f);
    }
}
