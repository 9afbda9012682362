using UnityEngine;

public class BackButton_UI : ActiveObject
{
    public GameObject menuRoot;
    public UI_LevelMenu levelMenu;
    public bool gradeBAckButton;

    /// <summary>
    /// In the grade mode, closes the artefact panel back to the abilities; outside it, closes the buy
    /// menu only while both the level menu and the buy menu are open.
    /// </summary>
    public override void Activate()
    {
        if (gradeBAckButton)
        {
            if (levelMenu.gradeMenuOpen && levelMenu.artifactMenuOpen)
            {
                levelMenu.artifactMenuOpen = false;
                menuRoot.GetComponent<Animation>().PlayQueued("artef_to_abil");
                SoundController.GetInstance().Play(SoundTypes.CloseMenu);
            }
        }
        else
        {
            if(levelMenu.levelMenuOpen && levelMenu.buyMenuOpen)
            {
                levelMenu.buyMenuOpen = false;
                SoundController.GetInstance().Play(SoundTypes.CloseMenu);
            }
        }
    }
}
