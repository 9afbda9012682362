/*
 * Moves a projectile along its forward direction at flySpeed and deactivates it, without
 * destroying it, once it is farther than maxDistance from the start point captured by myStart.
 * Hitting an object on layer 0 or 12 ends it through ObstacleObject.MyDestroy.
 */
using UnityEngine;

//клас для управления снарядом переносится в ProjectileController
public class TurretProjectile : MonoBehaviour
{
    private Transform _myTrans;
    private float flySpeed = 20f;

    private float maxDistance = 3f;
    private float distance;

    private Vector3 startPos;
    public bool complexProjectile;

    void Awake()
    {
        _myTrans = transform;
    }

    /// <summary>
    /// Call this after placing the projectile at the muzzle, because the start position is captured
    /// here. Resetting distance lets a reused object measure from its new start.
    /// </summary>
    public void myStart(float maxDist, float speed)
    {
        flySpeed = speed;
        maxDistance = maxDist;
        distance = 0;
        startPos = _myTrans.position; 
    }

    void Update()
    {
        _myTrans.position = _myTrans.position + _myTrans.forward  * flySpeed * Time.deltaTime;//скорость умножить на направление
        distance = Vector3.Distance(startPos, _myTrans.position);
        // Uses straight-line distance from the start. With speed 20 and maxDist 3, the projectile
        // switches off after about 0.15 s.
        if (distance > maxDistance)
        {
            gameObject.SetActive(false);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == 0 || collision.gameObject.layer == 12)
        {
            GetComponent<ObstacleObject>().MyDestroy();
        }
    }
}
