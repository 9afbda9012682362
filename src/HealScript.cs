/*
 * Moves a heal pickup toward the ship model found at Start, and points the lookAt icon at the same
 * target. When the pickup is within detectionRadius and not behind the ship on z, the first such
 * pickup in the game sets the GameController flag and plays a tip. Once isActive is set from
 * outside, the pickup eases toward the target each frame while spinning RotateObject.
 */
using UnityEngine;


public class HealScript : MonoBehaviour 
{

    private Transform _myTrans;
    public Transform RotateObject;
    public lookAt icon;
    public Transform target;
    public float flySpeed = 10;
    public float detectionRadius=150;

    public bool isActive;
    
    private bool lockTarget;
    
    private Vector3 angleRotate;

    private float distance;

    void Start()
    {
        lockTarget = false;
        _myTrans = transform;
        target = FindObjectOfType<MoveShip>().shipModel;
        // Integer Random.Range(0,2) returns 0 or 1, and 2x-1 maps that to -1 or +1 on each axis.
        // The spin is therefore one degree per axis per frame, in a random diagonal direction.
        angleRotate = new Vector3(2*Random.Range(0,2)-1,2 * Random.Range(0, 2) - 1, 2 * Random.Range(0, 2) - 1);
        icon.target = target;
    }

    void Update()
    {
        if (target != null && _myTrans != null)
        {
            distance = Vector3.Distance(_myTrans.position, target.position);
            if (distance <= detectionRadius)
            {     
                if (_myTrans.position.z>= target.position.z )
                {
                    if (!GameController.FirstHealDetected)
                    {
                        GameController.FirstHealDetected = true;
                        FindObjectOfType<GameController>().PlayHealAvoidModeTip();
                    }
                }
            }
            
            if (isActive)
            {
                if (!lockTarget)
                {
                    lockTarget = true;
                }
                // Each frame covers flySpeed*deltaTime of the remaining gap, for example 10 × 0.02
                // = 0.2, so the pickup slows as it nears.
                _myTrans.position = Vector3.Lerp(_myTrans.position,target.position, flySpeed*Time.deltaTime);
				RotateObject.Rotate(angleRotate);
                // If the move carries it past the target's z, it snaps onto the target.
                if (_myTrans.position.z < target.position.z)
                {
                    _myTrans.position = target.position;
                }
            }
        }
    }

}
