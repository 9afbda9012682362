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
        var rocket = GetComponentInParent<BossRocket>();
        for (int i = 0; i < rocket.frags.Length; i++)
        {
            rocket.frags[i].SetActive(false);
        }
    }
    /// <summary>
    /// Activates the rocket's frags and scales the FragRocket clip to fit the rocket's remaining
    /// flight time.
    /// </summary>
    public void GenerateFrags()
    {
        if (fragContainer != null)
        {
            var rocket = GetComponentInParent<BossRocket>();
            // The clip plays at 1/animeTime; if 2 s of flight remain, it runs at half speed. A
            // remaining time of zero gives infinite speed.
            float animeTime = rocket.flyTime - rocket.timer;
            for (int i = 0; i < rocket.frags.Length; i++)
            {
                rocket.frags[i].SetActive(true);
                // Frags are reset to 2 hp each time they are released.
                rocket.frags[i].GetComponent<EnemyScript>().hp = 2;
                rocket.frags[i].layer = 8;
                rocket.frags[i].GetComponent<ObstacleObject>().CollisionSound = SoundTypes.CollideBomb;
            }
            fragContainer.GetComponent<Animation>()["FragRocket"].speed = 1f / animeTime;
            fragContainer.GetComponent<Animation>().Play("FragRocket");
        }
    }

}
