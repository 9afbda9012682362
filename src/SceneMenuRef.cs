/*
 * Only holds public serialized references for other code to read and has no logic of its own, so
 * any field left unassigned in the scene stays null.
 */
using UnityEngine;

/// <summary>
/// References to the menu scene's interface parts, found by UI_LevelMenu.
/// </summary>
public class SceneMenuRef : MonoBehaviour
{
    public GameObject allUI;
    public GameObject GradeTipGO;
    public GameObject MissionTipGO;
    public GameObject FreePointTipGO;
    public CanvasGroup backButton;
    public AbilityInfo[] abilityList;

    /// <summary>
    /// Nothing in this class shows or hides either banner.
    /// </summary>
    public GameObject fullVersionBanner;
    public GameObject cuVersionBanner;

    public GameObject mission_tip_tutor;
    public GameObject mission_tip2_tutor;
    public GameObject upgrade_tip_tutor;
    public GameObject upgrade_tip2_tutor;
    public GameObject artefact_tip_tutor;
    public GameObject artefact_tip2_tutor;
    public GameObject finalMission_tip_tutor;

    public Story_UI StoryUI;
}
