/*
 * Builds a vault scene with a gaze-driven 3 by 3 dot-linking puzzle, then checks in xUnit facts
 * how docking starts it, how linking dots to their target weights wins parts and opens the vault
 * stage by stage, and how the timer, the brute-force button and the Hacker artefact end it.
 * PuzzleScene's constructor wires every object the puzzle reads onto layer 14 and registers the
 * prefab. AtVault and then Begin must run before any helper that reads Bridge, because Bridge is
 * the static BridgeMainGame.bridgeMiniGame. Gaze helpers drive play by pointing the head and
 * advancing Engine time, and the facts then inspect texts, colours, played clips, sounds and
 * scores. Every fact calls TestEnv.Fresh, directly or through Plus.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Mini_Games.Bridge;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The level scene at the vault with what the puzzle adds to it: the gaze script on the head, the
/// scan clip that starts the puzzle, the ship's win and loss clips, and the "MiniGames/MiniGame_new"
/// prefab as its file holds it (a 3 by 3 board, its connectors, indicators, timers, the brute-force
/// button and one preset per part). Layer 14 is the puzzle's.
/// </summary>
public class PuzzleScene
{
    /// <summary>
    /// Trigger is the gaze dwell set as triggeringTime, and Brute is the charge time set as
    /// brutforceTime. The helpers hold slightly longer (Trigger + 0.1 or + 0.05, Brute + 0.1) so
    /// each dwell completes inside its Engine step.
    /// </summary>
    public const float Trigger = 0.5f, Brute = 1f;
    public FlightLevel level;
    public UI_Game_Bridge gaze;
    public GameObject prefab;
    public Animator vault;
    /// <summary>
    /// These arrays are filled in the constructor and handed to the bridge as the same instances,
    /// so the timers, indicators and hackImages properties read these very objects.
    /// </summary>
    Text[] timerTexts = new Text[3];
    Slider[] indicatorSliders = new Slider[3];
    Image[] hackSystem = new Image[2];

    /// <summary>Dots as (x, y, target weight) triples; every part gets the same layout.</summary>
    public PuzzleScene(int time, params int[] dots)
    {
        GlobalPointManager.InitFromSave();
        level = new FlightLevel();
        Transform r = level.root.transform;
        var head = level.head;
        gaze = head.AddComponent<UI_Game_Bridge>();
        // The mask keeps only layer 14 (value 16384), the layer that Obj and both Prefab calls put
        // every puzzle object on, so the gaze ray can hit only puzzle colliders.
        gaze.mask = 1 << 14;
        gaze.triggeringTime = Trigger;
        gaze.brutforceTime = Brute;
        gaze.cursorMaterial = new Material();
        gaze.cursorTexture = new Texture2D(1, 1);
        gaze.failConnectCursor = new Texture2D(1, 1);

        // ScanSound fires at 0.5 s and StartMiniGame at 1 s. DockingStartsThePuzzle first sees
        // this clip played, then runs 1.5 s more so both events have passed.
        var scan = new AnimationClip("scan_prepare", 1.5f);
        scan.AddEvent(new AnimationEvent { time = 0.5f, functionName = "ScanSound" });
        scan.AddEvent(new AnimationEvent { time = 1f, functionName = "StartMiniGame" });
        level.game.scanVault.GetComponent<Animation>().AddClip(scan, "scan_prepare");
        level.game.scanVault.AddComponent<AnimEvent>();
        var shipAnim = level.ship.GetComponent<Animation>();
        var win = new AnimationClip("MiniGame_Win", 1f);
        // The win clip calls ContinueAfterMiniGame with 1 at its end; the loss clip below calls
        // BreackVault at 0.5 s and ContinueAfterMiniGame with 0 at 2 s.
        win.AddEvent(new AnimationEvent { time = 1f, functionName = "ContinueAfterMiniGame", intParameter = 1 });
        shipAnim.AddClip(win, "MiniGame_Win");
        var loose = new AnimationClip("MiniGame_Loose", 2f);
        loose.AddEvent(new AnimationEvent { time = 0.5f, functionName = "BreackVault" });
        loose.AddEvent(new AnimationEvent { time = 2f, functionName = "ContinueAfterMiniGame", intParameter = 0 });
        shipAnim.AddClip(loose, "MiniGame_Loose");
        vault = level.settings.VaultAnimController.GetComponent<Animator>();
        // The facts' waits for all three stage clips (4.7 s after a brute force, 4.2 s after the
        // second one) are sized with this 0.5 s stageTime.
        level.settings.VaultAnimController.GetComponent<VaultScripts>().stageTime = 0.5f;

        prefab = level.Prefab("MiniGame_new", 14);
        var anim = prefab.AddComponent<Animation>();
        // CreateChips fires at 0.1 s and StartGame at 0.2 s; Begin runs 0.3 s, so both have fired
        // before any fact reads the dots.
        var show = new AnimationClip("ShowMiniGame", 1f);
        show.AddEvent(new AnimationEvent { time = 0.1f, functionName = "CreateChips" });
        show.AddEvent(new AnimationEvent { time = 0.2f, functionName = "StartGame" });
        anim.AddClip(show, "ShowMiniGame");
        anim.AddClip(new AnimationClip("HideMiniGame", 1f), "HideMiniGame");
        var bridge = prefab.AddComponent<BridgeMainGame>();
        Transform p = prefab.transform;
        // Matches the dot coordinates 0 to 2 that the facts use in both axes.
        bridge.size = 3;
        bridge.redColor = Color.red;
        bridge.yellowColor = Color.yellow;
        bridge.greenColor = Color.green;
        bridge.offTutorGO = new GameObject[0];
        bridge.chipParent = Obj("Chips", p).transform;
        // Three borders, timers, indicators and preset parts, one per puzzle part; the win fact
        // indexes timers and indicators by part and expects miniGameLevel to count up to match.
        bridge.puzzleLevelBorder = new List<PuzzleLevelBorder> { new PuzzleLevelBorder(), new PuzzleLevelBorder(), new PuzzleLevelBorder() };
        bridge.timerText = timerTexts;
        bridge.puzzlePartIndicators = indicatorSliders;
        for (int i = 0; i < 3; i++)
        {
            timerTexts[i] = Obj("Timer" + i, p).AddComponent<Text>();
            // Each timer starts hidden; DockingStartsThePuzzle expects the first one to be shown
            // once the game starts.
            timerTexts[i].gameObject.SetActive(false);
            var ind = Obj("Indicator" + i, p);
            indicatorSliders[i] = ind.AddComponent<Slider>();
            // The fill gets an Image so the facts can read its colour: green on a won part, red
            // after a timeout.
            indicatorSliders[i].fillRect = Obj("Fill", ind.transform).AddComponent<RectTransform>();
            indicatorSliders[i].fillRect.gameObject.AddComponent<Image>();
        }
        bridge.borderParent = Obj("Border", p);
        // Two border images, which the border property collects as children, and two hack images
        // at alpha 0.5; Tint reproduces that alpha when the facts compare colours.
        for (int i = 0; i < 2; i++)
        {
            Obj("BorderPart", bridge.borderParent.transform).AddComponent<Image>();
            hackSystem[i] = Obj("Hack" + i, p).AddComponent<Image>();
            hackSystem[i].color = new Color(1, 1, 1, 0.5f);
        }
        bridge.hackSystemImages = hackSystem;
        bridge.hackText = Obj("HackText", p);
        bridge.artefactIconAndText = Obj("ArtefactIconAndText", p);
        // vertical holds 3 rows of 2 (one per column x, one per gap from y to y+1), and horizontal
        // holds 2 rows of 3 (one per gap from x to x+1, one per row y). For example, Horizontal(0,
        // 1) and Horizontal(1, 1) together span L(0,1) to R(2,1), and Vertical(0, 0) joins D(0,0)
        // to L(0,1).
        var grid = Obj("Grid", p).AddComponent<GridContainer>();
        grid.vertical = Rows(grid.transform, "vert", 3, 2);
        grid.horizontal = Rows(grid.transform, "horiz", 2, 3);
        bridge.gridContainer = grid;

        // The 10 by 10 panel collider sits at z 6, behind the dots and the button at z 5, so
        // PanelPoint lands on it. Gazing there between two dots moves the gaze off both.
        var panel = Obj("Panel", p);
        panel.tag = "UI_Panel";
        panel.transform.localPosition = new Vector3(0, 0, 6);
        panel.AddComponent<BoxCollider>().size = new Vector3(10, 10, 0.1f);
        // The button sits below the grid at y -3.5; its Charge slider is what
        // BruteForceEndsThePuzzle expects to be reset to 0 afterwards.
        var button = Obj("Bruteforce", p);
        button.tag = "BruteforceButton";
        button.transform.localPosition = new Vector3(0, -3.5f, 5);
        button.AddComponent<BoxCollider>().size = new Vector3(2, 0.8f, 0.2f);
        button.AddComponent<DotGO>().slider = Obj("Charge", button.transform).AddComponent<Slider>();

        var preset = level.Prefab("Preset", 14);
        var container = preset.AddComponent<DotsContainer>();
        container.time = time;
        container.dots = new List<DotGO>();
        // The dots array is read three values at a time as (x, y, target weight).
        for (int i = 0; i < dots.Length; i += 3)
        {
            var d = Obj("Dot" + dots[i] + dots[i + 1], preset.transform);
            d.tag = "DotGO";
            // Coordinates 0, 1 and 2 map to -1.5, 0 and 1.5, so dot (2,1) sits at (1.5, 0, 5) in
            // the preset.
            d.transform.localPosition = new Vector3(dots[i] * 1.5f - 1.5f, dots[i + 1] * 1.5f - 1.5f, 5);
            d.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.2f);
            var dot = d.AddComponent<DotGO>();
            // rightWeigth is the target shown as the denominator in the dot text, for example
            // "0/2" for weight 2.
            dot.dot = new Dot { x = dots[i], y = dots[i + 1], rightWeigth = dots[i + 2] };
            dot.slider = Obj("Slider", d.transform).AddComponent<Slider>();
            dot.select = Obj("Select", d.transform).AddComponent<Image>();
            dot.select.enabled = false;
            dot.text = Obj("Text", d.transform).AddComponent<Text>();
            container.dots.Add(dot);
        }
        // The same preset object serves all three parts, so every part deals the same dots, and
        // the Hacker fact's change to part 1's DotsContainer changes the one container every part
        // shares.
        var part = new PresetsList { presets = new[] { preset } };
        bridge.presetParts = new[] { part, part, part };
        // Registered under the path that names the prefab, so the game can load it through
        // Resources.
        Resources.Register("MiniGames/MiniGame_new", prefab);
    }

    /// <summary>Wakes the scene and stops the ship at the vault as the docking leaves it.</summary>
    public PuzzleScene AtVault()
    {
        // The opening fade is over (it lets the ship fly) and the docking has stopped it.
        level.Start();
        Engine.Run(1.2f);
        // After the run the ship is pinned by hand, so later Engine runs leave it at the vault.
        MoveShip.canMove = false;
        level.move.speed = 0f;
        return this;
    }

    /// <summary>The scan clip's event at the dock: the puzzle is shown and its first part dealt.</summary>
    public PuzzleScene Begin()
    {
        level.game.StartBridgeGame();
        // 0.3 s lets the show clip fire CreateChips and StartGame.
        Engine.Run(0.3f);
        return this;
    }

    /// <summary>
    /// Bridge is the static instance, so it exists only after Begin. Game is the shown instance,
    /// which is not the registered prefab.
    /// </summary>
    public BridgeMainGame Bridge { get { return BridgeMainGame.bridgeMiniGame; } }
    public GameObject Game { get { return level.game.miniGameGO; } }
    // What the puzzle on show holds.
    public Text[] timers { get { return Bridge.timerText; } }
    public Slider[] indicators { get { return Bridge.puzzlePartIndicators; } }
    /// <summary>
    /// border is recomputed on every read from the images under the border parent.
    /// </summary>
    public Image[] border { get { return Bridge.borderParent.GetComponentsInChildren<Image>(); } }
    public Image[] hackImages { get { return Bridge.hackSystemImages; } }
    public GameObject hackText { get { return Bridge.hackText; } }
    public GameObject artefactIcon { get { return Bridge.artefactIconAndText; } }

    /// <summary>The dot at (x, y) of the part on show.</summary>
    public DotGO Dot(int x, int y)
    {
        // LINQ First throws if the part on show has no dot at (x, y).
        return Bridge.dotsContainer.dots.First(d => d.dot.x == x && d.dot.y == y);
    }

    public ConnectionLines Horizontal(int x, int y) { return Bridge.gridContainer.horizontal[x].column[y]; }
    public ConnectionLines Vertical(int x, int y) { return Bridge.gridContainer.vertical[x].column[y]; }

    /// <summary>Holds the gaze on a point of the puzzle for a while.</summary>
    public void Hold(Vector3 point, float seconds)
    {
        // Look turns the head toward the point, and Engine.Run advances time so the gaze script
        // accumulates its dwell there.
        level.Look(point);
        Engine.Run(seconds);
    }

    /// <summary>A corner of the panel's background, clear of dots and the button.</summary>
    public Vector3 PanelPoint { get { return Game.transform.position + new Vector3(3.5f, 3.5f, 6); } }

    /// <summary>Gazes one dot, then the other, crossing the panel in between as the player does.</summary>
    public void Link(DotGO a, DotGO b)
    {
        // Holds the first dot 0.6 s, past Trigger so it is selected, then the panel, then the
        // second dot 0.55 s, then the panel again so the gaze ends on neither dot.
        // GazeMovingStraightOntoTheNextDotLinksIt checks that the first panel hold is not needed
        // for a link.
        Hold(a.transform.position, Trigger + 0.1f);
        Hold(PanelPoint, 0.05f);
        Hold(b.transform.position, Trigger + 0.05f);
        Hold(PanelPoint, 0.05f);
    }

    /// <summary>Holds the gaze on the brute-force button until it is charged.</summary>
    public void BruteForce()
    {
        // Starting and ending on the panel makes the button's 1.1 s dwell begin fresh and then
        // releases it.
        Hold(PanelPoint, 0.05f);
        Hold(Game.transform.Find("Bruteforce").position, Brute + 0.1f);
        Hold(PanelPoint, 0.05f);
    }

    /// <summary>
    /// Builds rows by columns ConnectionLines named connector_kind_row_col, counting from 1. Every
    /// public field of ConnectionLines gets a hidden child of the same name through reflection, so
    /// LinkCyclesFromNoneToOneToTwoAndBack can cast each field to GameObject and check all of them
    /// at once.
    /// </summary>
    List<ConnectorsRow> Rows(Transform parent, string kind, int rows, int columns)
    {
        var list = new List<ConnectorsRow>();
        for (int i = 0; i < rows; i++)
        {
            var row = new ConnectorsRow { column = new List<ConnectionLines>() };
            for (int j = 0; j < columns; j++)
            {
                var c = Obj("connector_" + kind + "_" + (i + 1) + "_" + (j + 1), parent).AddComponent<ConnectionLines>();
                foreach (var f in typeof(ConnectionLines).GetFields())
                {
                    var sprite = Obj(f.Name, c.transform);
                    sprite.SetActive(false);
                    f.SetValue(c, sprite);
                }
                row.column.Add(c);
            }
            list.Add(row);
        }
        return list;
    }

    GameObject Obj(string name, Transform parent)
    {
        // Every object made here lands on layer 14 under the given parent, inside the gaze mask.
        return level.Obj(name, parent, 14);
    }
}

/// <summary>
/// The vault and its puzzle, then the link rules of <see cref="BridgeMainGame"/>.
/// </summary>
public class PuzzleTests
{
    [Fact]
    public void DockingStartsThePuzzle()
    {
        TestEnv.Fresh();
        // Dots (0,1) and (2,1), each with weight 1, and a 30 s limit.
        var s = new PuzzleScene(30, 0, 1, 1, 2, 1, 1);
        s.level.settings.TEST_startFromEnd = true;
        s.level.Start();
        // With TEST_startFromEnd the 10.5 s flight reaches the dock and plays the scan clip, but
        // the game object does not exist yet; the next 1.5 s passes the StartMiniGame event.
        Engine.Run(10.5f);
        Assert.Null(s.level.game.miniGameGO);
        Assert.Contains("scan_prepare", s.level.game.scanVault.GetComponent<Animation>().Played);
        Engine.Run(1.5f);

        Assert.Equal(0f, s.level.move.speed);
        Assert.True(GameController.miniGamePlayNow);
        Assert.Contains(s.level.sound.ScanAnim, s.level.sound.PlayerSourse.Played);
        Assert.Contains(s.level.sound.Voice_VailtConnection, s.level.sound.VoiceSourse.Played);
        Assert.Equal("ShowMiniGame", s.Game.GetComponent<Animation>().Played.First());
        // The game is placed at the level container's position.
        Assert.Equal(s.level.container.transform.position, s.Game.transform.position);
        Assert.Equal("0/1", s.Dot(0, 1).text.text);
        Assert.Equal("0/1", s.Dot(2, 1).text.text);
        Assert.True(s.timers[0].gameObject.activeSelf);
        // The pattern allows 29 or 30 because a second may already have ticked by the time it is
        // read.
        Assert.Matches("^(29|30) sec$", s.timers[0].text);
        Assert.True(s.hackText.activeSelf);
        Assert.False(s.artefactIcon.activeSelf);
        // Without an artefact, hack image 0 is yellow at the half alpha.
        Assert.Equal(Tint(Color.yellow), s.hackImages[0].color);
        Assert.Equal("", FlightLevel.Errors());
    }

    [Fact]
    public void LinkingDotsToTheirWeightsWinsEachPartAndOpensTheVault()
    {
        TestEnv.Fresh();
        // a(0,1) has target 1, b(2,1) target 2 and c(2,0) target 1. Linking a to b gives a "1/1"
        // in green and b "1/2" in cyan; then c to b brings b to "2/2" and wins the part.
        var s = new PuzzleScene(30, 0, 1, 1, 2, 1, 2, 2, 0, 1).AtVault().Begin();
        var snd = s.level.sound;
        // Each pass deals the same preset. After a win, 3.1 s brings stage part+1, and 0.3 s more
        // runs the next part's show clip, which resets the lines and hides the previous timer.
        for (int part = 0; part < 3; part++)
        {
            DotGO a = s.Dot(0, 1), b = s.Dot(2, 1), c = s.Dot(2, 0);
            Assert.Equal("0/2", b.text.text);
            s.Link(a, b);
            Assert.Equal("1/1", a.text.text);
            Assert.Equal(Color.green, a.text.color);
            Assert.Equal("1/2", b.text.text);
            Assert.Equal(Color.cyan, b.text.color);
            Assert.Contains(snd.connectChip, snd.PlayerSourse.Played);
            Assert.True(s.Horizontal(0, 1).chip_grid.activeSelf);
            Assert.True(s.Horizontal(1, 1).grid_chip.activeSelf);
            Assert.InRange(s.indicators[part].value, 0.01f, 0.2f);

            s.Link(c, b);
            Assert.Equal("2/2", b.text.text);
            Assert.True(s.Vertical(2, 0).chip_chip.activeSelf);
            Assert.True(BridgeMainGame.USER_WIN_GAME);
            Assert.Equal(1f, s.indicators[part].value);
            Assert.Equal(Color.green, s.indicators[part].fillRect.GetComponent<Image>().color);
            Assert.Equal("HideMiniGame", s.Game.GetComponent<Animation>().Played.Last());
            Engine.Run(3.1f);
            Assert.Equal("stage" + (part + 1), s.vault.Played.Last());
            Engine.Run(0.3f);
            if (part < 2)
            {
                Assert.False(s.Horizontal(0, 1).chip_grid.activeSelf);
                Assert.False(s.timers[part].gameObject.activeSelf);
                Assert.Equal(part + 1, s.level.game.miniGameLevel);
            }
        }
        Assert.Equal(new[] { snd.OpenVaultStage1, snd.OpenVaultStage2, snd.OpenVaultStage3 },
            snd.PlayerSourse.Played.Where(c => c.name.StartsWith("OpenVaultStage")));
        Assert.All(s.border, i => Assert.Equal(Color.green, i.color));
        var score = ScoreManager.GetInstance();
        // 6000 for three won parts. The time-score bounds are written as 3 parts × 25 to 29
        // seconds left × 20.
        Assert.Equal(6000, score.GetScore(ScoreType.Puzzle));
        Assert.InRange(score.GetScore(ScoreType.PuzzleTime), 3 * 25 * 20, 3 * 29 * 20);
        Assert.Equal(UI_Game_Bridge.MiniGameResult.Win, s.gaze.miniGameResult);

        // 1.2 s runs the 1 s win clip to its ContinueAfterMiniGame(1) event.
        Engine.Run(1.2f);
        Assert.Contains(snd.GetPrizeWinMiniGame, snd.PlayerSourse.Played);
        Assert.False(s.Game.activeSelf);
        Assert.False(GameController.miniGamePlayNow);
        Assert.True(MoveShip.moveBack);
        // Winning writes the level-complete flag to PlayerPrefs.
        Assert.Equal(1, PlayerPrefs.GetInt(UI_LevelMenu.firstPartFirstLevelComplite, 0));
        Assert.Equal("", FlightLevel.Errors());
    }

    [Fact]
    public void GazeMovingStraightOntoTheNextDotLinksIt()
    {
        var s = Plus();
        DotGO L = s.Dot(0, 1), D = s.Dot(0, 0);
        // The gaze goes from L straight to D with no panel hold between; the link is still made,
        // and D shows "1/3" because every dot in Plus has weight 3.
        s.Hold(L.transform.position, PuzzleScene.Trigger + 0.1f);
        s.Hold(D.transform.position, PuzzleScene.Trigger + 0.05f);
        Assert.True(s.Vertical(0, 0).chip_chip.activeSelf);
        Assert.Equal("1/3", D.text.text);
    }

    [Fact]
    public void TimerRunsOutAndTheBigBruteForceLosesEvenWithTheHacker()
    {
        TestEnv.Fresh();
        // 12 s limit, with Hacker chosen before Begin, so the artefact icon shows instead of the
        // hack text.
        var s = new PuzzleScene(12, 0, 1, 1, 2, 1, 1).AtVault();
        ArtifactsController.selectedArtifact = (int)ArtefactType.Hacker;
        s.Begin();
        Assert.False(s.hackText.activeSelf);
        Engine.Run(2.5f);
        Assert.Equal("9 sec", s.timers[0].text);
        Assert.InRange(s.indicators[0].value, 0.2f, 0.25f);
        Assert.Contains(s.level.sound.Voice_LowTime, s.level.sound.VoiceSourse.Played);

        // These 10 s run past the limit. The result becomes Timeout, the big brute force is
        // offered, and indicators and borders all turn red, but the game keeps running until the
        // player brute-forces.
        Engine.Run(10f);
        Assert.Equal("0 sec", s.timers[0].text);
        Assert.Equal(UI_Game_Bridge.MiniGameResult.Timeout, s.gaze.miniGameResult);
        Assert.Contains("Show_Big_Brutforce", s.Game.GetComponent<Animation>().Played);
        Assert.Contains(s.level.sound.Voice_FailMiniGam, s.level.sound.VoiceSourse.Played);
        Assert.All(s.indicators, i => Assert.Equal(Color.red, i.fillRect.GetComponent<Image>().color));
        Assert.All(s.border, i => Assert.Equal(Color.red, i.color));
        Assert.True(GameController.miniGamePlayNow);

        // After a timeout the Hacker stays unused and the result stays Timeout; the game hides
        // with the loss text, and the borders turn yellow.
        s.BruteForce();
        Assert.False(ArtifactsController.artefactUsed);
        Assert.Equal(UI_Game_Bridge.MiniGameResult.Timeout, s.gaze.miniGameResult);
        Assert.False(GameController.miniGamePlayNow);
        Assert.Contains("HideMiniGameAndLooseText", s.Game.GetComponent<Animation>().Played);
        Assert.All(s.border, i => Assert.Equal(Color.yellow, i.color));
        Assert.Equal("", FlightLevel.Errors());
    }

    [Fact]
    public void BruteForceEndsThePuzzleAsALossAndForcesTheVault()
    {
        TestEnv.Fresh();
        // Brute-forcing before any link gives a Hack result, resets the button charge to 0 and
        // plays the ship's loss clip.
        var s = new PuzzleScene(30, 0, 1, 1, 2, 1, 1).AtVault().Begin();
        var snd = s.level.sound;
        s.BruteForce();
        Assert.Equal(UI_Game_Bridge.MiniGameResult.Hack, s.gaze.miniGameResult);
        Assert.False(GameController.miniGamePlayNow);
        Assert.False(BridgeMainGame.USER_WIN_GAME);
        Assert.Equal(0f, s.Game.transform.Find("Bruteforce").GetComponent<DotGO>().slider.value);
        Assert.Contains(snd.selectBruteForce, snd.PlayerSourse.Played);
        Assert.Contains(snd.GetPrizeLooseMiniGame, snd.PlayerSourse.Played);
        Assert.Contains(snd.Voice_BruteForceVault, snd.VoiceSourse.Played);
        Assert.Contains("MiniGame_Loose", s.level.ship.GetComponent<Animation>().Played);
        string timer = s.timers[0].text;

        // 4.7 s covers all three stage clips. The timer text stays at its value from the moment of
        // the brute force, no puzzle score is given, and the level is still marked complete.
        Engine.Run(4.7f);
        Assert.Equal(new[] { "stage1", "stage2", "stage3" }, s.vault.Played);
        Assert.Equal(timer, s.timers[0].text);
        Assert.False(s.Game.activeSelf);
        Assert.True(MoveShip.moveBack);
        Assert.Equal(0, ScoreManager.GetInstance().GetScore(ScoreType.Puzzle));
        Assert.Equal(1, PlayerPrefs.GetInt(UI_LevelMenu.firstPartFirstLevelComplite, 0));
        Assert.Equal("", FlightLevel.Errors());
    }

    [Fact]
    public void HackerArtefactWinsOnePartOnly()
    {
        TestEnv.Fresh();
        var s = new PuzzleScene(30, 0, 1, 1, 2, 1, 1).AtVault();
        ArtifactsController.selectedArtifact = (int)ArtefactType.Hacker;
        s.Begin();
        // The later parts have no time limit.
        s.Bridge.presetParts[1].presets[0].GetComponent<DotsContainer>().time = -1;
        // With Hacker selected, hack image 1 is green and the artefact icon is shown.
        Assert.Equal(Tint(Color.green), s.hackImages[1].color);
        Assert.True(s.artefactIcon.activeSelf);
        Assert.False(s.hackText.activeSelf);

        // With the artefact, the button wins part 0 outright: UseArtefact, a full indicator, 1000
        // points, and the game continues.
        s.BruteForce();
        Assert.True(ArtifactsController.artefactUsed);
        Assert.Equal(UI_Game_Bridge.MiniGameResult.UseArtefact, s.gaze.miniGameResult);
        Assert.Contains(s.level.sound.SelectLevel, s.level.sound.PlayerSourse.Played);
        Assert.Equal(1f, s.indicators[0].value);
        Assert.True(GameController.miniGamePlayNow);
        Assert.Equal(1000, ScoreManager.GetInstance().GetScore(ScoreType.Puzzle));

        // The next part is forced while the won part's stage is still on its way.
        Engine.Run(1.1f);
        Assert.Empty(s.vault.Played);
        Assert.Equal(Tint(Color.yellow), s.hackImages[1].color);
        Assert.True(s.hackText.activeSelf);
        Assert.False(s.artefactIcon.activeSelf);
        Assert.False(s.timers[1].gameObject.activeSelf);
        // A part whose time is -1 keeps its timer hidden and reports a limit of 0. The second
        // brute force finds the artefact spent and gives Hack.
        Assert.Equal(0, s.gaze.GetTimerLimit());
        s.BruteForce();
        Assert.Equal(UI_Game_Bridge.MiniGameResult.Hack, s.gaze.miniGameResult);
        Engine.Run(4.2f);
        Assert.Equal(new[] { "stage1", "stage2", "stage3" }, s.vault.Played);
        Assert.Equal("", FlightLevel.Errors());
    }

    /// <summary>A colour with the hack images' own alpha.</summary>
    static Color Tint(Color c)
    {
        // 0.5 is the alpha the constructor gives the hack images.
        c.a = 0.5f;
        return c;
    }

    // ---- link rules ----

    /// <summary>A plus of dots round the centre and two in the left column: L(0,1) R(2,1) B(1,0) T(1,2) D(0,0) U(0,2).</summary>
    static PuzzleScene Plus()
    {
        TestEnv.Fresh();
        // Six dots, each with weight 3, and a 60 s limit, so no part is won while links are tried.
        return new PuzzleScene(60, 0, 1, 3, 2, 1, 3, 1, 0, 3, 1, 2, 3, 0, 0, 3, 0, 2, 3).AtVault().Begin();
    }

    [Fact]
    public void LinksFollowRowsAndColumnsAndNeverCross()
    {
        var s = Plus();
        var g = s.Bridge;
        Dot L = s.Dot(0, 1).dot, R = s.Dot(2, 1).dot, B = s.Dot(1, 0).dot, T = s.Dot(1, 2).dot, D = s.Dot(0, 0).dot, U = s.Dot(0, 2).dot;
        // D(0,0) and T(1,2) share no row or column. D-L share column 0, and D-B share row 0.
        Assert.False(g.CheckConnection(D, T));
        Assert.True(g.CheckConnection(D, L));
        Assert.True(g.CheckConnection(D, B));
        // A dot between two others of its column stands in the way.
        Assert.False(g.CheckConnection(D, U));
        Assert.True(g.CheckConnection(B, T));

        // L-R runs through the empty centre (1,1), where B-T would cross it, so B-T is refused in
        // both directions. A second L-R keeps it blocked; a third, given as R-L, brings the pair
        // back to no line and frees B-T.
        g.ConnectTwoDots(L, R);
        Assert.False(g.CheckConnection(B, T));
        Assert.False(g.CheckConnection(T, B));
        g.ConnectTwoDots(L, R);
        Assert.False(g.CheckConnection(B, T));
        g.ConnectTwoDots(R, L);
        Assert.True(g.CheckConnection(B, T));

        g.ConnectTwoDots(B, T);
        // Once B-T holds a line, L-R is blocked in turn, while D-L crosses nothing and stays
        // allowed.
        Assert.False(g.CheckConnection(L, R));
        Assert.True(g.CheckConnection(D, L));
    }

    [Fact]
    public void LinkCyclesFromNoneToOneToTwoAndBack()
    {
        var s = Plus();
        var g = s.Bridge;
        Dot L = s.Dot(0, 1).dot, R = s.Dot(2, 1).dot, D = s.Dot(0, 0).dot;
        ConnectionLines left = s.Horizontal(0, 1), right = s.Horizontal(1, 1);

        // ConnectTwoDots returns the pair's new line count, cycling 1, 2, 0, whichever order the
        // two dots are given. A count of 1 shows the chip_grid and grid_chip halves, 2 adds the _2
        // sprites, and 0 hides every sprite on both connectors.
        Assert.Equal(1, g.ConnectTwoDots(L, R));
        Assert.True(left.chip_grid.activeSelf);
        Assert.True(right.grid_chip.activeSelf);
        Assert.False(left.chip_grid_2.activeSelf);
        Assert.Equal(2, g.ConnectTwoDots(R, L));
        Assert.True(left.chip_grid_2.activeSelf);
        Assert.True(right.grid_chip_2.activeSelf);
        Assert.Equal(0, g.ConnectTwoDots(L, R));
        foreach (var line in new[] { left, right })
            Assert.All(typeof(ConnectionLines).GetFields(), f => Assert.False(((GameObject)f.GetValue(line)).activeSelf));
        Assert.Equal(1, g.ConnectTwoDots(L, R));
        Assert.True(left.chip_grid.activeSelf);

        // Neighbours join chip to chip, apart from the other pair's count.
        Assert.Equal(1, g.ConnectTwoDots(D, L));
        Assert.True(s.Vertical(0, 0).chip_chip.activeSelf);
        Assert.Equal(2, g.ConnectTwoDots(L, R));
    }

    [Fact]
    public void WeightsSumTheLinesAndThePartIsWonOnlyWhenAllMatch()
    {
        TestEnv.Fresh();
        // Targets are L(0,1) 2, R(2,1) 1 and D(0,0) 1.
        var s = new PuzzleScene(60, 0, 1, 2, 2, 1, 1, 0, 0, 1).AtVault().Begin();
        var g = s.Bridge;
        Dot L = s.Dot(0, 1).dot, R = s.Dot(2, 1).dot, D = s.Dot(0, 0).dot;

        g.ConnectTwoDots(L, R);
        g.ConnectTwoDots(L, R);
        // A dot's weight is the sum of the line counts on its links: two L-R lines give L and R 2
        // each, and a third cycles them back to 0.
        Assert.Equal(new[] { 2, 2, 0 }, new[] { L.weight, R.weight, D.weight });
        Assert.False(BridgeMainGame.USER_WIN_GAME);
        g.ConnectTwoDots(L, R);
        Assert.Equal(new[] { 0, 0 }, new[] { L.weight, R.weight });

        g.ConnectTwoDots(D, L);
        Assert.Equal(new[] { 1, 0, 1 }, new[] { L.weight, R.weight, D.weight });
        Assert.False(BridgeMainGame.USER_WIN_GAME);
        Assert.Equal(0f, s.indicators[0].value, 1);
        // With D-L at 1 and L-R at 1, the weights are L 2, R 1 and D 1, all equal to their
        // targets, so the part is won and the indicator fills.
        g.ConnectTwoDots(R, L);
        Assert.Equal(new[] { 2, 1, 1 }, new[] { L.weight, R.weight, D.weight });
        Assert.True(BridgeMainGame.USER_WIN_GAME);
        Assert.Equal(1f, s.indicators[0].value);

        // A further line takes the win back.
        g.ConnectTwoDots(R, L);
        Assert.Equal(new[] { 3, 2 }, new[] { L.weight, R.weight });
        Assert.False(BridgeMainGame.USER_WIN_GAME);
    }
}
