using UnityEngine;

public class ChangeCabinLightColor : MonoBehaviour {

	public Color cabinColor;

	private Material material;

	// Use this for initialization
	void Awake () {

		material = GetComponent<MeshRenderer> ().material;
		// Start from the material's own glow, so the first Update changes nothing.
		cabinColor = material.GetColor ("_IllumColor");
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		material.SetColor ("_IllumColor", cabinColor);	
	}
}
