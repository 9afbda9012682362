/*
 * Spins the object about the world Y axis at rotationSpeed degrees per second and writes illum
 * into the "_Intensity" shader property every frame, so animating illum changes the glow.
 */
using UnityEngine;

public class TesseractAnim : MonoBehaviour {
    public float rotationSpeed = 5f;
    public float illum;

    private Transform _trans;
    private Material mat;

	void Start () {
        _trans = transform;
        // Renderer.material gives this renderer its own material instance, so intensity changes
        // here do not reach other objects that share the asset.
        mat = GetComponentInChildren<Renderer>().material;
	}

	void Update () {
        mat.SetFloat("_Intensity", illum);
        _trans.eulerAngles += Vector3.up * Time.deltaTime * rotationSpeed;
	}

}
