/*
 * Checks the menu's mission flow: picking a level with or without a briefing, the start button
 * being held at the trial gate, and artefact selection with its saved value and shown model. Each
 * test builds a MenuScene over saved progress and adds the components that scene lacks. It lets
 * 1.1 seconds pass for the opening, then drives everything by gaze. Assertions read played clips,
 * sounds, PlayerPrefs and object states.
 */
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MenuMissionTests
{
    /// <summary>
    /// Prefs are written after TestEnv.Fresh and before the MenuScene is built, so its components
    /// see this progress when they wake. levelPoints holds one underscore-separated score per
    /// level.
    /// </summary>
    static MenuScene Scene(string levelPoints, int lastLevel)
    {
        TestEnv.Fresh();
        PlayerPrefs.SetString("levelPoints", levelPoints);
        PlayerPrefs.SetInt("lastLevel", lastLevel);
        return new MenuScene();
    }

    [Fact]
    public void LevelWithBriefingFillsMissionInfoAndBackReturnsToMenu()
    {
        var s = Scene("5_5", 2);
        UI_LevelMenu.CurrentSelectedLevel = 0;
        var level = s.Level(1, "test 1", notBriefing: false);
        var back = s.Level(-5);
        // The briefing container is built inactive and filled before SetActive(true), so it has
        // all its parts when it wakes: three enemy slots, 20 enemy sprites and four artefact
        // sprites.
        var go = TestEnv.Make("Briefing");
        go.SetActive(false);
        go.AddComponent<Animation>();
        var info = go.AddComponent<MissionInfoUIContainer>();
        Text T() => TestEnv.Make("Text", go.transform).AddComponent<Text>();
        Image I() => TestEnv.Make("Image", go.transform).AddComponent<Image>();
        info.header = T();
        info.nameText = T();
        info.artefName = T();
        info.artefactIcon = I();
        info.artefactBGIcon = I();
        info.enemyTypes = Enumerable.Range(0, 3).Select(i => I()).ToList();
        info.enemyNames = Enumerable.Range(0, 3).Select(i => T()).ToList();
        info.enemyType = Enumerable.Range(0, 20).Select(i => new Sprite()).ToList();
        info.artefactSprites = Enumerable.Range(0, 4).Select(i => new Sprite()).ToList();
        info.artefactBGSprites = Enumerable.Range(0, 4).Select(i => new Sprite()).ToList();
        go.SetActive(true);
        Engine.Run(1.1f);

        // Button -1 opens the mission list first. Gazing at the level then plays
        // missions_to_briefing and fills the briefing from MissionsInfo for level 1, enabling only
        // as many enemy slots as the mission has enemy types.
        s.Gaze(s.Button(-1));
        s.Gaze(level);
        var mission = MissionsInfo.GetMissonInfo(1);
        Assert.True(s.Played("missions_to_briefing"));
        Assert.Equal(mission.Name, info.nameText.text);
        Assert.Same(info.artefactSprites[mission.artefactNum], info.artefactIcon.sprite);
        for (int i = 0; i < 3; i++)
            Assert.Equal(i < mission.enemyTypes.Count, info.enemyTypes[i].enabled);
        Assert.Equal("test 1", GlobalPointManager.currentLevelName);
        // Picking the level stores its scene name and makes it the selected level, replacing the 0
        // set at the start.
        Assert.Equal(1, UI_LevelMenu.CurrentSelectedLevel);

        // Back (-5) blocks the interface while ship_back plays. Two seconds later input is open
        // again, menuOn has played a second time, and the mission list can be reopened.
        s.Gaze(back);
        Assert.False(UI_LevelMenu.canUseInterface);
        Assert.Contains("ship_back", s.walker.walkerAnimation.Played);
        Engine.Run(2f);
        Assert.True(UI_LevelMenu.canUseInterface);
        Assert.Equal(2, s.menuAnim.Played.Count(c => c == "menuOn"));
        s.Gaze(s.Button(-1));
        Assert.Equal(2, s.menuAnim.Played.Count(c => c == "choose_mission"));
    }

    [Fact]
    public void LevelWithoutBriefingBringsTheShipOutAndTheTrialGateHoldsItsStartOncePerGaze()
    {
        // Level 2 is open here, and it was made with the default notBriefing, so it skips the
        // briefing: the gaze plays get_full and ship_out, and the mission buttons show two seconds
        // later. The "test 2" scene is registered so that its absence at the end shows no load
        // happened.
        var s = Scene("5_5_5", 2);
        var level = s.Level(2, "test 2");
        Engine.RegisterScene("test 2", () => TestEnv.Make("Level2Scene"));
        TestEnv.Make("Portal").AddComponent<Assets.SyranexAPI.Scripts.SyranexAPI>();
        var portal = TestEnv.Make("PortalEvents").AddComponent<Assets.SyranexAPI.Scripts.SyranexAPIEvents>();
        TestEnv.Make("EventSystem").AddComponent<EventSystem>();
        Engine.Run(1.1f);

        s.Gaze(level);
        Assert.Equal("test 2", GlobalPointManager.currentLevelName);
        Assert.True(s.Played("get_full"));
        Assert.Contains("ship_out", s.walker.walkerAnimation.Played);
        Engine.Run(2f);
        Assert.True(s.walker.missionButtons.activeSelf);

        // No freemium object in the scene: the start is held all the same.
        int selects = s.sound.PlayerSourse.Played.Count(c => c == s.sound.SelectLevel);
        s.Gaze(s.startButton, 1.4f);
        Assert.Single(portal.Events, e => e.eventId == "32");
        Assert.Equal(selects + 1, s.sound.PlayerSourse.Played.Count(c => c == s.sound.SelectLevel));
        Assert.DoesNotContain("take_off", s.walker.walkerAnimation.Played);

        // The freemium object is built inactive, with every panel and toggle it uses filled in
        // first. Each GameObject field of its center panel gets, by reflection, a child named
        // after the field.
        var z = TestEnv.Make("Freemium");
        z.SetActive(false);
        var zalsa = z.AddComponent<ZalsaRix.ZalsaRix2>();
        GameObject Panel(string name) => TestEnv.Make(name, z.transform);
        zalsa.mainUIgo = Panel("Main").AddComponent<RawImage>();
        zalsa.settingsUI = Panel("Settings");
        zalsa.buyUI = Panel("Buy");
        zalsa.gameCenterUI = Panel("GameCenter");
        zalsa.settingsUIt = Panel("SettingsT").AddComponent<Toggle>();
        zalsa.buyUIt = Panel("BuyT").AddComponent<Toggle>();
        zalsa.gameCenterUIt = Panel("GameCenterT").AddComponent<Toggle>();
        zalsa.alphaPanel = Panel("Alpha").AddComponent<CanvasGroup>();
        zalsa.animationPanel = new Texture[0];
        zalsa.backButton = Panel("Back");
        var center = Panel("Center").AddComponent<ZalsaRix.SyranexCenterPanelScript>();
        foreach (var f in typeof(ZalsaRix.SyranexCenterPanelScript).GetFields().Where(f => f.FieldType == typeof(GameObject)))
            f.SetValue(center, TestEnv.Make(f.Name, center.transform));
        zalsa.syranexCenterPanelScript = center;
        zalsa.serverName = zalsa.payServerName = StandIns.LicenceServer.Start();
        z.SetActive(true);
        // Steps frames until the game-center panel opens, with a ten-second limit so the loop
        // cannot run forever. Stopwatch measures real time, not Engine time.
        var clock = Stopwatch.StartNew();
        while (!zalsa.gameCenterUI.activeSelf && clock.ElapsedMilliseconds < 10000)
            Engine.Step();

        // With the freemium object present, the second start gaze sends a second portal event and
        // opens the buy and main panels. Yet the level is not loading, and five seconds on neither
        // the scene nor its Level2Scene object has appeared.
        s.Gaze(s.startButton, 1.4f);
        Assert.Equal(2, portal.Events.Count(e => e.eventId == "32"));
        Assert.True(zalsa.buyUI.activeSelf);
        Assert.True(zalsa.mainUIgo.gameObject.activeSelf);
        Assert.False(s.levelMenu.levelLoading);
        Assert.DoesNotContain("take_off", s.walker.walkerAnimation.Played);
        Engine.Run(5f);
        Assert.NotEqual("test 2", Application.loadedLevelName);
        Assert.Null(GameObject.Find("Level2Scene"));
    }

    [Fact]
    public void ArtefactSelectionSavesMovesMarkersAndShowsIcon()
    {
        // Eight scored levels and lastLevel 8. Each artefact button is built inactive, its private
        // fields are filled through SetField, and only then is it activated.
        var s = Scene("5_5_5_5_5_5_5_5", 8);
        Artefact_UI_Info Artefact(int num)
        {
            var go = s.Target("Artefact" + num, "Artefact");
            var a = go.AddComponent<Artefact_UI_Info>();
            a.artefactNum = num;
            a.slider = go.AddComponent<Slider>();
            a.partSlider = TestEnv.Make("Parts", go.transform).AddComponent<Slider>();
            foreach (var f in new[] { "openInfo", "select", "activateButton", "currentActivate", "progress" })
                MenuScene.SetField(a, f, TestEnv.Make(f, go.transform));
            a.activeText = TestEnv.Make("Active", go.transform).AddComponent<Text>();
            a.activetedText = TestEnv.Make("Activated", go.transform).AddComponent<Text>();
            go.SetActive(true);
            return a;
        }
        var a0 = Artefact(0);
        var a1 = Artefact(1);
        // ArtefactVisual gets four prefabs, one per artefact, each with an Animation.
        var v = TestEnv.Make("ArtefactVisual").AddComponent<ArtefactVisual>();
        v.artefactContainer = TestEnv.Make("Container").transform;
        v.artefactPrefs = Enumerable.Range(0, 4).Select(i =>
        {
            var p = TestEnv.Make("Artefact" + i);
            p.AddComponent<Animation>();
            return Engine.MakePrefab(p);
        }).ToArray();
        Engine.Run(1.1f);
        // With this progress the third story part opens, and a short gaze closes it before any
        // artefact is picked.
        Assert.True(s.Played("storyUI3"));
        s.Gaze(s.story, 0.2f);

        // The saved value is the artefact number plus one: picking 0 stores 1 and picking 1 stores
        // 2. Picking the second deselects the first, which shows its activate button again. 2.1
        // seconds later the container holds a single clone of prefab 1.
        s.Gaze(a0);
        Assert.Equal(1, PlayerPrefs.GetInt("selectedArtifact", 0));
        Assert.Contains("artefact_holder", s.walker.artefactHolder.Played);
        s.Gaze(a1);
        Assert.Equal(2, PlayerPrefs.GetInt("selectedArtifact", 0));
        Assert.False(a0.select.activeSelf || a0.currentActivate.activeSelf);
        Assert.True(a0.activateButton.activeSelf);
        Assert.True(a1.select.activeSelf && a1.currentActivate.activeSelf && a1.activetedText.enabled);
        Engine.Run(2.1f);
        var shown = v.artefactContainer.GetChild(0);
        Assert.Equal(1, v.artefactContainer.childCount);
        Assert.Equal("Artefact1(Clone)", shown.name);
        Assert.True(shown.gameObject.activeSelf);

        // The scene is rebuilt after Engine.Reset but without TestEnv.Fresh. The new button's icon
        // is icons[2], the saved value, not icons[1], the artefact number.
        Engine.Reset();
        s = new MenuScene();
        var icons = Enumerable.Range(0, 5).Select(i => new Sprite()).ToArray();
        var b = s.Target("ArtefactsButton", "ActiveObject_UI");
        var button = b.AddComponent<ArtefactsMenuButton>();
        button.slider = b.AddComponent<Slider>();
        button.menuRoot = s.refs.allUI;
        button.levelMenu = s.levelMenu;
        button.artifactSprites = icons;
        button.artSprite = TestEnv.Make("Icon", b.transform).AddComponent<Image>();
        b.SetActive(true);
        var bb = s.Target("BackArtefacts", "ActiveObject_UI");
        var back = bb.AddComponent<BackButton_UI>();
        back.slider = bb.AddComponent<Slider>();
        back.menuRoot = s.refs.allUI;
        back.levelMenu = s.levelMenu;
        back.gradeBAckButton = true;
        bb.SetActive(true);
        Engine.Run(1.1f);
        Assert.Same(icons[2], button.artSprite.sprite);

        // The artefact panel is reached from the ability panel, and back closes it. The clip list
        // records that path as menuOn, choose_ability, abil_to_artef, artef_to_abil, and the
        // close-menu sound plays.
        s.Gaze(s.Button(-2));
        s.Gaze(button);
        Assert.True(s.levelMenu.artifactMenuOpen);
        s.Gaze(back);
        Assert.False(s.levelMenu.artifactMenuOpen);
        Assert.Equal(new[] { "menuOn", "choose_ability", "abil_to_artef", "artef_to_abil" }, s.menuAnim.Played);
        Assert.Contains(s.sound.CloseMenu, s.sound.PlayerSourse.Played);
    }
}
