/*
 * Builds the account prefab and a localization object in code, then drives the account panels
 * against the server that LicenceServer.Start returns, which every test here expects to refuse.
 * MakeAccount always creates a Russian Localization first, so the panel texts the asserts compare
 * come from the shipped CSV. RunUntil pumps engine frames with short real sleeps, since the
 * server's answers arrive on wall-clock time, not on game time. Each scene test begins with
 * TestEnv.Fresh before building anything. The CSV-format test only reads files and builds no
 * scene.
 */
using System;
using System.IO;
using System.Threading;
using StandIns;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZalsaRix;

/// <summary>
/// The freemium account: the account panels over the refusing licence
/// server, the localization data shipped with the game, and the notification scheduled at start.
/// </summary>
public class AccountTests
{
    /// <summary>
    /// Resolved against AppContext.BaseDirectory, so the CSV must be copied into a Localization
    /// folder beside the built test assembly. MakeLocalization and the CSV-format test both read it
    /// from there.
    /// </summary>
    static readonly string CsvPath = Path.Combine(AppContext.BaseDirectory, "Localization", "ZalsaRix.csv");

    /// <summary>The account objects of the scene.</summary>
    class Account
    {
        /// <summary>
        /// MakeAccount fills each field as it adds the component, so a test reaches the scripts
        /// without searching the scene.
        /// </summary>
        public ZalsaRix2 zr;
        public SyranexCenterPanelScript center;
        public BuyPanelScript buy;
    }

    static GameObject Child(string name, Transform parent)
    {
        // Each UI piece hangs under its parent as in the prefab. The activeSelf and
        // activeInHierarchy asserts differ only because of this nesting: a sub-panel can be on
        // while its page is off.
        return TestEnv.Make(name, parent);
    }

    /// <summary>The localization object as the boot scene holds it, with the shipped CSV.</summary>
    static Localization MakeLocalization(SystemLanguage language)
    {
        GameObject go = TestEnv.Make("Localization");
        // The object is kept inactive while its fields are set. Unity runs a component's Awake
        // only once its object is active, so the component wakes with the language and node
        // already complete.
        go.SetActive(false);
        Localization loc = go.AddComponent<Localization>();
        loc.languageType = Localization.LanguageType.definedLanguage;
        // The test picks the language here: the account tests pass Russian and the switch test
        // passes English.
        loc.definedLanguage = language;
        loc.localizationNodes = new[]
        {
            new Localization.LocalizationNode
            {
                // The node name is the table key that GetString and Ru look up. The languages
                // array lists the value columns in the same order as the CSV's English;Russian
                // header.
                name = "ZalsaRix",
                csvFile = new TextAsset(File.ReadAllText(CsvPath)),
                languages = new[] { SystemLanguage.English, SystemLanguage.Russian }
            }
        };
        go.SetActive(true);
        return loc;
    }

    /// <summary>The account prefab: the main panel with its settings, buy and game-center pages.</summary>
    static Account MakeAccount(string server, ZalsaRix2.FreemiumType type = ZalsaRix2.FreemiumType.Trial)
    {
        // Made and activated before the account root wakes, so any string the account scripts
        // fetch comes out as the Russian line.
        MakeLocalization(SystemLanguage.Russian);
        // An EventSystem with a standalone input module, as a scene with interactive UI holds one.
        GameObject events = TestEnv.Make("EventSystem");
        events.AddComponent<UnityEngine.EventSystems.EventSystem>();
        events.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();
        GameObject root = TestEnv.Make("ZalsaRix");
        // The prefab is assembled inactive and activated only at the end, so ZalsaRix2 and both
        // panel scripts wake with every reference already set.
        root.SetActive(false);
        Account a = new Account();
        ZalsaRix2 zr = a.zr = root.AddComponent<ZalsaRix2>();
        zr.appName = "game";
        zr.serverName = server;
        // The account server and the pay server are the same refusing server, so requests of both
        // kinds meet the same refusal.
        zr.payServerName = server;
        zr.freemiumType = type;
        zr.premiumFunction = ZalsaRix2.PremiumFunction.HalfPrice;
        GameObject ui = Child("MainUI", root.transform);
        zr.mainUIgo = ui.AddComponent<RawImage>();
        zr.alphaPanel = Child("Alpha", ui.transform).AddComponent<CanvasGroup>();
        // Twelve slots, all left null.
        zr.animationPanel = new Texture[12];
        zr.settingsUI = Child("Settings", ui.transform);
        zr.buyUI = Child("Buy", ui.transform);
        zr.gameCenterUI = Child("GameCenter", ui.transform);
        zr.settingsUIt = Child("SettingsTab", ui.transform).AddComponent<Toggle>();
        zr.buyUIt = Child("BuyTab", ui.transform).AddComponent<Toggle>();
        zr.gameCenterUIt = Child("GameCenterTab", ui.transform).AddComponent<Toggle>();
        zr.backButton = Child("Back", ui.transform);

        // The game-center script sits on the gameCenterUI page, and its sub-panels are children of
        // that page. The first tests therefore wait on activeInHierarchy, which is true only when
        // the page is shown as well.
        SyranexCenterPanelScript c = a.center = zr.gameCenterUI.AddComponent<SyranexCenterPanelScript>();
        Transform cp = zr.gameCenterUI.transform;
        c.registerPanel = Child("Register", cp);
        c.activatePanel = Child("Activate", cp);
        c.needInternetPanel = Child("NeedInternet", cp);
        c.waitPanel = Child("Wait", cp);
        c.errorPanel = Child("Error", cp);
        c.signedPanel = Child("Signed", cp);
        c.resendEmailPanel = Child("Resend", cp);
        c.emailInput = Child("Email", c.registerPanel.transform).AddComponent<InputField>();
        c.passwordInput = Child("Password", c.registerPanel.transform).AddComponent<InputField>();
        c.memberCodeInput = Child("Code", c.registerPanel.transform).AddComponent<InputField>();
        c.errorText = Child("ErrorText", c.errorPanel.transform).AddComponent<Text>();
        zr.syranexCenterPanelScript = c;

        BuyPanelScript b = a.buy = zr.buyUI.AddComponent<BuyPanelScript>();
        Transform bp = zr.buyUI.transform;
        b.registerPanel = Child("Register", bp);
        b.buyButton = Child("BuyButton", bp);
        // The price Text has no field of its own; it can only be reached as a child of the buy
        // button.
        Child("Price", b.buyButton.transform).AddComponent<Text>();
        b.restoreButton = Child("Restore", bp);
        b.alreadyBoughtText = Child("AlreadyBought", bp);
        b.loadingImage = Child("Loading", bp);
        b.prebuyText = Child("Prebuy", bp);
        b.prebuyText.AddComponent<Text>();

        root.SetActive(true);
        return a;
    }

    /// <summary>Runs frames until the condition holds, giving the HTTP answers time to come.</summary>
    static void RunUntil(Func<bool> done)
    {
        // After ten seconds of wall time it stops waiting instead of failing, so a condition that
        // never came true shows up in the asserts that follow. The Step after the loop always runs
        // one more frame, so the scripts can react to the state that ended the wait.
        var watch = System.Diagnostics.Stopwatch.StartNew();
        while (!done() && watch.ElapsedMilliseconds < 10000)
        {
            Engine.Step();
            // The 2 ms sleep gives the server's answer real time to arrive between frames.
            Thread.Sleep(2);
        }
        Engine.Step();
    }

    static string Ru(string english)
    {
        // Looks the English key up in the Russian-set singleton, so an assert can compare a panel
        // text with the CSV line instead of a copied string.
        return Localization.Instance.GetString("ZalsaRix", english);
    }

    [Fact]
    public void FirstStart_WithTheServerRefusing_OpensTheNeedInternetPanelAndGrantsNothing()
    {
        // The first start with a refusing server is expected to leave the main UI up on the
        // need-internet page, with no register page and no back button. The Russian refusal text
        // should be in lastError, and every licence check should come back false.
        TestEnv.Fresh();
        Account a = MakeAccount(LicenceServer.Start());

        RunUntil(() => a.center.needInternetPanel.activeInHierarchy);

        Assert.True(a.zr.mainUIgo.gameObject.activeSelf);
        Assert.True(a.center.needInternetPanel.activeInHierarchy);
        Assert.False(a.center.registerPanel.activeSelf);
        Assert.False(a.zr.backButton.activeSelf);
        Assert.Equal("Сервер отклонил запрос.", a.zr.lastError);
        // No trial key is saved after the refusal, and the trial reads as ended, so CanLoadLevel
        // is false.
        Assert.False(PlayerPrefs.HasKey("FibT_keyT"));
        Assert.True(a.zr.IsTrialEnd());
        Assert.False(a.zr.CheckIsPaid());
        Assert.False(a.zr.CheckIsMember());
        Assert.False(a.zr.CanLoadLevel());

        // The scene that holds the account object loads again: its copy goes, the first one stays.
        GameObject twin = UnityEngine.Object.Instantiate(a.zr.gameObject);
        // One Step lets the copy wake and find ZalsaRix2.instance already set. Assert.False on a
        // UnityEngine.Object passes for a destroyed one, because its bool conversion is false
        // after Destroy.
        Engine.Step();
        Assert.Same(a.zr, ZalsaRix2.instance);
        Assert.False(twin);
    }

    [Fact]
    public void Registration_WrongEmailShowsTheLocalizedError_AndARefusedOneTheServerError()
    {
        TestEnv.Fresh();
        Account a = MakeAccount(LicenceServer.Start());
        RunUntil(() => a.center.needInternetPanel.activeInHierarchy);

        // TryAgain returns to the register page. The address without an @ is rejected without any
        // server call: the error panel is up in the same frame, with no Step in between.
        a.center.TryAgain();
        Assert.True(a.center.registerPanel.activeSelf);
        a.center.emailInput.text = "pilot.example.com";
        a.center.SendRegisterInfo();
        Assert.True(a.center.errorPanel.activeSelf);
        Assert.Equal("Пожалуйста, проверьте адрес электронной почты: похоже, он написан с ошибкой.", a.center.errorText.text);

        a.center.emailInput.text = "pilot@example.com";
        // A well-formed address goes to the server. The wait panel shows at once, and RunUntil
        // waits for the refusal to reach the error panel.
        a.center.SendRegisterInfo();
        Assert.True(a.center.waitPanel.activeSelf);
        RunUntil(() => a.center.errorPanel.activeSelf);
        Assert.Equal("Сервер отклонил запрос.", a.center.errorText.text);
        // The empty default comes back, so no account was stored after the refusal.
        Assert.Equal(string.Empty, PlayerPrefs.GetString("FibT_acc", string.Empty));
    }

    [Fact]
    public void MemberCode_ThirteenCharactersIsACodeError_FourteenIsRefused()
    {
        TestEnv.Fresh();
        Account a = MakeAccount(LicenceServer.Start());
        RunUntil(() => a.center.needInternetPanel.activeInHierarchy);

        // Thirteen characters fail the length check locally. The text comes from the CSV by its
        // English key, and the Ru comparison and the prefix check both pin it to the Russian line.
        a.center.SendSyranexCode("ABCD-EFGH-IJK");
        Assert.True(a.center.errorPanel.activeSelf);
        Assert.Equal(Ru("Invalide code. Please enter 14 symbols, like XXXX-XXXX-XXXX."), a.center.errorText.text);
        Assert.StartsWith("Неверный код. Пожалуйста, введите 14 символов", a.center.errorText.text);

        // Fourteen characters pass the local check, and the code goes to the server.
        a.center.SendSyranexCode("ABCD-EFGH-IJKL");
        Assert.True(a.center.waitPanel.activeSelf);
        // The wait panel stays up through 3.1 seconds of game time. Only after that does RunUntil
        // wait on wall time for the refusal.
        Engine.Run(3.1f);
        RunUntil(() => a.center.errorPanel.activeSelf);
        Assert.Equal("Неверный код Syranex, пожалуйста, попробуйте ещё раз", a.center.errorText.text);
        Assert.False(a.zr.CheckIsMember());
        Assert.Equal(string.Empty, PlayerPrefs.GetString("FibT_fgcStatus", string.Empty));
    }

    [Fact]
    public void TrialCheck_WithoutTries_OpensTheBuyPanelUnpaid()
    {
        TestEnv.Fresh();
        Account a = MakeAccount(LicenceServer.Start());
        RunUntil(() => a.center.needInternetPanel.activeInHierarchy);

        // With no tries saved, the trial-end check is expected to open the buy page instead of the
        // game-center page. One second of game time lets the panel switch finish.
        a.zr.TriLast(true, false);
        Engine.Run(1f);

        Assert.True(a.zr.buyUI.activeInHierarchy);
        Assert.False(a.zr.gameCenterUI.activeSelf);
        Assert.True(a.buy.buyButton.activeSelf);
        Assert.True(a.buy.restoreButton.activeSelf);
        Assert.False(a.buy.alreadyBoughtText.activeSelf);
        Assert.True(a.buy.registerPanel.activeSelf);
        Assert.Equal("Пожалуйста, совершите покупку, чтобы открыть полную версию.", a.buy.prebuyText.GetComponent<Text>().text);
        Assert.False(a.zr.CheckIsPaid());
    }

    /// <summary>
    /// A tries count written by hand leaves the trial ended; each try still counts down to zero,
    /// and the check at the end opens the buy panel.
    /// </summary>
    [Fact]
    public void Tries_CountDownToTheEndOfTheTrial()
    {
        TestEnv.Fresh();
        Account a = MakeAccount(LicenceServer.Start(), ZalsaRix2.FreemiumType.TriesCount);
        RunUntil(() => a.center.needInternetPanel.activeInHierarchy);
        // The need-internet page is closed first, so the later assert sees the main UI hidden
        // before the trial-end check opens it again.
        a.zr.CLoseUIPanel();
        Engine.Run(1f);

        // TriCode encodes the count the way it is stored in PlayerPrefs, and TriDecode reads it
        // back for the asserts. The raw int is never compared.
        PlayerPrefs.SetInt("FibT_tri", FreemiumTalkingScript.TriCode(2));
        Assert.True(a.zr.IsTrialEnd());
        Assert.False(a.zr.CanLoadLevel());

        a.zr.TriLast(false);
        Assert.Equal(1, FreemiumTalkingScript.TriDecode(PlayerPrefs.GetInt("FibT_tri", 0)));
        // Trace from 2: the first call leaves 1, the next leaves 0, and the third still leaves 0.
        // The count stops at zero instead of going negative.
        a.zr.TriLast(false);
        a.zr.TriLast(false);
        Assert.Equal(0, FreemiumTalkingScript.TriDecode(PlayerPrefs.GetInt("FibT_tri", 0)));

        Assert.False(a.zr.mainUIgo.gameObject.activeSelf);
        a.zr.TriLast(true, false);
        Engine.Run(1f);
        Assert.True(a.zr.buyUI.activeInHierarchy);
        Assert.False(a.zr.CheckIsPaid());
    }

    [Fact]
    public void Localization_ReadsTheShippedCsv_AndASwitchRelocalizesTheTexts()
    {
        TestEnv.Fresh();
        // English is chosen, so the label keeps its English key text until the first switch.
        Localization loc = MakeLocalization(SystemLanguage.English);
        GameObject label = TestEnv.Make("Label");
        label.SetActive(false);
        // The Text holds the English key before LocalizeUItext is added. The object is activated
        // afterwards, so the component wakes with that text in place.
        label.AddComponent<Text>().text = "Unknown error";
        label.AddComponent<LocalizeUItext>();
        label.SetActive(true);
        Engine.Step();

        Assert.Equal("Unknown error", label.GetComponent<Text>().text);
        Assert.Equal("Try again", loc.GetString("ZalsaRix", "Try again"));
        // A key missing from the CSV comes back unchanged, in English and in Russian alike.
        Assert.Equal("No such line", loc.GetString("ZalsaRix", "No such line"));

        // Each Left Control press moves definedLanguage on: English to Russian, then Russian to
        // Korean, as asserted. Korean is not among the node's languages, and the label shows its
        // English key again.
        Input.PressKey(KeyCode.LeftControl);
        Engine.Step();
        Assert.Equal(SystemLanguage.Russian, loc.definedLanguage);
        Assert.Equal("Неизвестная ошибка", label.GetComponent<Text>().text);
        Assert.Equal("Повторить", loc.GetString("ZalsaRix", "Try again"));
        Assert.Equal("No such line", loc.GetString("ZalsaRix", "No such line"));

        Input.PressKey(KeyCode.LeftControl);
        Engine.Step();
        Assert.Equal(SystemLanguage.Korean, loc.definedLanguage);
        Assert.Equal("Unknown error", label.GetComponent<Text>().text);
    }

    [Fact]
    public void Localization_EveryStringTheAccountScriptsAskForHasARussianLine()
    {
        // The file is split on '\n' only. It must use LF line endings and end with a newline,
        // which the empty last element checks; a CR left before the newline would stay inside the
        // Russian column.
        string[] lines = File.ReadAllText(CsvPath).Split('\n');
        Assert.Equal("English;Russian", lines[0]);
        Assert.Equal(string.Empty, lines[lines.Length - 1]);
        string sources = string.Empty;
        // Concatenates every .cs file in the ZalsaRix source folder. The regex then picks each key
        // passed as a literal in the form GetString("ZalsaRix", "..."); keys held in variables are
        // not matched.
        foreach (string file in Directory.GetFiles(SourceDir("ZalsaRix"), "*.cs"))
        {
            sources += File.ReadAllText(file);
        }
        var keys = new System.Collections.Generic.HashSet<string>();
        // Rows 1 to Length-2 hold the data, since row 0 is the header and the last element is the
        // empty piece after the final newline. Each row needs exactly two columns, so a semicolon
        // inside a key or text fails, and the Russian text may not be empty.
        for (int i = 1; i < lines.Length - 1; i++)
        {
            string[] columns = lines[i].Split(';');
            Assert.Equal(2, columns.Length);
            Assert.NotEqual(string.Empty, columns[1]);
            keys.Add(columns[0]);
        }
        var asked = System.Text.RegularExpressions.Regex.Matches(sources, "GetString\\(\"ZalsaRix\", \"([^\"]+)\"\\)");
        Assert.NotEmpty(asked);
        foreach (System.Text.RegularExpressions.Match m in asked)
        {
            Assert.Contains(m.Groups[1].Value, keys);
        }
    }

    /// <summary>
    /// CallerFilePath supplies this source file's path at compile time. The src folder is therefore
    /// found beside tests in the source tree, not beside the built assembly as the CSV is.
    /// </summary>
    static string SourceDir(string sub, [System.Runtime.CompilerServices.CallerFilePath] string here = "")
    {
        return Path.Combine(Path.GetDirectoryName(here), "..", "src", sub);
    }

    [Fact]
    public void Notification_IsScheduledForTheNextDayAtStart()
    {
        TestEnv.Fresh();
        // An old notification is scheduled first. Assert.Single then shows that
        // MyLocalNotification leaves only its own, so an earlier one does not pile up.
        SA_Singleton<UM_NotificationController>.Instance.ScheduleLocalNotification("old", "old", 5);
        GameObject boot = TestEnv.Make("Notification");
        boot.AddComponent<MyLocalNotification>();
        Engine.Step();

        var scheduled = SA_Singleton<UM_NotificationController>.Instance.Scheduled;
        Assert.Single(scheduled);
        // 60 * 60 * 24 = 86400 seconds, one day after start.
        Assert.Equal(60 * 60 * 24, scheduled[0].seconds);
        Assert.Equal("Deadly challenges and mysterious artefacts are waiting for you!", scheduled[0].message);
    }
}
