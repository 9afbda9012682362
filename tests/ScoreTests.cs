/*
 * Checks what happens when a mission ends and how the score is counted. It covers the result
 * panel's texts, stars and free points, the progress saved to PlayerPrefs and read back by the
 * menu, the analytics sent on a win and on a death, the ScoreManager's sums and scrap counts, and
 * how the sound controller routes clips and fades the ambient. Each test first calls
 * TestEnv.Fresh, then registers scene builders with Engine and loads them, so the code under test
 * finds the objects built here. PlayLevel combines level selection, scene load and one frame, and
 * returns the panel that the registered builder stored in sceneResults. Order matters: ShowScore
 * comes after the AddScore calls, and InitFromSave after the save it must see.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Mission end and the ship's side services, then the score rules.
/// </summary>
public class ScoreTests
{
    /// <summary>The result panel on the ship, as the level scene holds it.</summary>
    static ScoreResults BuildLevel()
    {
        // The ship stays inactive while its fields are filled, because Unity defers Awake on an
        // inactive object until it is activated; ScoreResults therefore wakes at the final
        // SetActive(true) with every reference set.
        GameObject ship = TestEnv.Make("Ship");
        ship.SetActive(false);
        ScoreResults r = ship.AddComponent<ScoreResults>();
        r.scoreUI_root = TestEnv.Make("ScoreUI", ship.transform);
        // The panel starts hidden, so the later assertion that it is active shows that ShowScore
        // turned it on.
        r.scoreUI_root.SetActive(false);
        Transform ui = r.scoreUI_root.transform;
        r.agilityText = TestEnv.Make("Agility", ui).AddComponent<Text>();
        r.enemyText = TestEnv.Make("Enemy", ui).AddComponent<Text>();
        r.hpText = TestEnv.Make("HP", ui).AddComponent<Text>();
        r.puzzleText = TestEnv.Make("Puzzle", ui).AddComponent<Text>();
        r.puzzleTimeText = TestEnv.Make("PuzzleTime", ui).AddComponent<Text>();
        r.trapsText = TestEnv.Make("Traps", ui).AddComponent<Text>();
        r.sumText = TestEnv.Make("Sum", ui).AddComponent<Text>();
        r.freePointsText = TestEnv.Make("FreePoints", ui).AddComponent<Text>();
        r.stars = new[] { TestEnv.Make("Star1", ui), TestEnv.Make("Star2", ui), TestEnv.Make("Star3", ui) };
        ship.SetActive(true);
        return r;
    }

    /// <summary>A level button of the menu with its three stars.</summary>
    static LevelInfo BuildLevelButton(int level)
    {
        GameObject go = TestEnv.Make("Level" + level);
        // The button is built inactive for the same reason as the ship, so LevelInfo wakes with
        // levelNum and stars already set.
        go.SetActive(false);
        LevelInfo info = go.AddComponent<LevelInfo>();
        info.levelNum = level;
        info.stars = new[] { TestEnv.Make("S1", go.transform), TestEnv.Make("S2", go.transform), TestEnv.Make("S3", go.transform) };
        go.SetActive(true);
        return info;
    }

    /// <summary>
    /// Overwritten by the "Level" builder on every load, so it always holds the panel of the latest
    /// load only.
    /// </summary>
    static ScoreResults sceneResults;

    static ScoreResults PlayLevel(int levelNum)
    {
        // The selection must be set before the load; the saved stars land at this index, so level
        // 0 writes the first entry of "levelPoints".
        UI_LevelMenu.CurrentSelectedLevel = levelNum;
        Engine.LoadScene("Level");
        Engine.Step();
        return sceneResults;
    }

    static int ShownStars(GameObject[] stars)
    {
        // activeSelf reads each star's own flag, so stars count even while their parent panel is
        // hidden.
        return stars.Count(s => s.activeSelf);
    }

    [Fact]
    public void MissionEnd_SavesStarsAndFreePoints_AWorseReplayKeepsTheBest_ALossSavesNothing()
    {
        TestEnv.Fresh();
        Engine.RegisterScene("Level", () => sceneResults = BuildLevel());

        // A good run: 2500 agility left after five hits, four captains, the vault and the hull.
        ScoreResults results = PlayLevel(0);
        ScoreManager score = ScoreManager.GetInstance();
        // Agility starts at 3000, so five hits of 100 leave 2500, and the sum is 2500 + 4×1500 +
        // 3000 + 10×350 = 15000, worth three stars and "+3".
        score.AddScore(ScoreType.Agility, -100 * 5);
        for (int i = 0; i < 4; i++)
            score.AddScore(ScoreType.Enemy, 1500);
        score.AddScore(ScoreType.Puzzle, 3000);
        score.AddScore(ScoreType.HP, 10 * 350);
        results.ShowScore(true);

        Assert.True(results.scoreUI_root.activeSelf);
        Assert.Equal("2500", results.agilityText.text);
        Assert.Equal("6000", results.enemyText.text);
        Assert.Equal("15000", results.sumText.text);
        Assert.Equal("+3", results.freePointsText.text);
        Assert.Equal(3, ShownStars(results.stars));
        // Levels are joined by underscores in order: level 0 holds 3 and level 1 still holds 0.
        Assert.StartsWith("3_0_", PlayerPrefs.GetString("levelPoints", string.Empty));
        Assert.Equal(3, PlayerPrefs.GetInt("freePoints", 0));
        // Last picks the newest Score event, so an earlier mission's events cannot satisfy the
        // assertion.
        var logged = FlurryAnalytics.Instance().Events.Last(e => e.name == Statictic.EventNames.Score);
        Assert.Equal("amount:15000", logged.parameters[0]);
        Assert.Contains("stars:3", FlurryAnalytics.Instance().Events.Last(e => e.name == Statictic.EventNames.ScoreDetail).parameters);

        // The menu reads the save back: the stars, the free points and the artefact's first part.
        GlobalPointManager.InitFromSave();
        LevelInfo button = BuildLevelButton(0);
        // One frame lets the new button show its level's saved stars.
        Engine.Step();
        Assert.Equal(3, ShownStars(button.stars));
        Assert.Equal(3, GlobalPointManager.freePoints);
        Assert.Equal(1, ArtifactsController.artefactsInfo[0].parts);

        // A replay with one star keeps three and earns nothing.
        results = PlayLevel(0);
        // 3000 − 2000 = 1000 agility plus 150 gives 1150 and one star; since the best saved result
        // for level 0 is already 3, the replay earns "+0" and the saved 3 stays.
        ScoreManager.GetInstance().AddScore(ScoreType.Agility, -100 * 20);
        ScoreManager.GetInstance().AddScore(ScoreType.Enemy, 150);
        results.ShowScore(true);
        Assert.Equal("1150", results.sumText.text);
        Assert.Equal(1, ShownStars(results.stars));
        Assert.Equal("+0", results.freePointsText.text);
        Assert.Equal(3, GlobalPointManager.GetLevelPoints(0));
        Assert.Equal(3, PlayerPrefs.GetInt("freePoints", 0));

        // A lost mission saves nothing, whatever it scored.
        results = PlayLevel(1);
        // 3000 + 20000 would be a high score, but ShowScore(false) shows no stars and writes
        // nothing for level 1.
        ScoreManager.GetInstance().AddScore(ScoreType.Enemy, 20000);
        results.ShowScore(false);
        Assert.Equal(0, ShownStars(results.stars));
        Assert.Equal(0, GlobalPointManager.GetLevelPoints(1));
        Assert.Equal(3, PlayerPrefs.GetInt("freePoints", 0));

        // A first win of the next level with 8000 earns two stars and two points.
        results = PlayLevel(1);
        // 3000 + 5000 = 8000 gives two stars; against a saved 0 that earns 2, so after the reload
        // the total is 3 + 2 = 5.
        ScoreManager.GetInstance().AddScore(ScoreType.Enemy, 5000);
        results.ShowScore(true);
        Assert.Equal(2, ShownStars(results.stars));
        GlobalPointManager.InitFromSave();
        Assert.Equal(2, GlobalPointManager.GetLevelPoints(1));
        Assert.Equal(5, GlobalPointManager.freePoints);
    }

    /// <summary>Level 3's scene, selected in the menu and loaded; its objects are built after the load.</summary>
    static FlightLevel Level3()
    {
        // The builder is empty because FlightLevel creates its objects after the load, so loading
        // the scene cannot remove them.
        Engine.RegisterScene("Level3", () => { });
        Engine.LoadScene("Level3");
        FlightLevel level = new FlightLevel();
        // Index 2 is Level3: its win fills the third entry of "levelPoints" ("0_0_1_0") and sets
        // "lastLevel" to 3.
        UI_LevelMenu.CurrentSelectedLevel = 2;
        return level;
    }

    [Fact]
    public void MissionEnd_AWonFlightEndsOnTheScorePanelAndSavesItsStar()
    {
        TestEnv.Fresh();
        FlightLevel level = Level3();
        // The panel's menu button, filled by the gaze.
        GameObject menu = level.Obj("MenuButton", level.results.scoreUI_root.transform, 5);
        menu.tag = "Level";
        // Raycasts only hit colliders, so the gaze needs this box to find the button.
        menu.AddComponent<BoxCollider>().size = Vector3.one;
        LevelInfo menuInfo = menu.AddComponent<LevelInfo>();
        menuInfo.sceneLoadName = "Menu";
        menuInfo.slider = level.Obj("Slider", menu.transform).AddComponent<Slider>();
        Engine.RegisterScene("Menu", () => { });
        level.Start();
        Engine.Run(10f);
        // Two points of damage take 200 off the 3000 agility, giving 2800; with hp 2800 the sum is
        // 5600, worth one star and "+1".
        level.game.GetDamage(2, level.ship.transform.position, Vector3.back);
        level.StartWayBack();
        // The loop gives at most 40 seconds of game time and stops at the first frame the panel
        // shows.
        for (int i = 0; i < 40 && !level.results.scoreUI_root.activeSelf; i++)
            Engine.Run(1f);

        Assert.True(level.results.scoreUI_root.activeSelf);
        Assert.Equal("2800", level.results.agilityText.text);
        Assert.Equal("2800", level.results.hpText.text);
        Assert.Equal("5600", level.results.sumText.text);
        Assert.Equal(1, ShownStars(level.results.stars));
        Assert.Equal("+1", level.results.freePointsText.text);
        Assert.StartsWith("0_0_1_0", PlayerPrefs.GetString("levelPoints", string.Empty));
        Assert.Equal(1, PlayerPrefs.GetInt("freePoints", 0));
        Assert.Equal(3, PlayerPrefs.GetInt("lastLevel", 0));
        Assert.Equal("amount:5600", FlurryAnalytics.Instance().Events.Last(e => e.name == Statictic.EventNames.Score).parameters[0]);

        // The button is placed three units in front of the head so the gaze falls on it; after 2.5
        // seconds the panel has closed, and after 2.5 more the "Menu" scene is loaded.
        menu.transform.position = level.head.transform.position + new Vector3(0, 0, 3);
        level.Look(menu.transform.position);
        Engine.Run(2.5f);
        Assert.False(level.results.scoreUI_root.activeSelf);
        Assert.Equal("", FlightLevel.Errors());
        Engine.Run(2.5f);
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void Death_IsReportedWithPositionLevelAndDirection_AndSavesNothing()
    {
        TestEnv.Fresh();
        FlightLevel level = Level3();
        GameObject rock = level.Obj("Asteroid", level.settings.Barries.transform);
        // The rock sits at z = 150, so the ship is hit before it reaches 200 and the death is
        // reported at the hundreds mark 100.
        rock.transform.position = new Vector3(0, 0, 150);
        rock.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        level.Obstacle(rock, 10, false);
        level.Start();
        Engine.Run(9f);

        Assert.True(GameController.ShipDie);
        var death = FlurryAnalytics.Instance().Events.Last(e => e.name == Statictic.EventNames.Death);
        Assert.Equal(new[] { "position_Round:100", "level:Level3", "backFly:False" }, death.parameters);
        var hit = GoogleAnalytics.Client.Hits.Last();
        Assert.Equal(new object[] { "GamePlay", "death", "Level3", 100 }, new object[] { hit.category, hit.action, hit.label, hit.value });
        // The lose screen appears only some seconds after the death, and the score panel stays
        // hidden.
        Engine.Run(6f);
        Assert.True(level.lose.activeSelf);
        Assert.False(level.results.scoreUI_root.activeSelf);
        // The empty "levelPoints" and zero "freePoints" show that a death saves no progress.
        Assert.Equal(string.Empty, PlayerPrefs.GetString("levelPoints", string.Empty));
        Assert.Equal(0, PlayerPrefs.GetInt("freePoints", 0));
        Assert.Equal("", FlightLevel.Errors());

        // On the way back the position is reported below zero.
        TestEnv.Fresh();
        level = Level3().Start();
        Engine.Run(10f);
        level.StartWayBack();
        Engine.Run(5f);
        // The cast applies before the division, so integer division drops the rest: z = 350.7
        // becomes 350, then 3, then 300.
        int hundreds = (int)level.ship.transform.position.z / 100 * 100;
        Assert.True(hundreds > 0);
        level.game.GetDamage(10, level.ship.transform.position, Vector3.back);
        death = FlurryAnalytics.Instance().Events.Last(e => e.name == Statictic.EventNames.Death);
        // On the way back the same hundreds mark is reported as a negative number, and backFly is
        // True.
        Assert.Equal(new[] { "position_Round:-" + hundreds, "level:Level3", "backFly:True" }, death.parameters);
        Assert.Equal(-hundreds, GoogleAnalytics.Client.Hits.Last().value);
    }

    [Fact]
    public void ScoreManager_SumsWithAndWithoutLimit_CountsScrap_AndStartsAnewWithEachScene()
    {
        TestEnv.Fresh();
        Engine.RegisterScene("Level", () => { });
        Engine.LoadScene("Level");
        ScoreManager score = ScoreManager.GetInstance();
        // A new scene's score starts at 3000, all of it agility.
        Assert.Equal(3000, score.GetSum());

        // Agility becomes 3000 − 4000 = −1000; the limited sum counts it as 0, giving 0 + 100 +
        // 600 = 700, while the unlimited sum keeps it: −1000 + 700 = −300.
        score.AddScore(ScoreType.Agility, -100 * 40);
        score.AddScore(ScoreType.Traps, 100);
        score.AddScore(ScoreType.PuzzleTime, 20 * 30);
        Assert.Equal(700, score.GetSum());
        Assert.Equal(-300, score.GetSumWithoutLimit());

        score.AddScrapsChange("Rocket");
        score.AddScrapsChange("Drone");
        score.AddScrapsChange("Rocket");
        // Each scrap name appears once, in the order first seen, as name_count followed by a
        // semicolon.
        Assert.Equal("Rocket_2;Drone_1;", score.GetScrapsUsegeText());

        // Reloading the scene gives a fresh ScoreManager instance, with 3000 again and no scraps.
        Engine.LoadScene("Level");
        Assert.Equal(3000, ScoreManager.GetInstance().GetSumWithoutLimit());
        Assert.Equal(string.Empty, ScoreManager.GetInstance().GetScrapsUsegeText());
    }

    /// <summary>The sound prefab: its five sources, every clip slot filled with a clip named after it.</summary>
    static SoundController BuildSounds()
    {
        GameObject go = TestEnv.Make("Sounds_temp");
        go.SetActive(false);
        SoundController s = go.AddComponent<SoundController>();
        // The Animation component holds the fade clips that the ambient test adds later.
        go.AddComponent<Animation>();
        s.ambientSource = TestEnv.Make("Ambient", go.transform).AddComponent<AudioSource>();
        s.EnemySource = TestEnv.Make("Enemy", go.transform).AddComponent<AudioSource>();
        s.PlayerSourse = TestEnv.Make("Player", go.transform).AddComponent<AudioSource>();
        s.PhysicsSource = TestEnv.Make("Physics", go.transform).AddComponent<AudioSource>();
        s.VoiceSourse = TestEnv.Make("Voice", go.transform).AddComponent<AudioSource>();
        // Reflection fills every public AudioClip field with a clip named after that field, so the
        // name of a played clip shows which field was used.
        foreach (FieldInfo f in typeof(SoundController).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(s, new AudioClip(f.Name, 1f));
        // DroneDeath is an array, not a single AudioClip, so the reflection loop skips it and it
        // is filled here.
        s.DroneDeath = new[] { new AudioClip("DroneDeath", 1f) };
        s.masterMixer = new AudioMixer();
        go.SetActive(true);
        return s;
    }

    /// <summary>
    /// Sound types played on the physics source; EnemySounds lists those for the enemy source, and
    /// every other type is expected on the player source.
    /// </summary>
    static readonly SoundTypes[] PhysicsSounds =
    {
        SoundTypes.CollideBullet, SoundTypes.CollideLargeAsteroid, SoundTypes.CollideSmallAsteroid, SoundTypes.CollideBomb,
        SoundTypes.CollideBarrier, SoundTypes.VaultShot, SoundTypes.SnipeAttack, SoundTypes.RotateShip,
        SoundTypes.MoveManipulators, SoundTypes.StartMissionInMenu
    };

    static readonly SoundTypes[] EnemySounds =
    {
        SoundTypes.BombDeath, SoundTypes.BombActivate, SoundTypes.StaticBombActivate, SoundTypes.FragBombActivate,
        SoundTypes.TurretDeath, SoundTypes.TurretShooting, SoundTypes.SwitcherDeath, SoundTypes.DroneAppearance,
        SoundTypes.BossRocketAppearance, SoundTypes.DroneAttack, SoundTypes.DroneDeath, SoundTypes.BossDeath
    };

    [Fact]
    public void Sound_EachSoundAndVoiceTypeReachesItsSource_AndTheAmbientFades()
    {
        TestEnv.Fresh();
        // Each load of a scene that holds the sounds wakes a copy, which replaces the one before.
        SoundController s = null;
        Engine.RegisterScene("Level", () => s = BuildSounds());
        Engine.LoadScene("Level");
        // The second load wakes a new copy; the assertions below check that it replaced the first
        // and that only one controller remains.
        Engine.LoadScene("Level");
        Engine.Step();
        Assert.Same(s, SoundController.GetInstance());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<SoundController>());
        AudioSource[] sources = { s.PhysicsSource, s.EnemySource, s.PlayerSourse, s.VoiceSourse, s.ambientSource };

        foreach (SoundTypes type in System.Enum.GetValues(typeof(SoundTypes)))
        {
            // Plays are counted across all five sources, so a clip sent to the wrong source still
            // raises the total; the total rising by exactly one, together with the clip name on
            // the expected source, pins the routing.
            int before = sources.Sum(src => src.Played.Count);
            s.Play(type);
            if (type == SoundTypes.none)
            {
                Assert.Equal(before, sources.Sum(src => src.Played.Count));
                continue;
            }
            AudioSource expected = PhysicsSounds.Contains(type) ? s.PhysicsSource
                : EnemySounds.Contains(type) ? s.EnemySource : s.PlayerSourse;
            Assert.Equal(before + 1, sources.Sum(src => src.Played.Count));
            // CollideBomb is the one type whose clip field has a different name, CollideMine.
            Assert.Equal(type == SoundTypes.CollideBomb ? "CollideMine" : type.ToString(), expected.Played.Last().name);
        }

        // These two voice types play fields whose names do not follow "Voice_" plus the type name;
        // they are spelled as the fields are named.
        var voices = new Dictionary<VoiceType, string>
        {
            { VoiceType.Captain, "Voice_CaptainArrive" }, { VoiceType.FailMiniGame, "Voice_FailMiniGam" }
        };
        foreach (VoiceType voice in System.Enum.GetValues(typeof(VoiceType)))
        {
            s.Play(voice);
            Assert.Equal(voices.ContainsKey(voice) ? voices[voice] : "Voice_" + voice, s.VoiceSourse.Played.Last().name);
        }
        // Every voice type must have played exactly once on the voice source.
        Assert.Equal(System.Enum.GetValues(typeof(VoiceType)).Length, s.VoiceSourse.Played.Count);

        s.SelectAvoiderAmbientClip();
        Assert.Same(s.avoiderAmbient, s.ambientSource.clip);
        Assert.True(s.ambientSource.isPlaying);

        // The fade clips animate the controller's volume, which reaches the mixer every frame.
        Animation fades = s.GetComponent<Animation>();
        // Each clip holds needUpdate at 1 and moves ambientVolume from 0 to −80 for the fade-out,
        // or back for the fade-in.
        foreach (var (name, from, to) in new[] { ("FadeOut_avoid", 0f, -80f), ("FadeIN", -80f, 0f) })
        {
            var clip = new AnimationClip(name, 1f);
            clip.SetCurve("", typeof(SoundController), "needUpdate", AnimationCurve.EaseInOut(0f, 1f, 1f, 1f));
            clip.SetCurve("", typeof(SoundController), "ambientVolume", AnimationCurve.EaseInOut(0f, from, 1f, to));
            fades.AddClip(clip, name);
        }
        float Volume()
        {
            float volume;
            // The mixer must expose "AmbientVolume", or the assertion fails.
            Assert.True(s.masterMixer.GetFloat("AmbientVolume", out volume));
            return volume;
        }
        // Three calls in a row: the volume trace falls, then rises back to 0, and only two clips
        // are played, so the second fade-out request starts no third clip.
        s.FadeOutAmbient(1);
        s.FadeInAmbient();
        s.FadeOutAmbient(7);
        Engine.Run(0.5f);
        float halfOut = Volume();
        Engine.Run(0.45f);
        float nearlyOut = Volume();
        // Half-way through the fade-out, the volume lies between its two ends.
        Assert.InRange(halfOut, -79f, -1f);
        Assert.True(nearlyOut < halfOut);
        Engine.Run(0.55f);
        Assert.True(Volume() > nearlyOut);
        Engine.Run(1f);
        Assert.Equal(0f, Volume());
        Assert.Equal(new[] { "FadeOut_avoid", "FadeIN" }, fades.Played);
    }
}
