/*
 * Builds the menu scene in code and checks it end to end: the boot loader, the opening fade and
 * story, the three main buttons, level locks and stars, ability upgrades and two settings.
 * MenuScene gives each gaze target its own spot, so pointing the head at one reaches only that
 * target. Gaze holds the look, then turns the head to the panel so the gaze leaves the target.
 * Every test starts from TestEnv.Fresh; most build a MenuScene and wait 1.1 seconds for the
 * opening before gazing.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Builds the menu scene's objects as the scene file holds them: the sounds, the interface root and
/// its references, the story panel, the walker, and the head that gazes (UI_LevelMenu).
/// </summary>
public class MenuScene
{
    public SoundController sound;
    public Animation menuAnim;
    public SceneMenuRef refs;
    public Story_UI story;
    public WalkerMenuAnimationScript walker;
    public LevelInfo startButton;
    public GameObject head, panel;
    public UI_LevelMenu levelMenu;
    public Renderer fadeSphere;
    /// <summary>
    /// Counts the targets made so far; each new target takes the next x position.
    /// </summary>
    int slot;

    /// <summary>
    /// Each group is made inactive, its components filled, and only then activated, so no component
    /// wakes with empty references.
    /// </summary>
    public MenuScene()
    {
        var snd = TestEnv.Make("Sounds");
        snd.SetActive(false);
        snd.AddComponent<Animation>();
        sound = snd.AddComponent<SoundController>();
        // Every AudioClip field gets a clip named after the field, so tests can compare played
        // clips with the fields they came from.
        foreach (var f in typeof(SoundController).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(sound, new AudioClip(f.Name));
        sound.ambientSource = TestEnv.Make("Ambient", snd.transform).AddComponent<AudioSource>();
        sound.PlayerSourse = TestEnv.Make("Player", snd.transform).AddComponent<AudioSource>();
        sound.PhysicsSource = TestEnv.Make("Physics", snd.transform).AddComponent<AudioSource>();
        sound.VoiceSourse = TestEnv.Make("Voice", snd.transform).AddComponent<AudioSource>();
        sound.EnemySource = TestEnv.Make("Enemy", snd.transform).AddComponent<AudioSource>();
        snd.SetActive(true);

        var allUI = TestEnv.Make("AllUI");
        menuAnim = allUI.AddComponent<Animation>();
        var r = TestEnv.Make("SceneRef");
        r.SetActive(false);
        refs = r.AddComponent<SceneMenuRef>();
        refs.allUI = allUI;
        // Each GameObject field of SceneMenuRef except allUI gets its own inactive child with an
        // Animation, so tips such as mission_tip_tutor start hidden.
        foreach (var f in typeof(SceneMenuRef).GetFields().Where(f => f.FieldType == typeof(GameObject) && f.Name != "allUI"))
        {
            var tip = TestEnv.Make(f.Name, r.transform);
            tip.AddComponent<Animation>();
            tip.SetActive(false);
            f.SetValue(refs, tip);
        }
        refs.backButton = TestEnv.Make("BackAlpha", r.transform).AddComponent<CanvasGroup>();
        refs.abilityList = new AbilityInfo[0];
        var st = Target("Story", "ActiveObject_UI");
        story = st.AddComponent<Story_UI>();
        // Four story pages, all hidden at first; the opening shows the one that matches progress.
        story.pages = Enumerable.Range(0, 4).Select(i => TestEnv.Make("Page" + i, st.transform)).ToArray();
        foreach (var p in story.pages)
            p.SetActive(false);
        refs.StoryUI = story;
        st.SetActive(true);
        r.SetActive(true);

        // The panel sits at z -10, away from the targets at z 10, with a 5×5 collider. Gaze turns
        // the head here after each look.
        panel = Target("Panel", "UI_Panel");
        panel.transform.position = new Vector3(0, 0, -10);
        panel.GetComponent<BoxCollider>().size = new Vector3(5, 5, 1);
        panel.SetActive(true);
        // Buttons -1, -2 and -3 open the mission, ability and artefact panels, as
        // MenuButtonsOpenTheirPanels checks.
        for (int i = -1; i >= -3; i--)
            Level(i);

        var w = TestEnv.Make("Walker");
        w.SetActive(false);
        walker = w.AddComponent<WalkerMenuAnimationScript>();
        walker.walkerAnimation = w.AddComponent<Animation>();
        walker.artefactHolder = TestEnv.Make("Holder", w.transform).AddComponent<Animation>();
        walker.missionButtons = TestEnv.Make("MissionButtons", w.transform);
        // The start (-4) and back (-5) buttons sit under the walker's mission buttons. They stay
        // hidden until a level without a briefing brings the ship out.
        startButton = Level(-4, parent: walker.missionButtons.transform);
        Level(-5, parent: walker.missionButtons.transform);
        walker.missionButtons.SetActive(false);
        w.SetActive(true);

        head = TestEnv.Make("Head");
        head.SetActive(false);
        fadeSphere = TestEnv.Make("FadeSphere", head.transform).AddComponent<MeshRenderer>();
        head.AddComponent<FadeInMenuScript>().fadeObject = fadeSphere;
        levelMenu = head.AddComponent<UI_LevelMenu>();
        // -1 as a layer mask covers every layer.
        levelMenu.mask = -1;
        levelMenu.triggeringTime = 0.45f;
        levelMenu.cursorObject = TestEnv.Make("Cursor", head.transform);
        head.SetActive(true);
    }

    /// <summary>An inactive gaze target with a collider, in its own place in front of the head.</summary>
    public GameObject Target(string name, string tag, Transform parent = null)
    {
        var go = TestEnv.Make(name, parent);
        go.SetActive(false);
        go.tag = tag;
        // Targets line up three units apart along x at z 10, so each is in a separate line of
        // sight: the first at -45, the next at -42, and so on.
        go.transform.position = new Vector3(-45 + 3 * slot++, 0, 10);
        go.AddComponent<BoxCollider>();
        return go;
    }

    public LevelInfo Level(int num, string scene = null, bool notBriefing = true, Transform parent = null)
    {
        // Each level button gets one lock, one open marker and three stars. notBriefing defaults
        // to true, so a level skips the briefing unless a test asks otherwise.
        var go = Target("Level" + num, "Level", parent);
        var level = go.AddComponent<LevelInfo>();
        level.levelNum = num;
        level.sceneLoadName = scene;
        level.notBriefing = notBriefing;
        level.slider = go.AddComponent<Slider>();
        level.lockUI = new[] { TestEnv.Make("Lock", go.transform) };
        level.openUI = new[] { TestEnv.Make("Open", go.transform) };
        level.stars = Enumerable.Range(0, 3).Select(i => TestEnv.Make("Star" + i, go.transform)).ToArray();
        go.SetActive(true);
        return level;
    }

    public static void SetField(object target, string name, object value)
    {
        // GetField returns null for a name that does not exist, so a wrong name throws here.
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    /// <summary>Turns the head to the target and holds the gaze.</summary>
    public void Gaze(Component target, float seconds = 0.5f)
    {
        // Two frames after looking away give the menu time to react before the caller asserts.
        head.transform.LookAt(target.transform);
        Engine.Run(seconds);
        head.transform.LookAt(panel.transform);
        Engine.Step(2);
    }

    public LevelInfo Button(int num)
    {
        // First throws when no LevelInfo has that number, so a missing button fails the test at
        // once.
        return Object.FindObjectsOfType<LevelInfo>().First(l => l.levelNum == num);
    }

    public bool Played(string clip)
    {
        return menuAnim.Played.Contains(clip);
    }
}

public class MenuTests
{
    [Fact]
    public void BootLoadsTutorialOnFirstRunThenMenu()
    {
        // Both cases run in one test: without a finished tutorial the loader opens TutorLvl, and
        // with one it opens Menu. TestEnv.Fresh before each pass keeps the first run from
        // affecting the second.
        foreach (bool ended in new[] { false, true })
        {
            TestEnv.Fresh();
            GlobalPointManager.tutorEnded = ended;
            TestEnv.Make("Loader").AddComponent<LevelLoader>();
            Engine.Run(1.1f);
            Assert.Equal(ended ? "Menu" : "TutorLvl", Application.loadedLevelName);
        }
    }

    [Fact]
    public void FadeRevealsMenuAndFirstStoryClosesOnGaze()
    {
        TestEnv.Fresh();
        var s = new MenuScene();
        Engine.Run(1.1f);

        // After the opening, the fade sphere is off and fully clear, the menu ambient is playing,
        // and only the first story page shows. A 0.2-second gaze then closes the story once and
        // opens both the tutorial tip and the interface.
        Assert.False(s.fadeSphere.gameObject.activeSelf);
        Assert.Equal(0f, s.fadeSphere.material.color.a);
        Assert.Same(s.sound.menuAmbient, s.sound.ambientSource.clip);
        Assert.Contains("FadeOut_Menu", s.sound.GetComponent<Animation>().Played);
        Assert.Contains(s.sound.Teleport_out_menu, s.sound.PlayerSourse.Played);
        Assert.Equal(0f, s.refs.backButton.alpha);
        Assert.True(s.Played("storyUI1"));
        Assert.Equal(new[] { true, false, false, false }, s.story.pages.Select(p => p.activeSelf));

        s.Gaze(s.story, 0.2f);
        Assert.Single(s.menuAnim.Played, "storyUIclose");
        Assert.True(s.refs.mission_tip_tutor.activeSelf);
        Assert.True(UI_LevelMenu.canUseInterface);
    }

    /// <summary>
    /// Each row gives level scores, free points, the saved artefact, the expected clip and the
    /// shown page. Page -1 matches no index, so that row expects every page hidden and the menu
    /// opened straight away.
    /// </summary>
    [Theory]
    [InlineData("5", 1, 0, "storyUI2", 1)]
    [InlineData("5_5_5_5", 0, 0, "storyUI3", 2)]
    [InlineData("5_5_5_5_5_5_5_5_5_5_5_5_5_5_5_5", 0, 1, "storyUI4", 3)]
    [InlineData("5_5", 1, 0, "menuOn", -1)]
    public void StoryPartFollowsProgress(string levelPoints, int freePoints, int artefact, string clip, int page)
    {
        TestEnv.Fresh();
        PlayerPrefs.SetString("levelPoints", levelPoints);
        PlayerPrefs.SetInt("freePoints", freePoints);
        PlayerPrefs.SetInt("selectedArtifact", artefact);
        var s = new MenuScene();
        Engine.Run(1.1f);

        Assert.True(s.Played(clip));
        for (int i = 0; i < 4; i++)
            Assert.Equal(i == page, s.story.pages[i].activeSelf);
    }

    [Fact]
    public void MenuButtonsOpenTheirPanels()
    {
        TestEnv.Fresh();
        PlayerPrefs.SetString("levelPoints", "5_5");
        var s = new MenuScene();
        Engine.Run(1.1f);

        // Each main button opens its panel and closes the one before. Every opening plays
        // OpenMenu, three times in all.
        s.Gaze(s.Button(-1));
        Assert.True(s.levelMenu.levelMenuOpen);
        Assert.True(s.Played("choose_mission"));
        s.Gaze(s.Button(-2));
        Assert.True(s.levelMenu.gradeMenuOpen);
        Assert.False(s.levelMenu.levelMenuOpen);
        Assert.True(s.Played("choose_ability"));
        s.Gaze(s.Button(-3));
        Assert.True(s.levelMenu.artifactMenuOpen);
        Assert.False(s.levelMenu.gradeMenuOpen);
        Assert.Equal(new[] { "menuOn", "choose_mission", "choose_ability", "abil_to_artef" }, s.menuAnim.Played);
        Assert.Equal(3, s.sound.PlayerSourse.Played.Count(c => c == s.sound.OpenMenu));
    }

    [Fact]
    public void LevelButtonsShowLocksStarsAndCurrentLevel()
    {
        TestEnv.Fresh();
        // Two scored levels with lastLevel 2: levels 0 to 2 are open with stars 2, 1 and 0, level
        // 2 carries the current mark, and level 3 is locked.
        PlayerPrefs.SetString("levelPoints", "2_1");
        PlayerPrefs.SetInt("lastLevel", 2);
        var s = new MenuScene();
        var levels = Enumerable.Range(0, 4).Select(i => s.Level(i, "test " + i)).ToArray();
        var mark = TestEnv.Make("Current", levels[2].transform);
        mark.SetActive(false);
        MenuScene.SetField(levels[2], "currentLevel", mark);
        // Level 16 is the final boss mission. It stays locked until lastLevel reaches 16 and
        // InitLevelState runs again.
        var final = s.Level(16, "BossLvl");
        MenuScene.SetField(final, "finalBossMission", true);
        Engine.Run(1.1f);

        int[] stars = { 2, 1, 0 };
        for (int i = 0; i < 3; i++)
        {
            Assert.False(levels[i].locked);
            Assert.True(levels[i].openUI[0].activeSelf);
            Assert.False(levels[i].lockUI[0].activeSelf);
            Assert.Equal(stars[i], levels[i].stars.Count(x => x.activeSelf));
        }
        Assert.True(mark.activeSelf);
        Assert.True(levels[3].locked && final.locked);
        Assert.True(levels[3].lockUI[0].activeSelf);
        Assert.False(levels[3].openUI[0].activeSelf);

        // A full second on a locked level leaves its slider at 0 and closes nothing.
        s.Gaze(levels[3], 1f);
        Assert.Equal(0f, levels[3].slider.value);
        Assert.DoesNotContain("closeAll", s.menuAnim.Played);

        PlayerPrefs.SetInt("lastLevel", 16);
        GlobalPointManager.InitFromSave();
        final.InitLevelState();
        Assert.False(final.locked);
    }

    [Fact]
    public void UpgradeButtonsSpendRefundAndResetPoints()
    {
        TestEnv.Fresh();
        PlayerPrefs.SetString("levelPoints", "5_5");
        // With two free points, two pluses spend both, raise HealingPower to 2 and hide the grade
        // button. One minus refunds a point and reset refunds the other, so after a reload the
        // level is 0 with 2 points.
        PlayerPrefs.SetInt("freePoints", 2);
        var s = new MenuScene();
        AbilityInfo Ability(AbilityType type, bool plus)
        {
            var go = s.Target(type + (plus ? "+" : "-"), "Ability");
            var a = go.AddComponent<AbilityInfo>();
            a.abilityType = type;
            a.plus = plus;
            a.slider = go.AddComponent<Slider>();
            a.slider_Count = TestEnv.Make("Count", go.transform).AddComponent<Slider>();
            a.slider_Count.maxValue = 10;
            a.freePointText = TestEnv.Make("Free", go.transform).AddComponent<Text>();
            a.gradeButton = TestEnv.Make("Grade", go.transform);
            go.SetActive(true);
            return a;
        }
        var plusB = Ability(AbilityType.HealingPower, true);
        var minusB = Ability(AbilityType.HealingPower, false);
        // Reset is an AbilityInfo of type Reset; its free-point text reads 0 once both points are
        // spent.
        var reset = Ability(AbilityType.Reset, true);
        s.refs.abilityList = new[] { plusB, minusB, reset };
        Engine.Run(1.1f);
        // Button -2 opens the ability panel before any upgrade is gazed.
        s.Gaze(s.Button(-2));

        s.Gaze(plusB);
        s.Gaze(plusB);
        Assert.Equal("HealingPower:2", PlayerPrefs.GetString("Ability", ""));
        Assert.Equal(0, PlayerPrefs.GetInt("freePoints", -1));
        Assert.Equal(2f, plusB.slider_Count.value);
        Assert.False(plusB.gradeButton.activeSelf);
        Assert.Equal("0", reset.freePointText.text);

        s.Gaze(minusB);
        Assert.Equal("HealingPower:1", PlayerPrefs.GetString("Ability", ""));
        Assert.Equal(1, GlobalPointManager.freePoints);
        s.Gaze(reset);
        Assert.Equal(2, GlobalPointManager.freePoints);
        Assert.False(minusB.gradeButton.activeSelf);

        // Reloading the prefs and reading them back shows that the gazes wrote the values to the
        // save.
        PlayerPrefs.Reload();
        GlobalPointManager.InitFromSave();
        Assert.Equal(2, GlobalPointManager.freePoints);
        Assert.Equal(0, GlobalPointManager.GetAbilityLevel(AbilityType.HealingPower));
    }

    [Fact]
    public void SettingsToggleAndPersist()
    {
        TestEnv.Fresh();
        PlayerPrefs.SetString("levelPoints", "5_5");
        MenuScene s = null;
        Setting_HeadControll headCtl = null;
        Setting_InvertAxisY invert = null;
        // Build is a local function, so the same scene can be made twice, before and after the
        // reset.
        void Build()
        {
            s = new MenuScene();
            T Setting<T>() where T : ActiveObject
            {
                var go = s.Target(typeof(T).Name, "ActiveObject_UI");
                var c = go.AddComponent<T>();
                c.slider = go.AddComponent<Slider>();
                MenuScene.SetField(c, "selectState", TestEnv.Make("Select", go.transform));
                go.SetActive(true);
                return c;
            }
            headCtl = Setting<Setting_HeadControll>();
            invert = Setting<Setting_InvertAxisY>();
            Engine.Run(1.1f);
        }
        Build();
        s.Gaze(headCtl);
        s.Gaze(invert);
        Assert.Equal(1, PlayerPrefs.GetInt("HeadControll", 0));
        Assert.Equal(-1, PlayerPrefs.GetInt("InvertAxisY", 1));

        // The static settings are set back to false and 1 before the reload. The values seen after
        // Build can then only come from the saved prefs, head control 1 and inverted Y -1, both
        // shown as selected.
        Engine.Reset();
        GlobalPointManager.useHeadControll = false;
        GlobalPointManager.invertJoystickAxisY = 1;
        PlayerPrefs.Reload();
        Build();
        Assert.True(headCtl.selectState.activeSelf && invert.selectState.activeSelf);
        Assert.True(GlobalPointManager.useHeadControll);
        Assert.Equal(-1f, GlobalPointManager.invertJoystickAxisY);

        // A second gaze on head control turns it off and saves 0.
        s.Gaze(headCtl);
        Assert.False(headCtl.selectState.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("HeadControll", 1));
    }
}
