/*
 * Button that queues the artefact showcase animation, but only once the given artefact is complete
 * in ArtifactsController.
 */
using UnityEngine;

public class ShowArtefact_UI : ActiveObject
{
    public GameObject menuRoot;
    public UI_LevelMenu levelMenu;

    public int artefactNum;

    public override void Activate()
    {
        if (ArtifactsController.artefactsInfo[artefactNum].Full())
        {
            menuRoot.GetComponent<Animation>().PlayQueued("artef_to_show");
            SoundController.GetInstance().Play(SoundTypes.OpenMenu);
        }
    }

    public override void Deactivate() 
    {
    }
}
