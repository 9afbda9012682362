using UnityEngine;

public class FragBossRocket : MonoBehaviour {

    public GameObject fragContainer;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void HideFrags()
    {
        var boss = GetComponentInParent<BossRocket>();
        for (int i = 0; i < boss.frags.Length; i++)
        {
            boss.frags[i].SetActive(false);
        }
    }
    /// <summary>
    /// Activates the boss's frags and scales the FragRocket clip to fit the boss's remaining flight
    /// time.
    /// </summary>
    public void GenerateFrags()
    {
        if (fragContainer != null)
        {
            var boss = GetComponentInParent<BossRocket>();
            // The clip plays at 1/animeTime; if 2 s of flight remain, it runs at half speed. A
            // remaining time of zero gives infinite speed.
            float animeTime = boss.flyTime - boss.timer;
            for (int i = 0; i < boss.frags.Length; i++)
            {
                boss.frags[i].SetActive(true);
                // Frags are reset to 2 hp each time they are released.
                boss.frags[i].GetComponent<EnemyScript>().hp = 2;
                boss.frags[i].layer = 8;
                boss.frags[i].GetComponent<ObstacleObject>().CollisionSound = SoundTypes.CollideBomb;
            }
            fragContainer.GetComponent<Animation>()["FragRocket"].speed = 1f / animeTime;
            fragContainer.GetComponent<Animation>().Play("FragRocket");
        }
    }

}
