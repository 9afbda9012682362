using UnityEngine;

/// <summary>
/// The story panel of the menu: shows one page per story part; a gaze on it closes the story and
/// opens the menu.
/// </summary>
public class Story_UI : ActiveObject
{
    /// <summary>
    /// One page for each story part, 0 to 3.
    /// </summary>
    public GameObject[] pages;
    public UI_LevelMenu levelMenu;

    bool open;

    /// <summary>
    /// Shows the page of the part and hides the others; the interface is made usable so the gaze
    /// can reach the panel.
    /// </summary>
    public void InitStoryUI(int part)
    {
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i].SetActive(i == part);
        }
        open = true;
        UI_LevelMenu.canUseInterface = true;
    }

    /// <summary>
    /// Closes the story once; later gazes on the closed panel do nothing.
    /// </summary>
    public override void Activate()
    {
        if (!open)
        {
            return;
        }
        open = false;

        if (levelMenu == null)
        {
            levelMenu = FindObjectOfType<UI_LevelMenu>();
        }
        levelMenu.CloseStoryUIMenu();
    }
}
