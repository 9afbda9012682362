/*
 * Drives a flight level through its way back and checks, through Engine.Run, what the player sees
 * and what the game state holds. WayBack starts most scenarios the same way, so the guns are
 * already armed when a test begins. Tests then aim with Look, LookAhead or the touchpad, let time
 * pass, and read scores, scrap text, energy and sounds. Each test calls TestEnv.Fresh first, as
 * static members such as GameController.DroneCounter and GlobalPointManager's fields are read
 * across tests. Each test ends by expecting FlightLevel.Errors() to be empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The way back: the ship flies its path back in shooter mode; the turn into
/// shooter mode is the ChangeMode clip, whose events arm the pilot and the guns.
/// </summary>
public class FlightWayBackTests
{
    /// <summary>
    /// Events are added to settings.eventList before Start is called. The 1.5 seconds after
    /// StartWayBack give the turn into shooter mode time to finish, which the first test confirms
    /// through isShooter and partState 2.
    /// </summary>
    static FlightLevel WayBack(params ShooterEvents[] events)
    {
        var level = new FlightLevel();
        level.settings.eventList.AddRange(events);
        level.Start();
        level.StartWayBack();
        Engine.Run(1.5f);
        return level;
    }

    [Fact]
    public void PathEventSpawnsDronesThatShootTheShip()
    {
        TestEnv.Fresh();
        // One drone event at path point 1 asks for two drones. None exist right after WayBack
        // returns, and both exist six seconds later.
        var level = WayBack(new ShooterEvents { eventType = MyEventType.Drone, amount = 2, indexPoint = 1 });
        Assert.True(level.shooter.isShooter);
        Assert.Equal(2f, level.pilot.animator.GetFloat("partState"));
        Assert.Empty(Object.FindObjectsOfType<DroneScript>());
        Engine.Run(6f);
        Assert.Equal(2, Object.FindObjectsOfType<DroneScript>().Length);
        Assert.Equal(2, GameController.DroneCounter);
        // Four more seconds let the drones fire. Energy is full at 10 (the repair test's 6 damage
        // leaves 4), so it must have dropped without reaching 0, and the shoot bar must show the
        // same integer.
        Engine.Run(4f);
        Assert.Equal("2", level.enemyText.text);
        Assert.InRange(level.game.energyAmount, 1, 9);
        Assert.Equal(level.game.energyAmount, (int)level.energyBarShoot.value);
        Assert.Equal("", FlightLevel.Errors());
    }

    [Fact]
    public void EachWeaponKillsForScrapAndScore()
    {
        TestEnv.Fresh();
        var level = WayBack();
        GlobalPointManager.maxAvaliableLevel = 10;
        level.game.ScrapAmount = 60;
        var score = ScoreManager.GetInstance();

        // Each kill is checked by its net effect. The 3-hp drone adds 150 enemy score and takes
        // scrap from 60 to 63, with the popup's first digit showing the 3 gained. The turtle adds
        // 300 more and the defender 200, while scrap reads 61 and then 24 after rocket and special
        // fire.
        var drone = level.Target(EnemyType.Drone, 3);
        Engine.Run(1.5f);
        Assert.False(drone.gameObject.activeSelf);
        Assert.Equal(150, score.GetScore(ScoreType.Enemy));
        Assert.Equal("63", level.scrapText.text);
        var popup = level.hudCanvas.transform.GetChild(0).GetComponent<ScrapsAmountMaker>();
        Assert.Equal("3", popup.firstDigitImage.sprite.name);

        // Gazing at a weapon button for 2.5 seconds selects that gun. LookAhead turns the view
        // back ahead before the next target is made.
        level.Look(level.weaponButtons[1].transform.position);
        Engine.Run(2.5f);
        Assert.Equal(GunType.Rockets, level.shooter.curGun);
        level.LookAhead();
        var turtle = level.Target(EnemyType.Turtle, 40);
        Engine.Run(1.5f);
        Assert.False(turtle.gameObject.activeSelf);
        Assert.Equal(450, score.GetScore(ScoreType.Enemy));
        Assert.Equal("61", level.scrapText.text);

        level.Look(level.weaponButtons[2].transform.position);
        Engine.Run(2.5f);
        Assert.Equal(GunType.Special, level.shooter.curGun);
        level.LookAhead();
        var defender = level.Target(EnemyType.Defender, 500);
        Engine.Run(4f);
        Assert.False(defender.gameObject.activeSelf);
        Assert.Equal(650, score.GetScore(ScoreType.Enemy));
        Assert.Equal("24", level.scrapText.text);
        Assert.Equal("", FlightLevel.Errors());
    }

    [Fact]
    public void RepairByGazeSpendsScrap()
    {
        TestEnv.Fresh();
        var level = WayBack();
        // With 20 scrap, 6 damage takes energy from 10 to 4, and the bar follows at once.
        level.game.ScrapAmount = 20;
        level.game.GetDamage(6, Vector3.zero, Vector3.up);
        Assert.Equal(4f, level.energyBarShoot.value);
        // Gazing at the hp button fills hpSlider, which sits between 0.5 and 0.7 after two
        // seconds. After 3.5 seconds the repair is done: energy goes 4→6 and scrap 20→10, so this
        // repair gives 2 energy for 10 scrap and plays Heal_UI.
        level.Look(level.hpButton.transform.position);
        Engine.Run(2f);
        Assert.InRange(level.hpSlider.value, 0.5f, 0.7f);
        Engine.Run(1.5f);
        Assert.Equal(6, level.game.energyAmount);
        Assert.Equal(6f, level.energyBarShoot.value);
        Assert.Equal("10", level.scrapText.text);
        Assert.Contains(level.sound.Heal_UI, level.sound.PlayerSourse.Played);
        Assert.Equal("", FlightLevel.Errors());
    }

    [Fact]
    public void CaptainsRocketKillsTheShipIntoTheLoseFade()
    {
        TestEnv.Fresh();
        // The captain event at path point 0 has already fired by the time WayBack returns. With
        // energy set to 1, a single hit kills the ship.
        var level = WayBack(new ShooterEvents { eventType = MyEventType.Capitan, indexPoint = 0 });
        level.game.energyAmount = 1;
        // Eyes on the panel, so the guns leave the captain's rockets alone.
        level.Look(level.weaponButtons[0].transform.position);
        var captain = Object.FindObjectOfType<CatchUpScript>();
        Assert.NotNull(captain);
        Assert.Contains(level.sound.Voice_CaptainArrive, level.sound.VoiceSourse.Played);
        // Within three seconds the ship is dead, with the captain no more than 100 units away.
        // Four seconds later the lose panel is up, the lose sound has played and the pilot is
        // hidden.
        Engine.Run(3f);
        Assert.True(GameController.ShipDie);
        Assert.InRange(Vector3.Distance(captain.transform.position, level.ship.transform.position), 0f, 100f);
        Engine.Run(4f);
        Assert.True(level.lose.activeSelf);
        Assert.Contains(level.sound.LoseMission, level.sound.PlayerSourse.Played);
        Assert.False(level.pilot.gameObject.activeSelf);
        Assert.Equal("", FlightLevel.Errors());
    }

    [Fact]
    public void GearVrTouchpadFiresSwitchesReloadsAndShowsAmmo()
    {
        TestEnv.Fresh();
        var level = new FlightLevel();
        // GearVR_Mode and the level cap are set between construction and Start, so Start already
        // sees them.
        GlobalPointManager.GearVR_Mode = true;
        GlobalPointManager.maxAvaliableLevel = 10;
        level.Start();
        level.StartWayBack();
        Engine.Run(1.5f);
        level.game.ScrapAmount = 50;
        var enemy = level.Target(EnemyType.Drone, 100);
        Engine.Step();

        // Holding the touchpad for one second fires the gatlings: the holder, 15 when full, drops
        // to 8–11, and the 100-hp drone drops to 94–97. The ammo slider shows the holder in tenths
        // of a full load, floored, so 9 rounds give floor(9 / 15 × 10) = 6.
        OVRTouchpad.Raise(OVRTouchpad.TouchEvent.StartHold);
        Engine.Run(1f);
        OVRTouchpad.Raise(OVRTouchpad.TouchEvent.StopHold);
        Engine.Run(0.3f);
        Assert.InRange(level.game.gatlingHolder, 8, 11);
        Assert.InRange(enemy.hp, 94, 97);
        Assert.Equal(Mathf.FloorToInt(level.game.gatlingHolder / 15f * 10), (int)level.cursor.ammoGutling.value);

        // Up reloads to the full 15, which shows as 10 on the slider.
        OVRTouchpad.Raise(OVRTouchpad.TouchEvent.Up);
        Engine.Run(2f);
        Assert.Equal(15, level.game.gatlingHolder);
        Assert.Equal(10f, level.cursor.ammoGutling.value);

        // Right moves from gatlings to rockets, and the targeted drone is on layer 16 while
        // rockets are selected. With 50 scrap, the cursor's second digit reads 0.
        OVRTouchpad.Raise(OVRTouchpad.TouchEvent.Right);
        Engine.Run(2f);
        Assert.Equal(GunType.Rockets, level.shooter.curGun);
        Assert.Equal(16, enemy.gameObject.layer);
        Assert.Equal("0", level.cursor.secondDigitImage.sprite.name);
        // Scrap spent elsewhere leaves a single digit.
        level.game.ScrapAmount = 20;
        // The tap fires one rocket: hp falls by 50 (94–97 to 44–47) and scrap nets 20→15. The
        // cursor switches to the rocket icon and shows a single digit.
        OVRTouchpad.Raise(OVRTouchpad.TouchEvent.SingleTap);
        Engine.Run(1f);
        Assert.Equal("rocket", level.cursor.icon.sprite.name);
        Assert.Equal("4", level.cursor.firstDigitImage.sprite.name);
        Assert.False(level.cursor.secondDigitImage.enabled);
        Assert.InRange(enemy.hp, 44, 47);
        Assert.Equal("15", level.scrapText.text);

        // Left from rockets returns to gatlings, and the ammo slider is back on the very next
        // frame.
        OVRTouchpad.Raise(OVRTouchpad.TouchEvent.Left);
        Engine.Step();
        Assert.Equal(GunType.Gatlings, level.shooter.curGun);
        Assert.True(level.cursor.ammoGutling.gameObject.activeSelf);

        // The shoot panel, switched off and on again, still takes a tap on a filled weapon button.
        level.panel.enabled = false;
        Engine.Step();
        level.panel.enabled = true;
        level.Look(level.weaponButtons[1].transform.position);
        Engine.Run(2.5f);
        OVRTouchpad.Raise(OVRTouchpad.TouchEvent.SingleTap);
        Engine.Run(2.5f);
        Assert.Equal(GunType.Rockets, level.shooter.curGun);
        Assert.Equal("", FlightLevel.Errors());
    }

    [Fact]
    public void GearVrPlasmaLockOnTheBossIsReleasedBySwitching()
    {
        TestEnv.Fresh();
        GlobalPointManager.GearVR_Mode = true;
        // GearVR_Mode is set before WayBack, so it is already on when Start runs.
        var level = WayBack();
        GlobalPointManager.maxAvaliableLevel = 10;
        level.game.ScrapAmount = 100;
        // The boss is a 3000-hp target tagged Boss, whose CatchUpScript takes damage through a
        // Core child. The switches trace the gun cycle: Left from gatlings reaches special and
        // Right from special returns to gatlings. That is the reverse of the test above, where
        // Right went gatlings→rockets and Left went rockets→gatlings.
        var boss = level.Target(EnemyType.Boss, 3000);
        boss.tag = "Boss";
        var core = level.Obj("Core", boss.transform);
        boss.gameObject.AddComponent<CatchUpScript>().damageTarget = core.transform;

        OVRTouchpad.Raise(OVRTouchpad.TouchEvent.Left);
        Engine.Run(2f);
        Assert.Equal(GunType.Special, level.shooter.curGun);
        // The boss is on layer 16 while the special gun holds it, and back on 8 one frame after
        // the switch.
        Assert.Equal(16, boss.gameObject.layer);
        OVRTouchpad.Raise(OVRTouchpad.TouchEvent.Right);
        Engine.Step();
        Assert.Equal(GunType.Gatlings, level.shooter.curGun);
        Assert.Equal(8, boss.gameObject.layer);
        Assert.Equal("", FlightLevel.Errors());
    }
}
