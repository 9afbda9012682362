/*
 * Shows the chosen artefact model inside artefactContainer. After startActivationTime seconds it
 * spawns the prefab indexed by ArtifactsController.selectedArtifact, but only when that index is 0
 * or more. Activate shows it again after two seconds and Deactivate hides it.
 */
using UnityEngine;
using System.Collections;

public class ArtefactVisual : MonoBehaviour
{
    public Transform artefactContainer;

    public GameObject[] artefactPrefs;
    private GameObject curArtefact;

    [Header("Time for fade and manipulators animation")]
    public float startActivationTime = 6f;

    void Start()
    {
        StartCoroutine(ArtefOnStart());
    }

    IEnumerator ArtefOnStart()
    {
        yield return new WaitForSeconds(startActivationTime);
        if (ArtifactsController.selectedArtifact >= 0)
        {
            InitArtefact(ArtifactsController.selectedArtifact);
        }
    }


    void Update()
    {

    }

    public void InitArtefact(int artefactNumber)
    {
        if (curArtefact != null)
        {
            Destroy(curArtefact);
        }
        // The index must lie within artefactPrefs; any earlier instance is destroyed first, so one
        // copy exists at a time.
        curArtefact = Instantiate(artefactPrefs[artefactNumber]) as GameObject;

        curArtefact.transform.parent = artefactContainer;
        curArtefact.transform.localPosition = Vector3.zero;

        // PlayQueued starts the "artef" clip after whatever the prefab's Animation is already
        // playing.
        curArtefact.GetComponent<Animation>().PlayQueued("artef");
    }

    public void Activate()
    {
        StartCoroutine(Activate_C());
    }

    IEnumerator Activate_C()
    {
        yield return new WaitForSeconds(2f);
        if (curArtefact != null)
        {
            curArtefact.SetActive(true);
            curArtefact.GetComponent<Animation>().PlayQueued("artef");
        }
    }

    public void Deactivate()
    {
        if (curArtefact != null)
        {
            curArtefact.SetActive(false);
        }
    }
}
