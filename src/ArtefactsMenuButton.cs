/*
 * Menu button that moves from the abilities panel to the artefacts panel, shows the selected
 * artefact's icon and flags when an artefact can be chosen.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArtefactsMenuButton : ActiveObject
{
    public GameObject menuRoot;
    public UI_LevelMenu levelMenu;
    public GameObject newAvaliable;

    public Sprite[] artifactSprites;
    public Image artSprite;

    /// <summary>
    /// Holds the most recently started instance.
    /// </summary>
    public static ArtefactsMenuButton artefactButton;
    public void Start()
    {
    
        artefactButton = this;

        // Offset by one so no selection (-1) uses sprite 0 and artefact n uses sprite n+1.
        int spriteIndex = ArtifactsController.selectedArtifact + 1;
        Debug.LogError("Set new icon - " + spriteIndex);
        artSprite.sprite = artifactSprites[spriteIndex];

        if (newAvaliable != null)
        {
            // The badge shows once level progress reaches 4 while no artefact is selected.
            if (GlobalPointManager.maxAvaliableLevel >= 4 && ArtifactsController.selectedArtifact < 0)
            {
                newAvaliable.SetActive(true);
            }
            else
                newAvaliable.SetActive(false);
        }
    }

    public override void Activate()
    {
            levelMenu.artifactMenuOpen = true;
            menuRoot.GetComponent<Animation>().PlayQueued("abil_to_artef");
            SoundController.GetInstance().Play(SoundTypes.OpenMenu);
        
    }

    public override void Deactivate()
    {
    }
    
}
