/*
 * Animates a corner highlight based on a ray cast from the level menu. Each frame, while the
 * interface is usable and the corner is active, the corner's z scale grows toward maxScale when
 * the ray hits a collider with this object's tag, and shrinks toward minScale otherwise. A UI
 * sound plays once per activation.
 */
using UnityEngine;

public class CornersController : MonoBehaviour {

	private string panelTag;
	public float maxScale = 1.0f;
	public float speed = 2.0f;
	public RectTransform transformObject;
	public float minScale;
	private Transform rayPoint;

	public LayerMask mask;

	public bool activate;

	private bool soundOnce;

	private GameObject cornerGO;

	// Use this for initialization
	void Start () 
	{
		cornerGO = transformObject.gameObject;
		panelTag = gameObject.tag;
		// Needs a UI_LevelMenu in the scene, because its transform supplies the ray's origin and
		// direction.
		rayPoint = FindObjectOfType<UI_LevelMenu> ().transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (UI_LevelMenu.canUseInterface && cornerGO.activeSelf)
		{
			RaycastHit hit;

			Ray ray = new Ray (rayPoint.position, rayPoint.forward);
	
			if (Physics.Raycast (ray, out hit, 1000.0f, mask) && hit.collider.CompareTag (panelTag))
			{
				activate = true;
	
			} else 
			{
				activate = false;
			}
	
	
			if (activate)
			{
	
				if (transformObject.localScale.z < maxScale)
				{
					transformObject.localScale = new Vector3 (transformObject.localScale.x, transformObject.localScale.y,
					                                          Mathf.Clamp (transformObject.localScale.z + Time.deltaTime * speed, minScale, maxScale));
					if (!soundOnce)
					{
						soundOnce = true;
	
						SoundController.GetInstance ().PlayUI (SoundController.GetInstance ().cornersActivate);
					}
				}
	
			}

			else if (transformObject.localScale.z > minScale)
			{
			
				transformObject.localScale = new Vector3 (transformObject.localScale.x, transformObject.localScale.y,
				                                          Mathf.Clamp (transformObject.localScale.z - Time.deltaTime * speed, minScale, maxScale));
				// Exact equality works because Clamp returns minScale itself, which re-arms the
				// sound only after a full retraction.
				if (transformObject.localScale.z == minScale && soundOnce)
				{
					soundOnce = false;
				}
			}
		}
	}
}
