using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The scene's enemy projectiles: turret shots come from a pool (made from the prefab when none
/// is free), drone rockets fly to the ship and hurt it through the ship's collider.
/// </summary>
public class ProjectileController : MonoBehaviour
{
    public GameObject turretProjectilePrefab;
    public GameObject droneProjectilePrefab;

    private List<TurretProjectile> turretProjectiles = new List<TurretProjectile>();
    private List<ObstacleObject> droneProjectiles = new List<ObstacleObject>();

    private static ProjectileController _inst;

    void Awake()
    {
        _inst = this;
    }

    public static ProjectileController GetInstance()
    {
        return _inst;
    }

    /// <summary>
    /// Puts a free projectile at the barrel, facing where the barrel faces, and starts it; it
    /// hides itself after maxDistance.
    /// </summary>
    public void GetProjectile(Transform barrel, float maxDistance, float speed)
    {
        TurretProjectile projectile = FreeProjectile(turretProjectiles, turretProjectilePrefab, barrel);
        projectile.transform.position = barrel.position;
        projectile.transform.rotation = barrel.rotation;
        projectile.gameObject.SetActive(true);
        projectile.myStart(maxDistance, speed);
    }

    /// <summary>
    /// A hidden projectile of the pool, else a new one made from the prefab at the barrel.
    /// </summary>
    static T FreeProjectile<T>(List<T> pool, GameObject prefab, Transform barrel) where T : Component
    {
        for (int i = 0; i < pool.Count; i++)
        {
            if (pool[i] != null && !pool[i].gameObject.activeSelf)
                return pool[i];
        }
        GameObject go = Instantiate(prefab, barrel.position, barrel.rotation) as GameObject;
        T projectile = go.GetComponent<T>();
        pool.Add(projectile);
        return projectile;
    }

    /// <summary>
    /// Hides every turret projectile still in flight.
    /// </summary>
    public void StopAllTurretProjectile()
    {
        for (int i = 0; i < turretProjectiles.Count; i++)
        {
            if (turretProjectiles[i] != null)
                turretProjectiles[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sends a drone rocket from the barrel that reaches targetPosition in flyTime, leaving a
    /// trail of the given particles. The aim point moves with the ship, so the rocket meets the
    /// ship's collider, which takes the damage.
    /// </summary>
    public void GetDroneProjectile(Transform barrel, ParticleSystem trail, Vector3 targetPosition, float flyTime, float damage)
    {
        ObstacleObject rocket = FreeProjectile(droneProjectiles, droneProjectilePrefab, barrel);
        rocket.damage = (int)damage;
        rocket.transform.position = barrel.position;
        rocket.transform.rotation = barrel.rotation;
        rocket.gameObject.SetActive(true);
        StartCoroutine(FlyDroneProjectile(rocket, trail, barrel.position, targetPosition, flyTime));
    }

    IEnumerator FlyDroneProjectile(ObstacleObject rocket, ParticleSystem trail, Vector3 startPos, Vector3 targetPosition, float flyTime)
    {
        CollisionDetector ship = FindObjectOfType<CollisionDetector>();
        // The aim point is kept as an offset from the ship, so it follows the ship's flight.
        Vector3 offset = ship != null ? targetPosition - ship.transform.position : Vector3.zero;
        float timer = 0f;
        while (timer < flyTime && rocket.gameObject.activeSelf)
        {
            timer += Time.deltaTime;
            Vector3 aim = ship != null ? ship.transform.position + offset : targetPosition;
            rocket.transform.position = Vector3.Lerp(startPos, aim, timer / flyTime);
            if (ParticleController.GetInstance() != null)
                ParticleController.GetInstance().AddExplosionEffect(rocket.transform.position, trail, 1);
            yield return null;
        }
        yield return null;
        rocket.gameObject.SetActive(false);
    }
}
