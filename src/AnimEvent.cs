/*
 * Animation event receivers that start the bridge mini-game or play the scan sound.
 */
using UnityEngine;

public class AnimEvent : MonoBehaviour
{
    public void StartMiniGame()
    {
        FindObjectOfType<GameController>().StartBridgeGame();
    }

    public void ScanSound()
    {
        SoundController.GetInstance().Play(SoundTypes.ScanAnim);
    }
}
