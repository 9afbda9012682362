/*
 * Draws a LineRenderer between two endpoint objects and damages whatever CollisionDetector the
 * line crosses. The beam shows only while both endpoints are active and the GameController's z is
 * within activeDistance, optionally spinning about its forward axis. The first activation plays a
 * sound once. Each frame it linecasts between the endpoints and, on a detector hit, cuts the drawn
 * beam at the hit point.
 */
using UnityEngine;


public class LaserScript : MonoBehaviour
{
    public GameObject point1;
    public GameObject point2;
    public int damage = 10;
    private Transform point1Trans;
    private Transform point2Trans;
    private LineRenderer laser; 
    private float timer;
    public float activateTime = 0.2f;
    private bool act;
    public float rotationSpeed;
    
    private Transform _myTrans;
    private Transform target;
    public float activeDistance = 50;
    private float dist;
    bool targetFinded;

    // Use this for initialization
    void Start () {
        laser = GetComponent<LineRenderer>();
        // Line positions use the endpoints' local positions, so the hit point below is converted
        // into this transform's local space to match.
        laser.SetPosition(0, point1.transform.localPosition);
        laser.SetPosition(1, point2.transform.localPosition);
        timer = activateTime;
        _myTrans = transform;
        point1Trans = point1.transform;
        point2Trans = point2.transform;
        target = FindObjectOfType<GameController>().transform;
        targetFinded = false;
    }

    void Update()
    {
        // Only the z gap counts. For example, a target at z 100 and the laser at 140 give 40,
        // which is within the default 50.
        dist = Mathf.Abs(target.position.z - _myTrans.position.z);
        if (point1.activeSelf && point2.activeSelf && dist <= activeDistance)
        {
            if (!targetFinded)
            {
                targetFinded = true;
                SoundController.GetInstance().PlayPhys(SoundController.GetInstance().LaserActivate);
            }
            laser.enabled = true;
            if (rotationSpeed != 0)
            {
                _myTrans.Rotate(Vector3.forward, rotationSpeed*Time.deltaTime);
            }
            laser.SetPosition(1, point2Trans.localPosition);
            RaycastHit hitInfo = new RaycastHit();
            if (Physics.Linecast(point1Trans.position, point2Trans.position, out hitInfo))
            {
                if (hitInfo.collider
                        .GetComponent<CollisionDetector>() != null)
                {
                    act = true;
                    laser.SetPosition(1, _myTrans.InverseTransformPoint(hitInfo.point));
                    
                    // The timer drops only during frames that hit a detector, and is set only in
                    // Start. After activateTime of total contact, every later hitting frame calls
                    // Kill on point1's EnemyScript and applies damage at the hit point.
                    timer -= Time.deltaTime;
                    if (timer < 0)
                    {
                        point1.GetComponent<EnemyScript>().Kill();
                        hitInfo.collider
                            .GetComponent<CollisionDetector>()
                            .gameController.GetDamage(damage, hitInfo.point, hitInfo.normal);
                    }
                }
            }
        }
        else
        {
            laser.enabled = false;
        }
    }
}
