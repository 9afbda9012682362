using UnityEngine;

/// <summary>
/// On the captain and the boss: they chase the ship along its own path (their spline mover, set
/// up at the waypoint the ship last passed) and hold followDistance behind it: at the ship's speed
/// there, slower while closer (down to half), faster while farther (up to catchUpFactor times).
/// </summary>
public class CatchUpScript : MonoBehaviour
{
    public MoveShip moveControll;
    /// <summary>The point the plasma beam aims at; the object itself when not set.</summary>
    public Transform damageTarget;
    public float followDistance = 70f;
    public float catchUpFactor = 2f;

    private SWS.splineMove curveControll;
    private Vector3 lastShipPos;

    void Start()
    {
        curveControll = GetComponent<SWS.splineMove>();
        if (moveControll != null)
            lastShipPos = moveControll._transform.position;
    }

    void Update()
    {
        if (moveControll == null || curveControll == null)
            return;
        Vector3 shipPos = moveControll._transform.position;
        Vector3 shipDir = shipPos - lastShipPos;
        lastShipPos = shipPos;
        float factor = 1f;
        if (shipDir.sqrMagnitude > 0f)
        {
            // How far it trails, measured along the ship's own direction of flight.
            float behind = Vector3.Dot(shipPos - transform.position, shipDir.normalized);
            factor = Mathf.Clamp(behind / followDistance, 0.5f, catchUpFactor);
        }
        curveControll.ChangeSpeed(moveControll.speed * factor);
    }

    public Transform getDamageTarget()
    {
        return damageTarget != null ? damageTarget : transform;
    }
}
