using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The tutorial: the level scene with its tutorial flag, played from the
/// repair at the far end through the gatling, rocket and plasma steps to the portal home.
/// </summary>
public class TutorialTests
{
    /// <summary>Steps frames until done, turning the gaze each frame first; fails after maxSeconds.</summary>
    static void RunUntil(Func<bool> done, float maxSeconds, Action gaze = null)
    {
        for (float t = 0; t < maxSeconds && !done(); t += Engine.DeltaTime)
        {
            if (gaze != null)
                gaze();
            Engine.Step();
        }
        Assert.True(done());
    }

    /// <summary>Gazes at the first enemy still alive.</summary>
    static Action AtEnemy(FlightLevel level)
    {
        return () =>
        {
            var enemy = UnityEngine.Object.FindObjectsOfType<EnemyScript>().FirstOrDefault(e => e.gameObject.layer == 8);
            if (enemy != null)
                level.Look(enemy.transform.position);
        };
    }

    /// <summary>
    /// The tutorial scene: the level with its flag set, a way back of 33 waypoints 20 units apart
    /// from the far end, and the defender that the weapon-switch step brings in.
    /// </summary>
    static FlightLevel TutorLevel()
    {
        var level = new FlightLevel(3201f);
        level.settings.tutorScene = true;
        var points = level.settings.testPathBack.waypoints;
        for (int i = 0; i < points.Length; i++)
            points[i].position = new Vector3(0, 0, 3201f - 20f * i);
        level.game.defenderPrefab = level.DronePrefab("Defender", 2f, 4f, EnemyType.Defender, 1050);
        return level;
    }

    [Fact]
    public void StepsFollowFromRepairToPlasmaAndTheEndIsSaved()
    {
        TestEnv.Fresh();
        var level = TutorLevel().Start();
        Assert.Equal(TutorSceneStep.Heal, GameController.tutorSceneCurStep);
        Assert.True(level.game.sirenObject.activeSelf);
        Assert.Equal(90, level.game.energyAmount);
        Assert.Equal("1000", level.scrapText.text);

        // The repair tip shows after five seconds; a full repair bar repairs once the lock lifts.
        level.Look(level.hpButton.transform.position);
        RunUntil(() => GameController.tutorSceneCurStep != TutorSceneStep.Heal, 16f);
        Assert.Equal(new[] { "TipRepair_tutor", "TipRepair_tutor_off" }, level.game.tipRepair.GetComponent<Animation>().Played);
        Assert.Equal(TutorSceneStep.GatlingShot, GameController.tutorSceneCurStep);
        Assert.Equal(120, level.game.energyAmount);
        Assert.Equal("990", level.scrapText.text);
        Assert.False(level.game.sirenObject.activeSelf);
        Assert.True(MoveShip.moveBack);

        // Three drones at the first waypoint; the gatlings open fire once the pilot is ready.
        level.LookAhead();
        RunUntil(() => level.shooter.isShooter && level.shooter.isCanShoot, 10f);
        Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<DroneScript>().Length);
        Assert.Equal(GunType.Gatlings, level.shooter.curGun);
        RunUntil(() => UnityEngine.Object.FindObjectsOfType<DroneScript>().Length == 0, 20f, AtEnemy(level));
        Assert.Equal(TutorSceneStep.SwitchRocket, GameController.tutorSceneCurStep);

        // The defender at waypoint 10, then the switch tip: the rockets by gaze on their button.
        // Meanwhile the eyes rest on the gatlings' button.
        level.Look(level.weaponButtons[0].transform.position);
        RunUntil(() => level.game.switchTutor.GetComponent<Animation>().Played.Count == 1, 30f);
        Assert.Equal(1, GameController.DefenderCounter);
        level.Look(level.weaponButtons[1].transform.position);
        RunUntil(() => level.shooter.curGun == GunType.Rockets, 4f);
        Assert.Equal(TutorSceneStep.ShotRocket, GameController.tutorSceneCurStep);
        var defender = UnityEngine.Object.FindObjectsOfType<EnemyScript>().Single(e => e.enemyType == EnemyType.Defender);
        Assert.Equal(1050, defender.hp);
        RunUntil(() => defender.hp == 1000, 5f, AtEnemy(level));
        Assert.Equal(TutorSceneStep.SwitchPlasma, GameController.tutorSceneCurStep);

        // Waypoint 30: the plasma tip, the plasma by gaze, one shot at the defender.
        level.Look(level.weaponButtons[0].transform.position);
        RunUntil(() => level.game.switchPlasmaTutor.GetComponent<Animation>().Played.Count == 1, 40f);
        Assert.True(level.panel.weapon_3_open.activeSelf);
        level.Look(level.weaponButtons[2].transform.position);
        RunUntil(() => level.shooter.curGun == GunType.Special, 4f);
        Assert.Equal(TutorSceneStep.ShotPlasma, GameController.tutorSceneCurStep);
        Assert.False(GlobalPointManager.tutorEnded);
        RunUntil(() => !defender.gameObject.activeSelf, 6f, AtEnemy(level));
        Assert.Equal(TutorSceneStep.Null, GameController.tutorSceneCurStep);

        // The portal at the end of the way back: the fade home, the tutorial marked as done.
        RunUntil(() => Application.loadedLevelName == "Loader", 20f);
        Assert.True(GlobalPointManager.tutorEnded);
        PlayerPrefs.Reload();
        Assert.Equal(1, PlayerPrefs.GetInt("tutorEnded", 0));
        Assert.Equal("", FlightLevel.Errors());
    }

    [Fact]
    public void HeadsetTutorialTeachesTheReloadAfterTheHolderRunsDry()
    {
        TestEnv.Fresh();
        var level = TutorLevel();
        GlobalPointManager.GearVR_Mode = true;
        level.Start();
        // H skips the repair once its tip is up.
        Engine.Run(6f);
        Input.PressKey(KeyCode.H);
        Engine.Step();
        Assert.Equal(TutorSceneStep.GatlingShot, GameController.tutorSceneCurStep);
        Assert.Equal(90, level.game.energyAmount);

        RunUntil(() => level.shooter.isShooter && level.shooter.isCanShoot, 10f);
        OVRTouchpad.Raise(OVRTouchpad.TouchEvent.StartHold);
        RunUntil(() => level.game.gatlingHolder == 0, 5f, AtEnemy(level));
        OVRTouchpad.Raise(OVRTouchpad.TouchEvent.StopHold);
        Engine.Step();
        Assert.Equal(TutorSceneStep.Reload, GameController.tutorSceneCurStep);
        Assert.Equal(new[] { "tip_reload_tutor" }, level.game.reloadTip_GearVR.GetComponent<Animation>().Played);
        Assert.Equal(0f, level.cursor.ammoGutling.value);

        OVRTouchpad.Raise(OVRTouchpad.TouchEvent.Up);
        Engine.Run(2f);
        Assert.Equal(TutorSceneStep.SwitchRocket, GameController.tutorSceneCurStep);
        Assert.Equal("tip_reload_tutor_off", level.game.reloadTip_GearVR.GetComponent<Animation>().Played.Last());
        Assert.Equal(15, level.game.gatlingHolder);
        Assert.Equal(10f, level.cursor.ammoGutling.value);
        Assert.Equal("", FlightLevel.Errors());
    }
}
