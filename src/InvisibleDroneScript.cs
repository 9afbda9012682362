/*
 * An enemy that stays hidden and shows itself only to fire. StartShoot starts a loop that runs
 * while the main object is active and movement is not stopped. The loop checks isCanShoot about
 * every shootPeriod, with ±25% random jitter, and runs StayVisible: reveal, wait half of
 * visibleTime, fire one drone projectile at the target, wait the other half, hide again. Hiding
 * turns off the model's renderer and the effect and sets layer 16. Showing plays an animation,
 * sets layer 8 and turns the effect on.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class InvisibleDroneScript : AbstractEnemyClass
{

    public GameObject effect;
    [SerializeField]
    private GameObject model;
    public float visibleTime = 3;
	
    protected override void Start ()
    {
        base.Start ();
        InvisState (true);
    }
	
    protected override void Update ()
    {
        base.Update ();
    }
	
    protected override void StartShoot ()
    {
        base.StartShoot ();
        StartCoroutine (StartShoot_C ());
    }

    IEnumerator StartShoot_C()
    {
        while (main.gameObject.activeSelf && !MoveShip.StopAllMovement)
        {
            if (isCanShoot)
            {
                // StayVisible runs as its own coroutine, so the loop keeps its timing. If a shoot
                // period is shorter than visibleTime, reveals can overlap.
                StartCoroutine(StayVisible());
            }
            yield return new WaitForSeconds(shootPeriod + UnityEngine.Random.Range(-shootPeriod / 4, shootPeriod / 4));
        }

    }

    void Shoot()
    {
        barrelPoint.LookAt(target);
        ProjectileController.GetInstance().GetDroneProjectile(barrelPoint, ParticleController.GetInstance().simplyRocketParticle, target.position, projectileFlyTime, projectileDamage);
    }

    IEnumerator StayVisible()
    {
        InvisState(false);
        yield return new WaitForSeconds(visibleTime/2);
        Shoot();
        yield return new WaitForSeconds(visibleTime / 2);
        InvisState(true);
    }

    void InvisState(bool invisible)
    {
        if (invisible)
        {
            model.GetComponent<MeshRenderer>().enabled = false;
            gameObject.layer = 16;
            effect.SetActive(false);
        }
        else
        {
            GetComponent<Animation>().Play("showInvisDrone");
            gameObject.layer = 8;
            effect.SetActive(true);
        }
    }

    /// <summary>
    /// A hit from layer 0 or 12 while not immune lowers the global invisible counter and destroys
    /// the drone through ObstacleObject.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (!hpScript.immune)
        {
            if (collision.gameObject.layer == 0 || collision.gameObject.layer == 12)
            {
                GameController.InvisibleCounter--;
                GetComponent<ObstacleObject>().MyDestroy();
            }
        }
    }
}
