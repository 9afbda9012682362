using UnityEngine;

public class BackButton_UI : ActiveObject
{
    public GameObject menuRoot;
    public UI_LevelMenu levelMenu;
    public bool gradeBAckButton;

    /// <summary>
    /// Outside the grade mode, closes the buy menu only while both the level menu and the buy menu
    /// are open.
    /// </summary>
    public override void Activate()
    {
        if (gradeBAckButton)
        {
            if (levelMenu.gradeMenuOpen && levelMenu.artifactMenuOpen)
            {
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
