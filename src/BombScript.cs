using UnityEngine;
using System.Collections;

/// <summary>
/// A mine. It wakes when the ship comes within activateDistance ahead of it: a chaser mine then
/// flies at the ship model at flySpeed, a static mine detonates staticActivateTimer seconds after
/// it is armed and hurts the ship if it is inside staticDamageRadius. Nothing detonates while
/// isCanDetonate is false (a multibomb's pieces wait for the multibomb to be shot).
/// </summary>
public class BombScript : MonoBehaviour
{
    public Transform target;
    public float flySpeed = 10f;
    public float activateDistance = 150f;
    public bool staticMine;
    public float staticActivateTimer = 1f;
    public float staticDamageRadius = 10f;
    public bool isCanDetonate = true;
    /// <summary>How far behind the ship a passed mine is hidden.</summary>
    public float hideDistance = 10f;

    private Transform _myTrans;
    private bool activated;
    private bool activatedStatic;
    private bool armed;
    private bool wasCanDetonate;
    private float timer;

    void Start()
    {
        _myTrans = transform;
        if (target == null)
            target = FindObjectOfType<MoveShip>().shipModel;
        wasCanDetonate = isCanDetonate;
    }

    void Update()
    {
        if (target == null || MoveShip.StopAllMovement)
            return;

        float distance = Vector3.Distance(_myTrans.position, target.position);
        if (!activated && distance <= activateDistance && _myTrans.position.z >= target.position.z)
        {
            Activate();
        }

        if (staticMine)
        {
            // Armed when a static mine wakes, or at once when detonation is allowed later (a piece
            // released by its multibomb, whose timer is set at that moment). A chaser that was
            // stopped is not armed.
            if (!armed && isCanDetonate && (activatedStatic || !wasCanDetonate))
            {
                armed = true;
                timer = staticActivateTimer;
            }
            if (armed)
            {
                timer -= Time.deltaTime;
                if (timer <= 0f)
                    Detonate();
            }
        }
        else if (activated)
        {
            _myTrans.position = Vector3.MoveTowards(_myTrans.position, target.position, flySpeed * Time.deltaTime);
        }
        wasCanDetonate = isCanDetonate;
    }

    void Activate()
    {
        activated = true;
        activatedStatic = staticMine;
        // The first mine of the level is announced by the pilot.
        if (!GameController.FirstMineDetected)
        {
            GameController.FirstMineDetected = true;
            SoundController.GetInstance().Play(VoiceType.BombDetected);
        }
        AudioSource source = GetComponent<AudioSource>();
        if (source != null)
        {
            source.clip = SoundController.GetInstance().GetClip(staticMine ? SoundTypes.StaticBombActivate : SoundTypes.BombActivate);
            source.Play();
        }
    }

    /// <summary>
    /// Hurts the ship if it is inside the damage radius, then breaks.
    /// </summary>
    void Detonate()
    {
        armed = false;
        if (!isCanDetonate)
            return;
        ObstacleObject obstacle = GetComponent<ObstacleObject>();
        if (Vector3.Distance(_myTrans.position, target.position) <= staticDamageRadius)
        {
            CollisionDetector ship = FindObjectOfType<CollisionDetector>();
            if (ship != null)
                ship.gameController.GetDamage(obstacle != null ? obstacle.damage : 1, target.position, (target.position - _myTrans.position).normalized);
        }
        Break(obstacle);
    }

    void Break(ObstacleObject obstacle)
    {
        if (obstacle != null && obstacle.destroyEffect != null)
            obstacle.MyDestroy();
        else
            gameObject.SetActive(false);
    }

    /// <summary>
    /// A mine that touches the ship breaks on it (the ship's collider takes the damage).
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (isCanDetonate && collision.collider.GetComponent<CollisionDetector>() != null)
        {
            Break(GetComponent<ObstacleObject>());
        }
    }

    /// <summary>
    /// Hides the mine once the ship has passed it.
    /// </summary>
    public void CheckDistanceToHide()
    {
        StartCoroutine(CheckDistanceToHide_C());
    }

    IEnumerator CheckDistanceToHide_C()
    {
        while (target != null && _myTrans.position.z + hideDistance >= target.position.z)
        {
            yield return new WaitForSeconds(0.5f);
        }
        gameObject.SetActive(false);
    }
}
