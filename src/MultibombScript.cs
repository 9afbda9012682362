/*
 * Breaks a multi-part bomb into pieces once it is killed. The pieces cannot detonate while
 * attached. When the carrier is disabled with hp at or below 0, the carrier mine halts, each
 * surviving piece is flung outward with an impulse and spin, given 2 damage, armed, and given a
 * timer from CountTimer.
 */
using UnityEngine;

public class MultibombScript : MonoBehaviour {

    public Material defaultMat, activeMat;
    public GameObject[] pieces;
    public BombScript moveObject;
    public float force = 5f;
    void Start () {
        foreach (var item in pieces)
        {
            item.GetComponent<BombScript>().isCanDetonate = false;
        }
	}
	
	void Update () {

    }

    public void ChangeColor()
    {
        foreach (var item in pieces)
        {
            // Destroyed or hidden pieces are skipped.
            if(item != null && item.activeSelf) item.GetComponentInChildren<Renderer>().sharedMaterial = activeMat;
        }
    }

    float CountTimer()
    {
        float dist = Mathf.Abs(transform.position.z - moveObject.target.position.z);
        // Seconds for the ship at top speed to come within 70% of a piece's damage radius; uses
        // the first piece still there for all pieces.
        GameObject piece = System.Array.Find(pieces, p => p != null);
        return (dist - (piece.GetComponent<BombScript>().staticDamageRadius*0.7f)) / FindObjectOfType<MoveShip>().maxSpeed;
    }

    void OnDisable()
    {
        // Only a kill scatters the pieces; disabling for other reasons leaves them inert.
        if (GetComponent<EnemyScript>().hp <= 0)
        {
            moveObject.flySpeed = 0f;
            moveObject.staticMine = true;
            moveObject.CheckDistanceToHide();
            moveObject.GetComponent<AudioSource>().Stop();
            // With dist 100, staticDamageRadius 10 and maxSpeed 20, the timer is (100 - 7) / 20 =
            // 4.65 s.
            float time = CountTimer();
            
            foreach (var item in pieces)
            {
                // A piece already destroyed by a collision is skipped.
                if (item == null) continue;
                item.GetComponent<Rigidbody>().isKinematic = false;
                // The impulse points from the bomb centre to the piece and grows with their
                // distance, so outer pieces fly farther.
                item.GetComponent<Rigidbody>().AddForce((item.transform.position - transform.position) * force, ForceMode.Impulse);
                item.GetComponent<Rigidbody>().AddTorque((item.transform.position - transform.position) * 100f);
                item.GetComponent<ObstacleObject>().damage = 2;
                item.GetComponent<BombScript>().isCanDetonate = true;
                item.GetComponent<BombScript>().staticActivateTimer = time;
            }
        }
    }
}
