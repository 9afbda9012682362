using UnityEngine;
using System.Collections;

/// <summary>
/// The common drone: flies in like the other enemy ships and fires a rocket at the ship every
/// shootPeriod (randomised by a quarter either way).
/// </summary>
public class DroneScript : AbstractEnemyClass
{
    protected override void StartShoot()
    {
        base.StartShoot();
        StartCoroutine(StartShoot_C());
    }

    IEnumerator StartShoot_C()
    {
        while (main.gameObject.activeSelf && !MoveShip.StopAllMovement)
        {
            if (isCanShoot)
            {
                Shoot();
            }
            yield return new WaitForSeconds(shootPeriod + Random.Range(-shootPeriod / 4, shootPeriod / 4));
        }
    }

    void Shoot()
    {
        barrelPoint.LookAt(target);
        ProjectileController.GetInstance().GetDroneProjectile(barrelPoint, ParticleController.GetInstance().simplyRocketParticle, target.position, projectileFlyTime, projectileDamage);
    }

    /// <summary>
    /// Hits from layers 0 and 12 destroy the drone and lower the drone counter.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == 0 || collision.gameObject.layer == 12)
        {
            GameController.DroneCounter--;
            GetComponent<ObstacleObject>().MyDestroy();
        }
    }
}
