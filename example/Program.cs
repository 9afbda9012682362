/*
 * Hosts the game's scripts in a console run. Main starts a local licence server, registers two
 * prefabs and two scene builders with Engine, loads a start scene, steps fifty frames with short
 * real pauses, and prints a summary of the resulting state. BuildBoot and BuildMenu create the
 * GameObjects and fill the component fields the scripts read. They share BuildPersistent, which
 * builds the localization and freemium objects once. Most objects are created inactive and
 * switched on only after their fields are set. licenceUrl must be set before any scene builds,
 * since BuildPersistent copies it into the freemium component.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using StandIns;
using UnityEngine;
using UnityEngine.UI;
using ZalsaRix;
using Object = UnityEngine.Object;

/// <summary>
/// Plays the engine's part: builds the boot and menu scenes' objects, runs the frames and prints what
/// the scripts show. An optional argument names the scene to start from (as the editor can).
/// </summary>
public static class Program
{
    /// <summary>
    /// Set at the start of Main and read by BuildPersistent, so LicenceServer.Start must run before
    /// any scene is loaded.
    /// </summary>
    static string licenceUrl;

    public static void Main(string[] args)
    {
        licenceUrl = LicenceServer.Start();
        string prefs = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
        // An unset or empty variable falls back to .playerprefs.json in the user's home folder;
        // the chosen path is only printed here.
        if (string.IsNullOrEmpty(prefs))
        {
            prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs.json");
        }
        Console.WriteLine("Licence server (refuses everything): " + licenceUrl);
        Console.WriteLine("PlayerPrefs kept in: " + prefs);

        // Both prefabs are registered before the first scene loads, so scripts that look them up
        // during the first frames find them.
        Resources.Register("Sounds_temp", MakeSoundsPrefab());
        Resources.Register("SyranexResources/EventSystem", MakeEventSystemPrefab());
        Engine.RegisterScene("Loader", BuildBoot);
        Engine.RegisterScene("Menu", BuildMenu);

        // The first argument, if any, names the start scene; with none, the run begins at
        // "Loader".
        Engine.LoadScene(args.Length > 0 ? args[0] : "Loader");
        string scene = null;
        // Fifty steps of 0.1 each; the Time.time printed below shows how far the game clock
        // actually advanced.
        for (int i = 0; i < 50; i++)
        {
            // Short real pauses let the HTTP answers of the licence server arrive between frames.
            Engine.Run(0.1f);
            Thread.Sleep(20);
            // Scene changes are found by comparing names after each step, so the first step always
            // reports. A scene entered and left within one step goes unreported.
            if (Application.loadedLevelName != scene)
            {
                scene = Application.loadedLevelName;
                Console.WriteLine("[t=" + Time.time.ToString("0.0") + "s] scene loaded: " + scene);
            }
        }
        PrintState();
        LicenceServer.Stop();
    }

    /// <summary>
    /// Setting active to false lets callers fill component fields before the object starts, since
    /// in Unity a component on an inactive object does not Awake until activation.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent);
        }
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Creates an active child named name and returns the new component rather than the GameObject.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Builds the sound prefab with one Animation, the SoundController and its five AudioSources.
    /// </summary>
    static GameObject MakeSoundsPrefab()
    {
        GameObject go = Engine.MakePrefab(new GameObject("Sounds_temp"));
        go.AddComponent<Animation>();
        SoundController sc = go.AddComponent<SoundController>();
        sc.ambientSource = go.AddComponent<AudioSource>();
        sc.EnemySource = go.AddComponent<AudioSource>();
        sc.PlayerSourse = go.AddComponent<AudioSource>();
        sc.PhysicsSource = go.AddComponent<AudioSource>();
        sc.VoiceSourse = go.AddComponent<AudioSource>();
        // Every AudioClip field of SoundController receives a clip named after the field, so no
        // clip lookup returns null.
        foreach (FieldInfo f in typeof(SoundController).GetFields())
        {
            if (f.FieldType == typeof(AudioClip))
            {
                f.SetValue(sc, new AudioClip(f.Name));
            }
        }
        return go;
    }

    /// <summary>
    /// A minimal EventSystem prefab with an event system and a standalone input module.
    /// </summary>
    static GameObject MakeEventSystemPrefab()
    {
        GameObject go = Engine.MakePrefab(new GameObject("EventSystem"));
        go.AddComponent<UnityEngine.EventSystems.EventSystem>();
        go.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();
        return go;
    }

    /// <summary>
    /// Loader scene: the level loader, the notification script and the persistent objects.
    /// </summary>
    static void BuildBoot()
    {
        new GameObject("LevelLoader").AddComponent<LevelLoader>();
        new GameObject("Notification").AddComponent<MyLocalNotification>();
        BuildPersistent();
    }

    /// <summary>
    /// The boot scene's objects that stay through DontDestroyOnLoad: the localization and the freemium
    /// check with its panels. A run started from a later scene gets them there.
    /// </summary>
    static void BuildPersistent()
    {
        // Returns early when a ZalsaRix2 already exists, so loading Menu after Loader does not
        // duplicate the objects kept through DontDestroyOnLoad.
        if (Object.FindObjectOfType<ZalsaRix2>() != null)
        {
            return;
        }
        GameObject locGo = Obj("Localization", null, false);
        Localization loc = locGo.AddComponent<Localization>();
        // Takes the first CSV found anywhere under the program folder; with several, which one
        // wins is not specified. With none, the exception ends the run.
        string csv = Directory.GetFiles(AppContext.BaseDirectory, "*.csv", SearchOption.AllDirectories).FirstOrDefault();
        if (csv == null)
        {
            throw new FileNotFoundException("No localization CSV beside the program in " + AppContext.BaseDirectory);
        }
        loc.localizationNodes = new[]
        {
            new Localization.LocalizationNode
            {
                // The node's name is the enum member's text, and its languages are English and
                // Russian.
                name = Localization.LocalizationBase.ZalsaRix.ToString(),
                csvFile = new TextAsset(File.ReadAllText(csv)),
                languages = new[] { SystemLanguage.English, SystemLanguage.Russian }
            }
        };
        // Activated only after localizationNodes is set, so the component starts with the node
        // already in place.
        locGo.SetActive(true);

        // The root stays inactive until every field below is filled; both server names point at
        // the local licence server.
        GameObject root = Obj("ZalsaRix", null, false);
        ZalsaRix2 z = root.AddComponent<ZalsaRix2>();
        z.serverName = licenceUrl;
        z.payServerName = licenceUrl;
        z.animationPanel = new Texture[0];
        // Hierarchy: MainUI (RawImage) holds Panels (CanvasGroup), which holds the three tab
        // pages, their toggles and the back button.
        z.mainUIgo = Obj("MainUI", root.transform, false).AddComponent<RawImage>();
        z.alphaPanel = Add<CanvasGroup>("Panels", z.mainUIgo.transform);
        Transform panels = z.alphaPanel.transform;
        z.settingsUI = Obj("Settings", panels);
        z.buyUI = Obj("Buy", panels);
        z.gameCenterUI = Obj("GameCenter", panels);
        z.settingsUIt = Add<Toggle>("SettingsTab", panels);
        z.buyUIt = Add<Toggle>("BuyTab", panels);
        z.gameCenterUIt = Add<Toggle>("GameCenterTab", panels);
        z.backButton = Obj("Back", panels);

        // The account panel sits under the GameCenter page, and its seven state panels are its
        // children.
        SyranexCenterPanelScript s = Add<SyranexCenterPanelScript>("AccountPanel", z.gameCenterUI.transform);
        s.registerPanel = Obj("register", s.transform);
        s.activatePanel = Obj("activate", s.transform);
        s.needInternetPanel = Obj("needInternet", s.transform);
        s.waitPanel = Obj("wait", s.transform);
        s.errorPanel = Obj("error", s.transform);
        s.signedPanel = Obj("signed", s.transform);
        s.resendEmailPanel = Obj("resend", s.transform);
        s.errorText = Add<Text>("ErrorText", s.errorPanel.transform);
        z.syranexCenterPanelScript = s;
        root.SetActive(true);
    }

    static void BuildMenu()
    {
        // Menu builds the persistent objects too, so a run started directly at "Menu" has them.
        BuildPersistent();
        GameObject allUI = Obj("AllUI");
        allUI.AddComponent<Animation>();
        SceneMenuRef r = Obj("SceneMenuRef").AddComponent<SceneMenuRef>();
        r.allUI = allUI;
        // Each tip is an inactive child of AllUI carrying an Animation.
        Func<string, GameObject> tip = name =>
        {
            GameObject go = Obj(name, allUI.transform, false);
            go.AddComponent<Animation>();
            return go;
        };
        r.GradeTipGO = tip("GradeTip");
        r.MissionTipGO = tip("MissionTip");
        r.FreePointTipGO = tip("FreePointTip");
        r.mission_tip_tutor = tip("mission_tip_tutor");
        r.mission_tip2_tutor = tip("mission_tip2_tutor");
        r.upgrade_tip_tutor = tip("upgrade_tip_tutor");
        r.upgrade_tip2_tutor = tip("upgrade_tip2_tutor");
        r.artefact_tip_tutor = tip("artefact_tip_tutor");
        r.artefact_tip2_tutor = tip("artefact_tip2_tutor");
        r.finalMission_tip_tutor = tip("finalMission_tip_tutor");
        r.fullVersionBanner = Obj("FullVersionBanner", allUI.transform, false);
        r.cuVersionBanner = Obj("CuVersionBanner", allUI.transform, false);
        r.backButton = Add<CanvasGroup>("BackButton", allUI.transform);
        r.StoryUI = Add<Story_UI>("StoryUI", allUI.transform);
        // Four inactive pages, StoryPage1 to StoryPage4.
        r.StoryUI.pages = Enumerable.Range(1, 4).Select(i => Obj("StoryPage" + i, r.StoryUI.transform, false)).ToArray();

        // Level buttons and ability entries: gaze targets above and below the line of sight.
        for (int i = 0; i < 5; i++)
        {
            LevelInfo li = Add<LevelInfo>("Level" + (i + 1), allUI.transform);
            li.gameObject.tag = "Level";
            li.gameObject.AddComponent<BoxCollider>();
            // Levels sit in a row at x = -4, -2, 0, 2, 4, height 3, depth 10, above the line of
            // sight.
            li.transform.position = new Vector3(i * 2 - 4, 3, 10);
            li.levelNum = i;
            // levelNum counts from 0 while object names count from 1; for example, Level1 has
            // levelNum 0 and scene "test 0".
            li.sceneLoadName = "test " + i;
            li.slider = Add<Slider>("Slider", li.transform);
            li.lockUI = new[] { Obj("Lock", li.transform) };
            li.openUI = new[] { Obj("Open", li.transform) };
            li.stars = new[] { Obj("Star1", li.transform), Obj("Star2", li.transform), Obj("Star3", li.transform) };
            li.levelNumText = Add<Text>("Number", li.transform);
        }
        AbilityType[] types = { AbilityType.HealingPower, AbilityType.Stealth, AbilityType.SwitchGuns };
        r.abilityList = new AbilityInfo[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            AbilityInfo a = Add<AbilityInfo>("Ability_" + types[i], allUI.transform);
            a.gameObject.tag = "Ability";
            a.gameObject.AddComponent<BoxCollider>();
            // Abilities sit at x = -2, 0, 2, height -3, below the level row.
            a.transform.position = new Vector3(i * 2 - 2, -3, 10);
            a.abilityType = types[i];
            a.slider = Add<Slider>("Slider", a.transform);
            a.slider_Count = Add<Slider>("Count", a.transform);
            a.slider_Count.maxValue = 10;
            a.select = Obj("Select", a.transform, false);
            a.abilityNameText = Add<Text>("Name", a.transform);
            a.lockInfo = Obj("LockInfo", a.transform);
            a.lockText = Add<Text>("LockText", a.lockInfo.transform);
            a.openInfo = Obj("OpenInfo", a.transform);
            a.gradeButton = Obj("Plus", a.transform);
            a.freePointText = Add<Text>("FreePoints", a.transform);
            r.abilityList[i] = a;
        }

        // The camera object stays inactive until both its scripts are configured.
        GameObject player = Obj("MenuCamera", null, false);
        FadeInMenuScript fade = player.AddComponent<FadeInMenuScript>();
        fade.fadeObject = Add<MeshRenderer>("FadeSphere", player.transform);
        UI_LevelMenu menu = player.AddComponent<UI_LevelMenu>();
        menu.cursorObject = Obj("Cursor", player.transform, false);
        // ~0 sets every bit, so the gaze raycast mask covers all layers.
        menu.mask = ~0;
        menu.triggeringTime = 2;
        // Activated last, so its scripts start with every level and ability object already in the
        // scene.
        player.SetActive(true);
    }

    static void PrintState()
    {
        Console.WriteLine();
        Console.WriteLine("Scene: " + Application.loadedLevelName);
        foreach (UM_NotificationController.Notification n in SA_Singleton<UM_NotificationController>.Instance.Scheduled)
        {
            Console.WriteLine("Notification #" + n.id + " scheduled in " + n.seconds / 3600 + " h: " + n.title);
        }
        ZalsaRix2 z = ZalsaRix2.instance;
        if (z != null)
        {
            SyranexCenterPanelScript s = z.syranexCenterPanelScript;
            GameObject[] accountPanels = { s.registerPanel, s.activatePanel, s.needInternetPanel, s.waitPanel, s.errorPanel, s.signedPanel, s.resendEmailPanel };
            Console.WriteLine("Freemium window: " + (z.mainUIgo.gameObject.activeSelf ? "open" : "closed") + ", tab " + z.panelType
                + ", back button " + (z.backButton.activeSelf ? "shown" : "hidden") + ", last error: '" + z.lastError + "'");
            // activeInHierarchy is used because a panel switched on under an inactive parent is
            // not shown; with none shown, the line reads "(none shown)".
            Console.WriteLine("Account panel: " + string.Join(", ", accountPanels.Where(p => p.activeInHierarchy).Select(p => p.name).DefaultIfEmpty("(none shown)")));
            Console.WriteLine("Paid: " + z.CheckIsPaid() + ", member: " + z.CheckIsMember() + ", can load a level: " + z.CanLoadLevel());
        }
        // Sorted by levelNum because FindObjectsOfType does not guarantee an order.
        LevelInfo[] levels = Object.FindObjectsOfType<LevelInfo>().OrderBy(l => l.levelNum).ToArray();
        foreach (LevelInfo li in levels)
        {
            // Shows each level as locked, or as open with its count of active stars out of three.
            Console.WriteLine("Level " + li.levelNumText.text + ": " + (li.locked ? "locked" : "open, stars " + li.stars.Count(x => x.activeSelf) + "/" + li.stars.Length));
        }
        foreach (AbilityInfo a in Object.FindObjectsOfType<AbilityInfo>().OrderBy(a => a.abilityType))
        {
            // An open ability shows its level from the count slider, plus "can add" when the plus
            // button is visible; a locked one shows its lock text.
            Console.WriteLine("Ability " + a.abilityType + ": " + (a.openInfo.activeSelf ? "open, level " + a.slider_Count.value + (a.gradeButton.activeSelf ? ", can add" : "") : a.lockText.text));
        }
        // Levels exist only when the menu was built, and then a SceneMenuRef exists as well, so
        // its lookup below finds it.
        if (levels.Length > 0)
        {
            // maxAvaliableLevel is shown plus one, turning the index of the highest reached level
            // into a count.
            Console.WriteLine("Free points: " + GlobalPointManager.freePoints + ", levels reached: " + (GlobalPointManager.maxAvaliableLevel + 1));
            Story_UI story = Object.FindObjectOfType<SceneMenuRef>().StoryUI;
            Console.WriteLine("Story page shown: " + string.Join(", ", story.pages.Where(p => p.activeSelf).Select(p => p.name).DefaultIfEmpty("(none)")));
        }
    }
}
