using UnityEngine;

/// <summary>
/// A rocket of the boss: timer counts its flight up to flyTime. Shot down in flight, its
/// FragBossRocket releases the frags for the rest of the flight; launched or reused, the frags
/// are hidden again.
/// </summary>
public class BossRocket : MonoBehaviour
{
    public float flyTime = 3f;
    public float timer;
    public GameObject[] frags;

    void OnEnable()
    {
        timer = 0f;
        FragBossRocket frag = GetComponentInChildren<FragBossRocket>();
        if (frag != null)
            frag.HideFrags();
    }

    void Update()
    {
        timer += Time.deltaTime;
    }
}
