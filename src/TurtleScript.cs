/*
 * Shielded enemy that stays immune to damage except while it briefly opens its shield to fire. The
 * shooting loop starts an OpenShield window every period while it may shoot; the window lifts
 * immunity, fires one rocket halfway through, and then restores immunity. Collisions with layer 0
 * or 12 destroy it outright while it is open, or when the hitting projectile's damage exceeds 2.
 * Weaker hits while shielded are applied through EnemyScript, and the projectile is removed. Each
 * kill decrements GameController.TurtleCounter.
 */
using UnityEngine;
using System.Collections;

//Класс для черепахи. 
public class TurtleScript : AbstractEnemyClass
{
    public GameObject shieldObject; //щит черепахи
    public float shieldOpenTime = 3f;

    protected override void Start()
    {
        base.Start();
        // Starts immune, so it can only be hurt inside the open-shield window or by strong
        // projectiles.
        hpScript.immune = true;
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void StartShoot()
    {
        base.StartShoot();
        StartCoroutine(StartShoot_C());
    }

    IEnumerator StartShoot_C()
    {
        // The condition is checked once per iteration, after each wait, so the loop ends on the
        // next pass after main is deactivated or all movement stops.
        while (main.gameObject.activeSelf && !MoveShip.StopAllMovement)
        {
            if (isCanShoot)
            {
                StartCoroutine(OpenShield());
            }
            // Adds up to ±25% jitter, so a shootPeriod of 4 gives waits between 3 and 5 s.
            yield return new WaitForSeconds(shootPeriod + Random.Range(-shootPeriod / 4, shootPeriod / 4));
        }
    }

    void Shoot()
    {
        barrelPoint.LookAt(target);
        ProjectileController.GetInstance().GetDroneProjectile(barrelPoint, ParticleController.GetInstance().simplyRocketParticle, target.position, projectileFlyTime, projectileDamage);
    }

    /// <summary>
    /// With shieldOpenTime 3, the turtle is vulnerable for 3 s and fires at the 1.5 s mark.
    /// </summary>
    IEnumerator OpenShield()
    {
        hpScript.immune = false;
        GetComponent<Animation>().Play("closeShield");
        yield return new WaitForSeconds(shieldOpenTime / 2);
        Shoot();
        yield return new WaitForSeconds(shieldOpenTime / 2);
        GetComponent<Animation>().Play("openShield");
        hpScript.immune = true;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == 0 || collision.gameObject.layer == 12)
        {
            if (!hpScript.immune)
            {
                GetComponent<ObstacleObject>().MyDestroy();
                GameController.TurtleCounter--;
            }
            else
            {
                ObstacleObject _projectile = collision.gameObject.GetComponent<ObstacleObject>();
                // Damage above 2 kills even a shielded turtle. A hit of 3 destroys it, while a hit
                // of 2 only goes through GetDamage.
                if (_projectile.damage > 2)
                {
                    GetComponent<ObstacleObject>().MyDestroy();
                    GameController.TurtleCounter--;
                }
                else
                {
                    GetComponent<EnemyScript>().GetDamage(_projectile.damage);
                    _projectile.MyDestroy();
                }
            }
        }
    }
}
