/*
 * Plays a sound when this obstacle is hit. If canDestroy is set, it plays the destroy clip and
 * destroys the obstacle at the first contact point; otherwise it plays the collision clip.
 */
using UnityEngine;

public class testMeteorCollision : MonoBehaviour {

	public bool canDestroy;
	AudioSource _audio;
	public AudioClip collision, destroy;
	public void Awake()
	{
		_audio = GetComponent<AudioSource>();
	}

	void OnCollisionEnter(Collision other)
	{
		ObstacleObject _Obst = GetComponent<ObstacleObject>();

		// Without an ObstacleObject on this object, a hit does nothing.
		if(_Obst != null)
		{
			if(canDestroy)
			{
				_audio.PlayOneShot(destroy);
				_Obst.CollisionSound = SoundTypes.none;
				_Obst.MyDestroy(other.contacts[0].point);
			}
			else
				_audio.PlayOneShot(collision);
		}
	}
}
