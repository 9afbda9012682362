/*
 * Scene-side helpers that forward calls to the pilot and gun controllers, and hide or fade the
 * tunnel mesh, moving the asteroid and debris holders when it is hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoveContainerScripts : MonoBehaviour {
    public PilotController pilot;
    public GameObject tunnel;
    public Transform Asteroids;
    public Transform Debris;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    void PilotShootState()
    {
        pilot.PrepareToShoot();
    }

    public void AcivateGun() {
        GetComponentInChildren<AvoidShootController>().PrepareToShooter();
        AvoidShootController.CanShowAnyCursor = true;
    }

    public void HideTunnel()
    {
        tunnel.SetActive(false);
        Asteroids.localEulerAngles = Vector3.zero;
        // Negates and halves the local position, e.g. (0, 0, 10) becomes (0, 0, -5); a second call
        // would move it to (0, 0, 2.5).
        Asteroids.localPosition = -Asteroids.localPosition / 2f;
        Debris.localEulerAngles = Vector3.zero;
        Debris.localPosition = -Debris.localPosition / 2f;
    }

    public void SlowHideTunnel() {
        StartCoroutine(SlowTunnel());
    }

    IEnumerator SlowTunnel() {
        Material tunMat = tunnel.GetComponent<MeshRenderer>().material;

        float timer = 1;
        float time = timer;

        Color startCol = tunMat.GetColor(Shader.PropertyToID("_TintColor"));
        Color curCol = startCol;
        float alpha = curCol.a;

        while (time >= 0) {
            // With timer at 1, alpha falls linearly from its start value to 0 over about one
            // second; the loop can end with a little alpha left, so it is set to exactly 0
            // afterwards.
            curCol.a = Mathf.Lerp(0, alpha, (time / timer));
            tunMat.SetColor(Shader.PropertyToID("_TintColor"), curCol);
            yield return new WaitForEndOfFrame();
            time -= Time.deltaTime;
        }
        curCol.a = 0;
        tunMat.SetColor(Shader.PropertyToID("_TintColor"), curCol);
    }
}
