using UnityEngine;

/// <summary>
/// The boss arms itself before it fires: the countdown shows on the HUD's reinforcement timer and
/// the boss's rocket launcher starts when it ends.
/// </summary>
public class BossArming : MonoBehaviour
{
    public int armingTime = 30;

    public void StartTimerBossTimer()
    {
        GetComponent<RocketLaunch>().enabled = false;
        FindObjectOfType<GameController>().StartEnemyReinforceTimer(armingTime);
        Invoke("Armed", armingTime);
    }

    void Armed()
    {
        GetComponent<RocketLaunch>().enabled = true;
    }
}
