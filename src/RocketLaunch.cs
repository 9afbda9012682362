using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// On the captain and the boss: every launchPeriod (randomised by a quarter either way) it
/// launches a rocket at one of mainTargets, the ship's damage points. Rockets are enemies of type
/// Rocket that the player can shoot down; one that arrives hurts the ship by rocketDamage.
/// </summary>
public class RocketLaunch : MonoBehaviour
{
    public Transform[] mainTargets;
    public GameController gameControll;
    public GameObject rocketPrefab;
    public Transform[] launchPoints;
    public float launchPeriod = 5f;
    public float rocketFlyTime = 3f;
    public int rocketDamage = 2;

    private List<GameObject> rockets = new List<GameObject>();
    private float timer;
    private int curLaunchPoint;

    void Update()
    {
        if (MoveShip.StopAllMovement || mainTargets == null || mainTargets.Length == 0)
            return;
        timer += Time.deltaTime;
        if (timer >= launchPeriod)
        {
            timer = -Random.Range(-launchPeriod / 4, launchPeriod / 4);
            if (GameController.isEnemyCanShoot)
                Launch();
        }
    }

    void Launch()
    {
        Transform launchPoint = launchPoints != null && launchPoints.Length > 0 ? launchPoints[curLaunchPoint] : transform;
        curLaunchPoint = launchPoints != null && launchPoints.Length > 0 ? (curLaunchPoint + 1) % launchPoints.Length : 0;
        Transform target = mainTargets[Random.Range(0, mainTargets.Length)];

        GameObject rocket = null;
        for (int i = 0; i < rockets.Count; i++)
        {
            if (rockets[i] != null && !rockets[i].activeSelf)
            {
                rocket = rockets[i];
                break;
            }
        }
        if (rocket == null)
        {
            rocket = Instantiate(rocketPrefab, launchPoint.position, launchPoint.rotation) as GameObject;
            rockets.Add(rocket);
        }
        // A reused rocket comes back whole: its body is shown again with full hp on layer 8.
        EnemyScript[] enemies = rocket.GetComponentsInChildren<EnemyScript>(true);
        EnemyScript enemy = enemies.Length > 0 ? enemies[0] : null;
        if (enemy != null)
        {
            enemy.gameObject.SetActive(true);
            enemy.hp = enemy.maxHp;
            enemy.gameObject.layer = 8;
        }
        rocket.transform.position = launchPoint.position;
        rocket.transform.rotation = launchPoint.rotation;
        BossRocket bossRocket = rocket.GetComponent<BossRocket>();
        if (bossRocket != null)
            bossRocket.flyTime = rocketFlyTime;
        rocket.SetActive(true);
        SoundController.GetInstance().Play(SoundTypes.BossRocketAppearance);
        StartCoroutine(Fly(rocket, enemy, target));
    }

    /// <summary>
    /// The rocket follows the target's current position and arrives after rocketFlyTime. It hurts
    /// the ship if its body or any of its released frags is still there.
    /// </summary>
    IEnumerator Fly(GameObject rocket, EnemyScript enemy, Transform target)
    {
        Vector3 startPos = rocket.transform.position;
        float time = 0f;
        while (time < rocketFlyTime)
        {
            time += Time.deltaTime;
            if (rocket == null || !rocket.activeSelf)
                yield break;
            rocket.transform.position = Vector3.Lerp(startPos, target.position, time / rocketFlyTime);
            rocket.transform.LookAt(target.position);
            yield return null;
        }
        if (rocket == null || !rocket.activeSelf)
            yield break;
        if ((enemy != null && enemy.gameObject.activeSelf) || FragsLeft(rocket))
        {
            gameControll.GetDamage(rocketDamage, target.position, (startPos - target.position).normalized);
        }
        rocket.SetActive(false);
    }

    bool FragsLeft(GameObject rocket)
    {
        BossRocket bossRocket = rocket.GetComponent<BossRocket>();
        if (bossRocket == null || bossRocket.frags == null)
            return false;
        for (int i = 0; i < bossRocket.frags.Length; i++)
        {
            if (bossRocket.frags[i] != null && bossRocket.frags[i].activeInHierarchy)
                return true;
        }
        return false;
    }

    /// <summary>
    /// A launcher that is shot down or removed takes its rockets with it.
    /// </summary>
    void OnDisable()
    {
        for (int i = 0; i < rockets.Count; i++)
        {
            if (rockets[i] != null)
                rockets[i].SetActive(false);
        }
    }
}
