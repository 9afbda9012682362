/*
 * Runs the boss level end to end on a FlightLevel built with bossFight on and the test flag set to
 * start at the vault. It checks in order: the trap closing and the boss arriving to arm, then the
 * trap destroyed and rockets launched, then the ship fleeing with the boss in range, and finally
 * the titles after the win. RunUntil here steps game time in Engine.DeltaTime increments up to a
 * bound and fails if the condition never holds. A second test kills a boss rocket's body and
 * checks that its frags become targets on the enemy layer.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The boss level: the trap at the vault, the boss's speeches, its arming
/// timer, the boss following and fired upon, and the closing titles.
/// </summary>
public class FlightBossTests
{
    static void RunUntil(Func<bool> done, float maxSeconds)
    {
        for (float t = 0; t < maxSeconds && !done(); t += Engine.DeltaTime)
            Engine.Step();
        Assert.True(done());
    }

    [Fact]
    public void BossLevelFromTrapToTitles()
    {
        TestEnv.Fresh();
        var level = new FlightLevel(301f, true);
        var trap = level.Obj("Trap", level.root.transform);
        trap.transform.position = new Vector3(0, 0, 320);
        var trapAnim = trap.AddComponent<Animation>();
        level.settings.trap = trap;
        // The scene starts at the vault (its test flag), the boss arrives at the first waypoint back.
        level.settings.TEST_startFromEnd = true;
        level.settings.eventList.Add(new ShooterEvents { eventType = MyEventType.Boss, indexPoint = 0 });
        level.Start();

        // The boss object, found through its BossArming, exists only once the boss event at the
        // first waypoint back has fired.
        RunUntil(() => UnityEngine.Object.FindObjectOfType<BossArming>() != null, 20f);
        var voice = UnityEngine.Object.FindObjectOfType<BossFightSounds>();
        var speech = voice.GetComponent<AudioSource>().Played;
        var boss = UnityEngine.Object.FindObjectOfType<BossArming>().GetComponent<EnemyScript>();
        Assert.Equal("closeTrap", trapAnim.Played.First());
        Assert.True(MoveShip.moveBack);
        Assert.Contains(voice.voicePrepareToShoot, level.sound.PlayerSourse.Played);
        Assert.Equal(voice.bossSpeech[2], speech.Last());
        Assert.True(level.game.reinforce.activeSelf);
        // The reinforce count shows 5, the prefab's armingTime, and the launcher stays off until
        // arming ends. Four seconds after the first speech the count is gone and RocketLaunch is
        // on.
        Assert.Equal("5", level.reinforceText.text);
        Assert.False(boss.GetComponent<RocketLaunch>().enabled);
        Assert.True(level.settings.portalDestroyed.activeSelf);

        RunUntil(() => trapAnim.Played.Contains("destroyTrap"), 5f);
        // speech holds every clip the voice source played, so Last is the most recent line.
        RunUntil(() => speech.Last() == voice.bossSpeech[0], 2f);
        Engine.Run(4f);
        Assert.False(level.game.reinforce.activeSelf);
        Assert.True(boss.GetComponent<RocketLaunch>().enabled);
        RunUntil(() => level.sound.EnemySource.Played.Contains(level.sound.BossRocketAppearance), 3f);

        Vector3 from = level.ship.transform.position;
        RunUntil(() => speech.Last() == voice.bossSpeech[1], 10f);
        Assert.True(Vector3.Distance(from, level.ship.transform.position) > 50f);
        Assert.InRange(Vector3.Distance(boss.transform.position, level.ship.transform.position), 0f, 100f);
        // With maxHp 3000 the range is 1 to 2990: the boss has lost at least 10 hp under fire but
        // is still alive.
        Assert.InRange(boss.hp, 1, boss.maxHp - 10);

        // The portal clip's event ends the fight.
        level.move.WinBossFight();
        Engine.Run(7f);
        Assert.True(level.titles.activeSelf);
        Assert.Contains(level.sound.Teleport_in, level.sound.PlayerSourse.Played);
        Assert.Equal("", FlightLevel.Errors());
    }

    [Fact]
    public void ShotBossRocketReleasesItsFragsAsTargets()
    {
        TestEnv.Fresh();
        var level = new FlightLevel();
        var rocket = level.Obj("BossRocket", level.root.transform);
        rocket.AddComponent<BossRocket>();
        var body = level.Obj("RocketBody", rocket.transform, 8);
        var shot = level.Enemy(body, EnemyType.Rocket, 1);
        var container = level.Obj("Frags", rocket.transform);
        container.AddComponent<Animation>().AddClip(new AnimationClip("FragRocket", 1f), "FragRocket");
        body.AddComponent<FragBossRocket>().fragContainer = container;
        var frag = level.Obj("Frag", container.transform);
        level.Enemy(frag, EnemyType.Rocket, 2);
        // The frag is both an enemy and an obstacle. The assert after Start shows it starts
        // inactive.
        level.Obstacle(frag, 1, true);
        rocket.GetComponent<BossRocket>().frags = new[] { frag };

        level.Start();
        Assert.False(frag.activeSelf);
        // Killing the body hides it and shows the frag. The frag stays on layer 8 from Obj, a
        // layer in the gaze's activeMask, while the rocket root stays on layer 0.
        shot.Kill();
        Assert.False(body.activeSelf);
        Assert.True(frag.activeSelf);
        Assert.Equal(8, frag.layer);
        Assert.Equal(0, rocket.layer);
    }
}
