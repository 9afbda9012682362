/*
 * Handles destruction of environment obstacles. Awake makes mainObject default to this object.
 * MyDestroy spawns the destroy effect, plays the collision sound either positionally on the
 * effect's AudioSource or through SoundController, and then hides or destroys mainObject depending
 * on saveObject. Nothing at all happens, removal included, when destroyEffect is null.
 */
using UnityEngine;

/// <summary>
/// Use by Enviroment
/// </summary>
public class ObstacleObject : MonoBehaviour {
    public GameObject destroyEffect;
    public int damage;
    /// <summary>
    /// When set, the object is only deactivated and can be shown again with MySetActive.
    /// </summary>
    public bool saveObject; /* do not destroy, only setActive false */
    bool isShuttingDown;
    public SoundTypes CollisionSound;
    public ObstacleType obstacleType;
    /// <summary>
    /// The object that is actually hidden or destroyed; it can be a parent, so removal takes the
    /// whole hierarchy with it.
    /// </summary>
    public GameObject mainObject;
    public bool is3DSound = true;

    void Awake()
    {
        if (mainObject == null) mainObject = gameObject;
    }

    /// <summary>
    /// create and set sound on transform position
    /// </summary>
    public void MyDestroy()//effect, sound
    {
        if (destroyEffect != null && !isShuttingDown)
        {
            GameObject effect = Instantiate(destroyEffect, transform.position, Quaternion.identity) as GameObject;
            if (is3DSound)
            {
                // On the way back a large-asteroid hit plays the small-asteroid clip.
                if (MoveShip.moveBack && CollisionSound == SoundTypes.CollideLargeAsteroid) 
                    effect.GetComponent<AudioSource>().PlayOneShot(SoundController.GetInstance().GetClip(SoundTypes.CollideSmallAsteroid));
                else effect.GetComponent<AudioSource>().PlayOneShot(SoundController.GetInstance().GetClip(CollisionSound));
            }
            else
            {
                if (MoveShip.moveBack && CollisionSound == SoundTypes.CollideLargeAsteroid)
                    SoundController.GetInstance().Play(SoundTypes.CollideSmallAsteroid);
                else SoundController.GetInstance().Play(CollisionSound);
            }

            if (saveObject) mainObject.SetActive(false);
            else
                Destroy(mainObject);
        }
    }

    public void MyDestroy(Vector3 collisionPoint)//effect, sound
    {
        if (destroyEffect != null && !isShuttingDown)
        {
            // The effect is placed at the contact point, facing from it toward the obstacle's
            // centre. This overload makes no way-back sound substitution.
            GameObject effect = Instantiate(destroyEffect, collisionPoint, Quaternion.LookRotation(transform.position - collisionPoint)) as GameObject;
            if (is3DSound) effect.GetComponent<AudioSource>().PlayOneShot(SoundController.GetInstance().GetClip(CollisionSound));
            else SoundController.GetInstance().Play(CollisionSound);

            if (saveObject) mainObject.SetActive(false);
            else
                Destroy(mainObject);
        }
    }

    public void MySetActive(bool active)
    {
        mainObject.SetActive(active);
    }
}
