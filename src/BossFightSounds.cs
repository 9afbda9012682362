using UnityEngine;

/// <summary>
/// The boss's voice and the trap sound of the boss level; speeches play on this object's own
/// AudioSource, one at a time.
/// </summary>
public class BossFightSounds : MonoBehaviour
{
    public AudioClip[] bossSpeech;
    public AudioClip voicePrepareToShoot;
    public AudioClip TrapDestroy;

    /// <summary>
    /// A new speech cuts off the one still playing.
    /// </summary>
    public void PlayBossSpeach(AudioClip clip)
    {
        AudioSource source = GetComponent<AudioSource>();
        source.Stop();
        source.clip = clip;
        source.Play();
    }
}
