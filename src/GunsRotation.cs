/*
 * Turns a set of gun transforms toward a target's rotation, limited to maxAngle away from a rest
 * rotation, and plays show and hide clips named after gunType. Aiming runs in Update only while
 * activateGuns is true and a target is set.
 */
using DG.Tweening;
using UnityEngine;


public class GunsRotation : MonoBehaviour
{
    public Transform target;
    public float maxAngle = 90;
    private Quaternion zeroRot;
    private Quaternion camRot;
    public float speed = 5;
    public Transform[] guns;
    public bool activateGuns;
    private Vector3 startLocalEuler;

    public GunType gunType;
    
    // Use this for initialization
    void Awake()
    {
		// The rest pose comes from the first gun, so guns must not be empty.
		startLocalEuler = guns[0].localEulerAngles;
        zeroRot = guns[0].rotation;
    }
	
    // Update is called once per frame
    void Update()
    {
        if (activateGuns && target != null)
        {
          float   angle = Quaternion.Angle(zeroRot, target.rotation);

         // Slerp clamps its factor to 1, so within maxAngle the aim equals the target rotation.
         // Beyond it, for example 120° away with maxAngle 90, the factor 0.75 stops the aim 90°
         // from rest.
         camRot = Quaternion.Slerp(zeroRot, target.rotation, (maxAngle / angle));
            foreach (Transform gun in guns)
            {
                // Lerping by speed*deltaTime eases each gun toward the aim instead of snapping to
                // it.
                gun.rotation = Quaternion.Lerp(gun.rotation, camRot, speed * Time.deltaTime);
            }
           
			
        }
    }
    /// <summary>
    /// Resets local angles and re-reads the rest rotation before the Show clip plays. zeroRot ends
    /// up as the last gun's rotation.
    /// </summary>
    public void ShowGun()
    {
        foreach (var gun in guns)
        {
            gun.localEulerAngles = startLocalEuler;
            zeroRot = gun.rotation;
        }
        GetComponent<Animation>().Play("Show" + gunType.ToString());
    }

    private void ActivateGuns()
    {
        activateGuns = true;
    }
    
    public void HideGun()
    {
        if (gameObject.activeSelf)
        {
            activateGuns = false;
            foreach (var gun in guns)
            {
                gun.localEulerAngles = startLocalEuler;
            }
            GetComponent<Animation>().Play("Hide" + gunType.ToString());
        }
    }

    private void DeactivateObj()
    {
        gameObject.SetActive(false);
    }
}
