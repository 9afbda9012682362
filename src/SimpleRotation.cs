/*
 * Spins its object every frame around rotationVector at rotationSpeed degrees per second, in local
 * or world space. If no vector is set, Start uses the unit axis named by rotationAxis.
 */
using UnityEngine;

public class SimpleRotation : MonoBehaviour
{
    
	public enum Axis { x, y, z };
	public Axis rotationAxis  = Axis.z;
	public bool local;
	public float rotationSpeed;
	private Transform _myTrans;
    public Vector3 rotationVector;

	void Start () {
		_myTrans = transform;
		if(rotationVector == Vector3.zero) {
			switch (rotationAxis) {
		     	case Axis.x:
		     		rotationVector = Vector3.right;
		     		break;
		     	case Axis.y:	
		     		rotationVector = Vector3.up;
		     		break;
		     	case Axis.z:
		     		rotationVector = Vector3.forward;
		     		break;
		    }
		}
	}
	
	void Update () {
		// Scaling by deltaTime keeps the spin rate the same at any frame rate.
		if(rotationSpeed != 0)
			_myTrans.Rotate(rotationVector, rotationSpeed * Time.deltaTime, local? Space.Self : Space.World);
	}
}
