/*
 * Unit tests for the flight's damage and weapon rules. Each test first resets shared state with
 * TestEnv.Fresh, then builds a FlightLevel and advances it with Engine.Step or Engine.Run before
 * checking the result. The tests read and set static state such as
 * ArtifactsController.selectedArtifact, GlobalPointManager.maxAvaliableLevel,
 * GlobalPointManager.GearVR_Mode and MoveShip.StopAllMovement, so the reset at the top of every
 * test keeps them from leaking between tests. Where an artefact matters, it is assigned after
 * constructing the level and before calling Start.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the flight rests on: enemy damage and immunity, the ship's damage (revive
/// artefact, shield, slow-down), and the weapons' readiness and costs on the shoot panel.
/// </summary>
public class FlightRulesTests
{
    [Fact]
    public void EnemyDiesOnlyOnTheKillingHitAndNotWhileImmune()
    {
        TestEnv.Fresh();
        var level = new FlightLevel().Start();
        var enemy = level.Target(EnemyType.Drone, 3, 200f);
        Engine.Step();
        // GetDamage returns whether the hit killed the enemy. From 3 hp, the default hit and a hit
        // of 1 leave it alive, and it ends at the 1 hp checked below, so the default hit also
        // costs 1.
        Assert.False(enemy.GetDamage());
        Assert.False(enemy.GetDamage(1));
        enemy.immune = true;
        // While immune, neither a hit of 5 nor Kill changes hp or deactivates the enemy. Once
        // immunity is cleared, the same hit of 5 kills it and deactivates its object.
        Assert.False(enemy.GetDamage(5));
        enemy.Kill();
        Assert.Equal(1, enemy.hp);
        Assert.True(enemy.gameObject.activeSelf);
        enemy.immune = false;
        Assert.True(enemy.GetDamage(5));
        Assert.False(enemy.gameObject.activeSelf);

        // An obstacle enemy breaks through its own routine, sounding its death sound.
        var rock = level.Target(EnemyType.Null, 1, 200f);
        rock.deathSound = SoundTypes.CollideLargeAsteroid;
        // Wrapping the target with Obstacle passes the enemy's deathSound on as the obstacle's
        // CollisionSound, which is checked after Kill.
        var obstacle = level.Obstacle(rock.gameObject, 1, true);
        Engine.Step();
        rock.Kill();
        Assert.False(rock.gameObject.activeSelf);
        Assert.Equal(SoundTypes.CollideLargeAsteroid, obstacle.CollisionSound);
    }

    [Fact]
    public void ShotDownBossRocketReleasesItsFrags()
    {
        TestEnv.Fresh();
        var level = new FlightLevel().Start();
        var root = level.Obj("BossRocket", level.root.transform);
        var rocket = root.AddComponent<BossRocket>();
        rocket.flyTime = 3f;
        var body = level.Obj("Body", root.transform, 8);
        var enemy = level.Enemy(body, EnemyType.Rocket, 1);
        var frag = body.AddComponent<FragBossRocket>();
        frag.fragContainer = level.Obj("Frags", root.transform);
        var anim = frag.fragContainer.AddComponent<Animation>();
        anim.AddClip(new AnimationClip("FragRocket", 1f), "FragRocket");
        rocket.frags = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            rocket.frags[i] = level.Obj("Frag" + i, frag.fragContainer.transform, 8);
            // Each frag's hp is zeroed after creation, so the check that frag 1 has 2 hp shows
            // that the release gives the frags their hp back.
            level.Enemy(rocket.frags[i], EnemyType.Rocket, 2).hp = 0;
            level.Obstacle(rocket.frags[i], 1, true);
        }
        // Launched (or reused), the rocket hides its frags.
        root.SetActive(false);
        root.SetActive(true);
        Assert.False(rocket.frags[0].activeSelf);
        // One second of the rocket's 3-second flyTime passes before the body takes its killing hit
        // of 1 damage.
        Engine.Run(1f);
        Assert.True(enemy.GetDamage());
        Assert.False(body.activeSelf);
        Assert.True(rocket.frags[0].activeSelf && rocket.frags[1].activeSelf);
        Assert.Equal(2, rocket.frags[1].GetComponent<EnemyScript>().hp);
        // With flyTime 3 and 1 s already flown, the frag container's animation is expected to run
        // at about half speed.
        Assert.InRange(anim["FragRocket"].speed, 0.45f, 0.55f);
        Assert.Equal(SoundTypes.CollideBomb, rocket.frags[0].GetComponent<ObstacleObject>().CollisionSound);
    }

    [Fact]
    public void ReviveArtefactSavesTheShipOnce()
    {
        TestEnv.Fresh();
        var level = new FlightLevel();
        ArtifactsController.selectedArtifact = 1;
        level.Start();
        level.game.GetDamage(12, Vector3.zero, Vector3.up);
        // 10 - 12, then revived at half the maximum.
        Assert.Equal(5, level.game.energyAmount);
        Assert.True(ArtifactsController.artefactUsed);
        Assert.False(GameController.ShipDie);
        Assert.Contains(level.sound.Voice_UseArtefact4, level.sound.VoiceSourse.Played);
        // The artefact is already used, so this hit of 5 takes energy from 5 to 0 and the ship
        // dies.
        level.game.GetDamage(5, Vector3.zero, Vector3.up);
        Assert.True(GameController.ShipDie);
        // After hits of 12 and 5 damage, 1700 is taken from the agility bonus.
        Assert.Equal(ScoreManager.GetInstance().agilityBonus - 1700, ScoreManager.GetInstance().GetScore(ScoreType.Agility));
    }

    [Fact]
    public void ShieldShowsAtTheHitUntilTheLastHitIsOld()
    {
        TestEnv.Fresh();
        var level = new FlightLevel().Start();
        var shield = level.game.shieldEffect;
        level.game.GetDamage(1, new Vector3(1, 2, 3), Vector3.up);
        Assert.True(shield.gameObject.activeSelf);
        Assert.Equal(new Vector3(1, 2, 3), shield.position);
        // The second hit comes at t = 1 s. The shield is still up at t = 2 s and gone by t = 2.6
        // s, so its timer restarts from the latest hit instead of the first.
        Engine.Run(1f);
        level.game.GetDamage(1, new Vector3(0, 0, 30), Vector3.up);
        Engine.Run(1f);
        Assert.True(shield.gameObject.activeSelf);
        Engine.Run(0.6f);
        Assert.False(shield.gameObject.activeSelf);
        // A light hit does not slow the ship.
        Assert.Equal(20f, level.move.speed);
        // Two hits of 1 take energy from 10 to 8.
        Assert.Equal(8, level.game.energyAmount);
    }

    [Fact]
    public void HeavyHitOnTheWayOutSlowsTheShipForAWhile()
    {
        TestEnv.Fresh();
        var level = new FlightLevel().Start();
        level.projectiles.GetProjectile(level.settings.Turrets.transform, 500f, 1f);
        var shot = Object.FindObjectOfType<TurretProjectile>();
        level.game.GetDamage(3, Vector3.zero, Vector3.up);
        // A hit of 3 drops the speed to 4, sets the acceleration factor to 0.3 and deactivates the
        // turret projectile already in flight.
        Assert.Equal(4f, level.move.speed, 3);
        Assert.Equal(0.3f, level.move.accelerationFactor, 3);
        Assert.False(shot.gameObject.activeSelf);
        Engine.Run(2.1f);
        // After 2.1 s the acceleration factor is back at 6.
        Assert.Equal(6f, level.move.accelerationFactor);
        // Hits are ignored once everything has stopped.
        MoveShip.StopAllMovement = true;
        level.game.GetDamage(3, Vector3.zero, Vector3.up);
        // Energy stays at 10 - 3 = 7 because the second hit comes while all movement is stopped.
        Assert.Equal(7, level.game.energyAmount);
    }

    [Fact]
    public void WeaponsAreReadyWhenOpenAndPaidFor()
    {
        TestEnv.Fresh();
        var level = new FlightLevel();
        ArtifactsController.selectedArtifact = 3;
        level.Start();
        var panel = level.panel;
        Assert.Equal(1, level.game.weapon_2_Cost);
        level.game.ScrapAmount = 50;
        // Level 0 progress: both extra weapons locked whatever the scrap.
        Assert.False(UIColliderController.weapon_2_Ready);
        Assert.True(panel.weapon_2_lock.activeSelf);
        Assert.False(panel.weapon_3_amount_text.enabled);

        GlobalPointManager.maxAvaliableLevel = 2;
        // ScrapAmount is assigned again after each change of the unlocked level, so the readiness
        // and panel checks come after a fresh scrap update.
        level.game.ScrapAmount = 50;
        Assert.True(UIColliderController.weapon_2_Ready);
        // With a cost of 1, the 50 scrap shows as 50 uses of weapon 2.
        Assert.Equal("50", panel.weapon_2_amount_text.text);
        Assert.False(UIColliderController.weapon_3_Ready);
        Assert.True(panel.weapon_3_lock.activeSelf);

        GlobalPointManager.maxAvaliableLevel = 5;
        level.game.ScrapAmount = 39;
        Assert.False(UIColliderController.weapon_3_Ready);
        // The count appears to be the scrap divided by weapon 3's price of 40 (shown in headset
        // mode below): 39 gives 0 and dims the icon to alpha 0.25, while 80 gives 2 and makes the
        // weapon ready.
        Assert.Equal("0", panel.weapon_3_amount_text.text);
        Assert.Equal(0.25f, panel.weapon_3_icon.color.a);
        level.game.ScrapAmount = 80;
        Assert.True(UIColliderController.weapon_3_Ready);
        Assert.Equal("2", panel.weapon_3_amount_text.text);

        // Headset mode shows the price instead of the count.
        GlobalPointManager.GearVR_Mode = true;
        level.game.ScrapAmount = 80;
        Assert.Equal("40", panel.weapon_3_amount_text.text);
    }

    [Fact]
    public void UnaffordableRocketsFallBackToGatlings()
    {
        TestEnv.Fresh();
        var level = new FlightLevel().Start();
        GlobalPointManager.maxAvaliableLevel = 10;
        level.shooter.isShooter = true;
        level.game.ScrapAmount = 10;
        level.shooter.ActivateGun(GunType.Rockets);
        Assert.Equal(GunType.Rockets, level.shooter.curGun);
        // Lowering the scrap from 10 to 4 while rockets are active switches the current gun to
        // gatlings with no further call.
        level.game.ScrapAmount = 4;
        Assert.Equal(GunType.Gatlings, level.shooter.curGun);

        // A gaze on a weapon that is not ready never fills its bar.
        level.Look(level.weaponButtons[2].transform.position);
        Engine.Run(3f);
        // Weapon button 2 is not ready, so three seconds of gaze leave its slider at 0 and the gun
        // unchanged.
        Assert.Equal(0f, level.weaponSliders[2].value);
        Assert.Equal(GunType.Gatlings, level.shooter.curGun);
    }
}
