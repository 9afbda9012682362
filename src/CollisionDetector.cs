using UnityEngine;

/// <summary>
/// Sits on the ship's collider: obstacles that touch it hurt the ship (and by their type stop the
/// engines or the guns for a while), and a caught repair pickup that reaches it repairs the ship.
/// </summary>
public class CollisionDetector : MonoBehaviour
{
    public GameController gameController;
    /// <summary>Seconds that an OffEngines or OffAmmo obstacle keeps the engines or guns off.</summary>
    public int offTime = 3;

    void Awake()
    {
        if (gameController == null)
            gameController = FindObjectOfType<GameController>();
    }

    void OnCollisionEnter(Collision collision)
    {
        Vector3 point = transform.position;
        Vector3 normal = Vector3.up;
        if (collision.contacts != null && collision.contacts.Length > 0)
        {
            point = collision.contacts[0].point;
            normal = collision.contacts[0].normal;
        }
        Touch(collision.gameObject, point, normal);
    }

    void OnTriggerEnter(Collider other)
    {
        Vector3 point = other.transform.position;
        Touch(other.gameObject, point, (transform.position - point).normalized);
    }

    /// <summary>
    /// Whether the obstacle itself breaks is left to its own script; here only the ship's side is
    /// handled.
    /// </summary>
    void Touch(GameObject other, Vector3 point, Vector3 normal)
    {
        HealScript heal = other.GetComponent<HealScript>();
        if (heal != null)
        {
            // Only a pickup that the gaze caught flies in; a pickup merely passed by is ignored.
            if (heal.isActive)
            {
                gameController.Heal(gameController.healingPower);
                SoundController.GetInstance().Play(SoundTypes.Heal);
                Destroy(heal.gameObject);
            }
            return;
        }

        ObstacleObject obstacle = other.GetComponentInParent<ObstacleObject>();
        if (obstacle == null)
            return;

        if (obstacle.damage > 0)
            gameController.GetDamage(obstacle.damage, point, normal);

        switch (obstacle.obstacleType)
        {
            case ObstacleType.OffEngines:
                gameController.OffEngines(offTime);
                break;
            case ObstacleType.OffAmmo:
                gameController.OffAmmo(offTime);
                break;
        }
    }
}
