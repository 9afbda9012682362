/*
 * Tracks an enemy's hit points and, when a hit takes them to zero or below, runs its death. A
 * rocket carrying a FragBossRocket first releases its frags. The object then either plays its
 * death sound and deactivates, or passes that sound to its ObstacleObject and lets that destroy
 * it. While immune is set, damage is ignored.
 */
using UnityEngine;

public class EnemyScript : MonoBehaviour
{
    public SoundTypes deathSound;
    public int maxHp = 2;
	public int hp =2;
	public EnemyType enemyType;
    public bool immune = false;

	// Use this for initialization
	void Start ()
	{
		// Any hp value assigned before Start runs is replaced by maxHp here.
		hp = maxHp;
	}
	
	// Update is called once per frame
	void Update()
	{
	    
	}

	public bool GetDamage()
	{
	    return GetDamage(1);
	}

	/// <summary>
	/// Returns true only when this hit leaves hp at or below zero. For example, with hp 2 and
	/// damage 1 the first call leaves 1 and returns false, and the second leaves 0 and returns
	/// true.
	/// </summary>
	public bool GetDamage(int damage)
	{
		bool res = false;
        if (!immune)
        {
            hp -= damage;
            if (hp <= 0)
            {
                if ((enemyType == EnemyType.Rocket) && GetComponent<FragBossRocket>() != null)
                {
                    GetComponent<FragBossRocket>().GenerateFrags();
                }
                res = true;
                DeathEffect();
            }
        }
		return res;
    }

    public void Kill()
    {
        // Deals exactly the remaining hp, so hp lands on zero and death runs, unless immune is
        // set.
        GetDamage(hp);
    }

    void DeathEffect()
    {
        if (GetComponent<ObstacleObject>() == null)
        {
            SoundController.GetInstance().Play(deathSound);
            gameObject.SetActive(false);
        }
        else
        {
            //other type of destroy
            GetComponent<ObstacleObject>().CollisionSound = deathSound;
            GetComponent<ObstacleObject>().MyDestroy();
        }
    
    }
}
