/*
 * Launches the listed meteors at the ship the first time an object with a CollisionDetector
 * touches this one, through either a collision or a trigger. The once flag keeps later contacts
 * from starting the volley again.
 */
using UnityEngine;
using System.Collections;

public class triggetScript : MonoBehaviour
{
	public Rigidbody[] meteors;

	public MoveShip moveController;
	public float minForce;
	public float maxForce;

	bool once;
	public void Start()
	{
		once = false;
		// Any controller set in the inspector is replaced here.
		moveController = FindObjectOfType<MoveShip>();
	}

	void OnCollisionEnter(Collision other)
	{
		if(!once && other.collider.GetComponent<CollisionDetector>() != null)
		{
			once = true;
			Debug.Log("Start Meteor");

			StartCoroutine(AddForceForMeteor());
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(!once && other.GetComponent<CollisionDetector>() != null)
		{
			once = true;
			Debug.Log("Was Triger");

			StartCoroutine(AddForceForMeteor());
		}
	}

	IEnumerator AddForceForMeteor()
	{
		for (int i = 0; i < meteors.Length; i++)
		{
			if(meteors[i] != null)
			{
				meteors[i].AddTorque(Random.Range(-2.0f, 2.0f), Random.Range(-2.0f, 2.0f), Random.Range(-2.0f, 2.0f), ForceMode.Impulse);

				// The aim point is the ship's position offset by up to ±radius in x and y and by
				// 305 to 315 in z. For example, a ship at the origin with radius 3 gives targets
				// in [-3,3]×[-3,3]×[305,315].
				Vector3 forceVector = (moveController._transform.position + new Vector3(Random.Range(-moveController.radius, moveController.radius), Random.Range(-moveController.radius, moveController.radius), 310.0f + Random.Range(-5.0f, 5.0f)) - meteors[i].transform.position).normalized;

				meteors[i].AddForce(forceVector * Random.Range(minForce, maxForce), ForceMode.VelocityChange);

				// Each launched meteor is removed 20 seconds later, whether or not it hits
				// anything.
				Destroy(meteors[i].gameObject, 20.0f);
			}

			// The wait also runs for null entries, so launches are spaced 0.3 to 0.5 seconds apart
			// per array slot.
			yield return new WaitForSeconds(Random.Range(0.3f, 0.5f));
		}
	}
}
