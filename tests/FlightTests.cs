/*
 * Scene-level tests of the outward flight. Each test resets with TestEnv.Fresh and places hazards
 * or pickups into the level's containers (Barries, HP, Turrets, Mines) through Put before calling
 * Start. The test then runs simulated time and checks energy, HUD text and bars, score and whether
 * objects are active or destroyed. Hazard positions are given in z along the flight line, and the
 * HUD test shows the ship covering about 20 units per second, which gives the timing for the later
 * tests. Most tests end by asserting that FlightLevel.Errors() returns an empty string.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The flight out: the ship flies a level scene built as the scene file holds
/// it; hazards are placed ahead of it in their scene containers.
/// </summary>
public class FlightTests
{
    /// <summary>
    /// Creates a named child of the container on the given layer and moves it to a world position.
    /// The tests use it to lay out the scene ahead of the ship.
    /// </summary>
    static GameObject Put(FlightLevel level, string name, GameObject container, Vector3 at, int layer = 0)
    {
        var go = level.Obj(name, container.transform, layer);
        go.transform.position = at;
        return go;
    }

    [Fact]
    public void HudShowsSpeedAndDistance()
    {
        TestEnv.Fresh();
        var level = new FlightLevel().Start();
        Engine.Run(2f);
        float z = level.ship.transform.position.z;
        // At 20 MPH for 2 s the ship is near z = 40. The distance text counts down from 300, and
        // the distance bar is about 40 / 300 ≈ 0.13.
        Assert.InRange(z, 39f, 42f);
        Assert.Equal("20 MPH", level.speedText.text);
        Assert.Equal(10f, level.speedBar.value);
        Assert.Equal(((int)(300 - z)).ToString() + " MILES", level.distText.text);
        Assert.InRange(level.distBar.value, 0.12f, 0.14f);
        // The energy bar reads 10, the full starting energy seen in the damage tests.
        Assert.Equal(10f, level.energyBar.value);
        Assert.Equal("", FlightLevel.Errors());
    }

    [Fact]
    public void SteersWithinRadiusRecordsTheWayBackAndThePilotTakesTheGuns()
    {
        TestEnv.Fresh();
        var level = new FlightLevel();
        // The pilot starts in its reaction; after its delay the hands take the guns until the autopilot's relax.
        level.pilot.GetComponent<Animator>().AddState("Reaction", new AvatarReactionState());
        level.pilot.leftHandTarget = level.Obj("LeftGrip", level.pilot.transform).transform;
        level.pilot.rightHandTarget = level.Obj("RightGrip", level.pilot.transform).transform;
        level.Start();
        // Looking up and to the right of the head for the whole flight steers the container, which
        // ends with x and y between 2.5 and 3.
        level.Look(level.head.transform.position + new Vector3(1, 1, 1));
        Engine.Run(1.5f);
        // At 1.5 s the right hand's IK weight is halfway at 0.5, and by 16 s it is back at 0.
        Assert.Equal(0.5f, level.pilot.animator.GetIKPositionWeight(AvatarIKGoal.RightHand));
        Engine.Run(14.5f);
        Assert.Equal(0f, level.pilot.animator.GetIKPositionWeight(AvatarIKGoal.RightHand));
        Vector3 local = level.container.transform.localPosition;
        Assert.InRange(local.x, 2.5f, 3f);
        Assert.InRange(local.y, 2.5f, 3f);
        // One waypoint of the way back each time 100 miles are passed, where the steered ship
        // was; the last ones recorded come first on the way back.
        var points = level.settings.path.waypoints;
        for (int i = 0; i < 3; i++)
            Assert.InRange(points[i].position.z, (2 - i) * 100f, (2 - i) * 100f + 1f);
        Assert.InRange(points[0].position.x, 2.5f, 3f);
        Assert.Equal("0 MILES", level.distText.text);
        Assert.Equal("ON", level.game.autoPilot.text);
        Assert.Equal("", FlightLevel.Errors());
    }

    [Fact]
    public void ObstacleHurtsAndStopsTheEngines()
    {
        TestEnv.Fresh();
        var level = new FlightLevel();
        // The asteroid sits 30 units ahead and deals 3 damage. With the ship at 20 units per
        // second, it is reached before the 1.6 s check.
        var rock = Put(level, "Asteroid", level.settings.Barries, new Vector3(0, 0, 30));
        rock.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        rock.AddComponent<AudioSource>();
        var meteor = rock.AddComponent<testMeteorCollision>();
        meteor.canDestroy = true;
        meteor.destroy = new AudioClip("crash");
        var obstacle = level.Obstacle(rock, 3, false);
        obstacle.obstacleType = ObstacleType.OffEngines;
        level.Start();
        Engine.Run(1.6f);
        // Energy goes from 10 to 7 and the bar follows it. The crash destroys the asteroid, raises
        // the shield, takes control away and slows the ship to between 4 and 8.
        Assert.Equal(7, level.game.energyAmount);
        Assert.Equal(7f, level.energyBar.value);
        Assert.False(rock);
        Assert.True(level.game.shieldEffect.gameObject.activeSelf);
        Assert.False(level.move.canControll);
        Assert.InRange(level.move.speed, 4f, 8f);
        Engine.Run(3f);
        // Three seconds later control is back and the shield is down.
        Assert.True(level.move.canControll);
        Assert.False(level.game.shieldEffect.gameObject.activeSelf);
        Assert.Equal("", FlightLevel.Errors());
    }

    [Fact]
    public void RepairPickupCaughtByGazeRepairs()
    {
        TestEnv.Fresh();
        var level = new FlightLevel();
        // The pickup is on layer 13 at z = 40, and the test collects it through the gaze rather
        // than a collision.
        var pickup = Put(level, "Repair", level.settings.HP, new Vector3(0, 0, 40), 13);
        pickup.AddComponent<SphereCollider>().radius = 1f;
        var heal = pickup.AddComponent<HealScript>();
        heal.RotateObject = pickup.transform;
        heal.icon = level.Obj("Icon", pickup.transform).AddComponent<lookAt>();
        level.Start();
        level.game.GetDamage(4, Vector3.zero, Vector3.up);
        Engine.Run(0.5f);
        // The 4 damage takes energy from 10 to 6, so the pickup brings it to 8. The pickup is then
        // destroyed and 100 points are added to the traps score.
        Assert.Equal(8, level.game.energyAmount);
        Assert.Equal(8f, level.energyBar.value);
        Assert.False(pickup);
        Assert.Equal(100, ScoreManager.GetInstance().GetScore(ScoreType.Traps));
        Assert.Equal("", FlightLevel.Errors());
    }

    [Fact]
    public void TurretShootsTheShip()
    {
        TestEnv.Fresh();
        var level = new FlightLevel();
        var tower = Put(level, "Turret", level.settings.Turrets, new Vector3(0, 0, 80));
        var source = tower.AddComponent<AudioSource>();
        var turret = tower.AddComponent<TurretScript>();
        turret.turretContainer = level.Obj("Head", tower.transform).transform;
        turret.turretContainer.position = tower.transform.position;
        turret.barrelPoint = level.Obj("Barrel", turret.turretContainer).transform;
        turret.barrelPoint.position = tower.transform.position;
        turret.ActivateEffect = level.Obj("Lock", tower.transform);
        // With a one-second shot period and 2.5 s of flight, the turret has locked on, its first
        // sound is TurretShooting, and energy has fallen from 10 to 8.
        turret.ShotPeriod = 1f;
        level.Start();
        Engine.Run(2.5f);
        Assert.True(turret.ActivateEffect.activeSelf);
        Assert.Equal(level.sound.TurretShooting, source.Played.First());
        Assert.Equal(8, level.game.energyAmount);
        Assert.Equal("", FlightLevel.Errors());
    }

    [Fact]
    public void ChaserMineFindsTheShip()
    {
        TestEnv.Fresh();
        var level = new FlightLevel();
        var mine = Put(level, "Mine", level.settings.Mines, new Vector3(0, 0, 100));
        mine.AddComponent<SphereCollider>().radius = 1f;
        var beep = mine.AddComponent<AudioSource>();
        level.Obstacle(mine, 3, false);
        var bomb = mine.AddComponent<BombScript>();
        bomb.activateDistance = 60f;
        bomb.flySpeed = 30f;
        level.Start();
        Engine.Run(2.2f);
        // By 2.2 s the ship is about 44 units from z = 0, so the mine at z = 100 is within its
        // 60-unit activation distance. It has switched its clip and played the detection voice but
        // has not hit yet.
        Assert.Equal(10, level.game.energyAmount);
        Assert.Equal(level.sound.BombActivate, beep.clip);
        Assert.Contains(level.sound.Voice_BombDetected, level.sound.VoiceSourse.Played);
        Engine.Run(1.5f);
        // Within another 1.5 s the mine reaches the ship, deals its 3 damage and is destroyed.
        Assert.Equal(7, level.game.energyAmount);
        Assert.False(mine);
        Assert.Equal("", FlightLevel.Errors());
    }

    [Fact]
    public void ShotMultibombScattersPiecesThatDetonateAtTheShip()
    {
        TestEnv.Fresh();
        var level = new FlightLevel();
        var mover = Put(level, "Multibomb", level.settings.Mines, new Vector3(0, 0, 150));
        mover.AddComponent<AudioSource>();
        var chaser = mover.AddComponent<BombScript>();
        var body = Put(level, "Body", mover, mover.transform.position, 8);
        body.AddComponent<SphereCollider>().radius = 1.5f;
        level.Enemy(body, EnemyType.Null, 2);
        level.Obstacle(body, 1, true);
        var multi = body.AddComponent<MultibombScript>();
        multi.moveObject = chaser;
        multi.force = 1f;
        multi.pieces = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // The pieces sit at x offsets of -0.9, -0.3 and 0.3 (i * 0.6 - 0.9) around the body.
            var piece = Put(level, "Piece" + i, mover, mover.transform.position + new Vector3(i * 0.6f - 0.9f, 0, 0));
            piece.AddComponent<SphereCollider>().radius = 0.5f;
            var rb = piece.AddComponent<Rigidbody>();
            rb.isKinematic = true;
            rb.useGravity = false;
            level.Obstacle(piece, 0, false);
            piece.AddComponent<BombScript>().staticMine = true;
            multi.pieces[i] = piece;
        }
        level.Start();
        // The first piece is already gone, as after a collision.
        Object.Destroy(multi.pieces[0]);
        // No test code damages the body, yet it is inactive within 2 s. The remaining pieces are
        // then armed and the ship is still at full energy.
        Engine.Run(2f);
        Assert.False(body.activeSelf);
        Assert.All(multi.pieces.Skip(1), p => Assert.True(p.GetComponent<BombScript>().isCanDetonate));
        Assert.Equal(10, level.game.energyAmount);
        Engine.Run(6f);
        // Over the next 6 s energy falls from 10 to 6 and every piece is destroyed. The mover goes
        // inactive 2 s after that.
        Assert.Equal(6, level.game.energyAmount);
        Assert.All(multi.pieces, p => Assert.False(p));
        Engine.Run(2f);
        Assert.False(mover.activeSelf);
        Assert.Equal("", FlightLevel.Errors());
    }

    [Fact]
    public void LaserBurnsTheShipCrossingIt()
    {
        TestEnv.Fresh();
        var level = new FlightLevel();
        var gate = Put(level, "Laser", level.settings.Barries, new Vector3(0, 0, 40));
        var line = gate.AddComponent<LineRenderer>();
        var laser = gate.AddComponent<LaserScript>();
        laser.damage = 4;
        laser.point1 = Put(level, "Emitter1", gate, new Vector3(-10, 0, 40));
        level.Enemy(laser.point1, EnemyType.Null, 1);
        laser.point2 = Put(level, "Emitter2", gate, new Vector3(10, 0, 40));
        // A slow beam that the ship crosses before it burns: its end goes back to the emitter.
        var slow = Put(level, "SlowLaser", level.settings.Barries, new Vector3(0, 0, 30));
        var slowLine = slow.AddComponent<LineRenderer>();
        var slowLaser = slow.AddComponent<LaserScript>();
        slowLaser.activateTime = 5f;
        slowLaser.point1 = Put(level, "SlowEmitter1", slow, new Vector3(-10, 0, 30));
        slowLaser.point2 = Put(level, "SlowEmitter2", slow, new Vector3(10, 0, 30));
        level.Start();
        Engine.Run(2.5f);
        // The 4-damage beam at z = 40 takes energy from 10 to 6. It disables its line, deactivates
        // emitter 1 (an enemy with 1 hp) and plays LaserActivate on the physics source.
        Assert.Equal(6, level.game.energyAmount);
        Assert.False(laser.point1.activeSelf);
        Assert.False(line.enabled);
        Assert.Contains(level.sound.LaserActivate, level.sound.PhysicsSource.Played);
        // The slow beam's end equals emitter 2's offset from its gate: (10, 0, 30) - (0, 0, 30) =
        // (10, 0, 0).
        Assert.Equal(new Vector3(10, 0, 0), slowLine.GetPosition(1));
        Assert.Equal("", FlightLevel.Errors());
    }

    [Fact]
    public void TriggerStartsTheMeteorShower()
    {
        TestEnv.Fresh();
        var level = new FlightLevel();
        var trigger = Put(level, "MeteorTrigger", level.settings.Barries, new Vector3(0, 0, 30));
        var box = trigger.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(20, 20, 1);
        var shower = trigger.AddComponent<triggetScript>();
        shower.minForce = 50f;
        shower.maxForce = 60f;
        shower.meteors = Enumerable.Range(0, 2).Select(i =>
        {
            var rb = Put(level, "Meteor" + i, trigger, new Vector3(10 * i, 40, 250)).AddComponent<Rigidbody>();
            rb.useGravity = false;
            return rb;
        }).ToArray();
        level.Start();
        Engine.Run(1f);
        // At 1 s the ship, at about z = 20, has not reached the trigger at z = 30, so the meteors
        // are still at rest.
        Assert.Equal(Vector3.zero, shower.meteors[0].velocity);
        Engine.Run(1f);
        // After 2 s each meteor has been launched at a speed within the 50 to 60 force range,
        // allowing a unit of tolerance at each end.
        Assert.All(shower.meteors, m => Assert.InRange(m.velocity.magnitude, 49f, 61f));
        Assert.Contains("Was Triger", Debug.Messages);
        // Twenty seconds after its launch, a meteor is gone.
        Engine.Run(20f);
        Assert.All(shower.meteors, m => Assert.False(m.gameObject));
    }

    [Fact]
    public void ShootingTheSwitchDropsItsBarrier()
    {
        TestEnv.Fresh();
        var level = new FlightLevel();
        // The switch is an enemy with 2 hp on layer 8, 60 units ahead. No test code damages it.
        var sw = Put(level, "Switch", level.settings.Barries, new Vector3(0, 0, 60), 8);
        sw.AddComponent<SphereCollider>().radius = 2f;
        level.Enemy(sw, EnemyType.Null, 2);
        var barrier = Put(level, "Barrier", level.settings.Barries, new Vector3(0, 0, 120));
        sw.AddComponent<SwitchScript>().barrier = barrier;
        level.Start();
        Assert.True(barrier.activeSelf);
        Engine.Run(1.5f);
        Assert.False(sw.activeSelf);
        // Within 1.5 s the switch is gone and its barrier at z = 120 is deactivated with it,
        // adding 100 to the traps score.
        Assert.False(barrier.activeSelf);
        Assert.Equal(100, ScoreManager.GetInstance().GetScore(ScoreType.Traps));
        Assert.Equal("", FlightLevel.Errors());
    }
}
