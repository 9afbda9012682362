/*
 * Destroys its game object deley seconds after it awakens.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {
	public float deley = 3;

	void Awake () {
		Invoke ("Die", deley);
	}

	void Die () {
		Destroy (gameObject);
	}
}
