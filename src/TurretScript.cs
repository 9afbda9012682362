/*
 * Turret that tracks the player's ship and fires led shots at it. Update decides each frame
 * whether the ship is in range and not yet past the turret on z, aims the turret at a predicted
 * position and sets isCanShoot. A coroutine started in Start fires on a fixed period whenever
 * isCanShoot allows, playing the shot sound and asking ProjectileController for a projectile.
 */
using UnityEngine;
using System.Collections;

//Класс для управления вышкой. куда наставлена вышка туда и стреляет
public class TurretScript : MonoBehaviour
{
    public float activateRadius = 50f;
    public float ShotPeriod = 5f; 
    public float projectileSpeed = 100f;
    public Transform target;
    public Transform turretContainer;
    public GameObject ActivateEffect;
    
    private Vector3 localRot;
    private float distance;
    public bool stop;
    public Transform barrelPoint;
    private int curProjectile;
    private bool isCanShoot;
    private MoveShip targetScript;
    private float startOffset;
    private bool isLockTarget;

    public bool is3DSound = true;
    
    void Start()
    {
        // Start needs a MoveShip in the scene, because both the target and its speed come from it.
        targetScript = FindObjectOfType<MoveShip>();
        target = targetScript.shipModel;
        // Staggers turrets that share a ShotPeriod: with 5, the first wait is between 4.8 and 5.2
        // s, and one full period follows before the first shot.
        startOffset = Random.Range(ShotPeriod - 0.2f, ShotPeriod + 0.2f);
        StartCoroutine(TryShooting());

        isLockTarget = false;
        ActivateEffect.SetActive(false);
    }

    void Update()
    {
        if (target != null)
        {
            distance = Vector3.Distance(target.position, turretContainer.position);
            // Each Stealth level shrinks the radius by 5%. With radius 50 and level 2 the range is
            // 50 × 0.9 = 45, and at level 20 it reaches zero.
            if (distance <= activateRadius * (1f - 0.05f * GlobalPointManager.GetAbilityLevel(AbilityType.Stealth)))
            {
                // Shoots only while the ship's z is not greater than the turret's, so the turret
                // stops firing once the ship has passed it.
                if (turretContainer.position.z >= target.position.z)
                {
                    if (!isLockTarget)
                    {
                        isLockTarget = true;
                        ActivateEffect.SetActive(true);
                    }
                    turretContainer.LookAt(CalcTargetFuturePos(target.position));
                    isCanShoot = true;
                }
                else
                {
                    isCanShoot = false;
                }
            }
            else
            {
                isCanShoot = false;
            }
        }
    }

    Vector3 CalcTargetFuturePos(Vector3 curPos)
    {
        // Leads the shot by the distance the ship covers while the projectile flies. At distance
        // 40 with projectileSpeed 100, the flight takes 0.4 s, so a ship at speed 10 is aimed 4
        // units ahead along its forward direction.
        return curPos + target.forward * targetScript.speed * distance / projectileSpeed;
    }

    IEnumerator TryShooting()
    {
        yield return new WaitForSeconds(startOffset);

        while (!stop)
        {
            yield return new WaitForSeconds(ShotPeriod);
            ShootProjectile();
        }
    }

    void ShootProjectile()
    {
        if (isCanShoot && !MoveShip.StopAllMovement)
        {
            if (is3DSound)
            {
                // With is3DSound set, the clip plays on this turret's own AudioSource, so it is
                // positioned in the world; otherwise it goes through the shared SoundController
                // source.
                GetComponent<AudioSource>().PlayOneShot(SoundController.GetInstance().GetClip(SoundTypes.TurretShooting));
            }
            else
            {
                SoundController.GetInstance().Play(SoundTypes.TurretShooting);
            }
            // Passes activateRadius as the travel limit, so a projectile flies as far as the
            // detection range.
            ProjectileController.GetInstance().GetProjectile(barrelPoint, activateRadius, projectileSpeed);
        }
    }
}
