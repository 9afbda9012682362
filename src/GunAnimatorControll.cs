/*
 * Plays the same named Animator state (activate, shoot or wait) on the left gun, and on the right
 * gun when one is assigned. leftGun must be set, since only rightGun is null-checked.
 */
using UnityEngine;
using DG.Tweening;


public class GunAnimatorControll : MonoBehaviour
{
    public Animator leftGun;
    public Animator rightGun;
    
    // Use this for initialization
    void Start()
    {
		
    }
	
    // Update is called once per frame
    void Update()
    {
		
    }

    public void ActivateBones()
    {
        leftGun.Play("activate");
        if (rightGun != null)
        {
            rightGun.Play("activate");
        }
    }
    public void StartShoot()
    {
        leftGun.Play("shoot");
        if (rightGun != null)
        {
            rightGun.Play("shoot");
        }
    }
	
    public void StopShoot()
    {
        leftGun.Play("wait");
        if (rightGun != null)
        {
            rightGun.Play("wait");
        }
    }
}
