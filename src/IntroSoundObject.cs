/*
 * Plays the intro call once at start, but only while the first entry of
 * GlobalPointManager.levelPoint is zero or less.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class IntroSoundObject : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
	    if(GlobalPointManager.levelPoint[0]<=0)
        {
            GetComponent<AudioSource>().PlayOneShot(SoundController.GetInstance().introCall);
        }
	}
}
