using UnityEngine;
using System.Collections;

/// <summary>
/// The hangar walker that carries the ship: brings it out for a chosen mission, takes off or
/// returns it, and moves the artefact holder.
/// </summary>
public class WalkerMenuAnimationScript : MonoBehaviour
{
    public Animation walkerAnimation;
    public Animation artefactHolder;
    /// <summary>
    /// The start and back buttons, shown while the ship is out.
    /// </summary>
    public GameObject missionButtons;
    [SerializeField]
    private float walkerTime = 2f;
    [SerializeField]
    private float takeOffTime = 3f;

    UI_LevelMenu LevelMenu
    {
        get { return FindObjectOfType<UI_LevelMenu>(); }
    }

    /// <summary>
    /// A level without briefing was chosen: the menu closes and the ship comes out.
    /// </summary>
    public void TryStartMission()
    {
        LevelMenu.CloseMenu();
        walkerAnimation.PlayQueued("ship_out");
        SoundController.GetInstance().Play(SoundTypes.MoveManipulators);
        StartCoroutine(ShowButtons_C());
    }

    IEnumerator ShowButtons_C()
    {
        yield return new WaitForSeconds(walkerTime);
        if (missionButtons != null)
        {
            missionButtons.SetActive(true);
        }
    }

    /// <summary>
    /// The start button: loads the chosen level only when the trial allows it, else opens the buy
    /// panel; with no freemium object in the scene nothing loads.
    /// </summary>
    public void StartMission()
    {
        UI_LevelMenu levelMenu = LevelMenu;
        ZalsaRix.ZalsaRix2 zalsa = FindObjectOfType<ZalsaRix.ZalsaRix2>();
        if (zalsa == null || !zalsa.CanLoadLevel())
        {
            if (zalsa != null)
            {
                zalsa.BlockTrialApp();
            }
            levelMenu.levelLoading = false;
            return;
        }
        zalsa.TriLast(false);

        StopAllCoroutines();
        if (missionButtons != null)
        {
            missionButtons.SetActive(false);
        }
        walkerAnimation.PlayQueued("take_off");
        SoundController.GetInstance().Play(SoundTypes.StartMissionInMenu);
        StartCoroutine(TakeOff_C(levelMenu));
    }

    IEnumerator TakeOff_C(UI_LevelMenu levelMenu)
    {
        yield return new WaitForSeconds(takeOffTime);
        levelMenu.LoadLevel(GlobalPointManager.currentLevelName);
    }

    /// <summary>
    /// The back button: the ship returns and the menu reopens.
    /// </summary>
    public void CancelMission()
    {
        StopAllCoroutines();
        if (missionButtons != null)
        {
            missionButtons.SetActive(false);
        }
        walkerAnimation.PlayQueued("ship_back");
        SoundController.GetInstance().Play(SoundTypes.MoveManipulators);
        StartCoroutine(BackToMenu_C());
    }

    IEnumerator BackToMenu_C()
    {
        yield return new WaitForSeconds(walkerTime);
        LevelMenu.levelMenuOpen = false;
        LevelMenu.OnMenuAfterStart();
    }

    /// <summary>
    /// Moves the artefact holder and shows the chosen artefact on it.
    /// </summary>
    public void AcivateArtefactHolder()
    {
        ArtefactVisual visual = FindObjectOfType<ArtefactVisual>();
        visual.Deactivate();
        artefactHolder.PlayQueued("artefact_holder");
        SoundController.GetInstance().Play(SoundTypes.MoveManipulators);
        visual.Activate();
    }
}
