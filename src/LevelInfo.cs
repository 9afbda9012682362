/*
 * Level select tile that reads its progress from GlobalPointManager and shows locked or open UI,
 * earned stars and a current-level marker. Start calls InitLevelState. UIColliderController reads
 * locked, slider, levelNum and sceneLoadName when the tile is gazed at and loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelInfo : MonoBehaviour
{
    public string sceneLoadName;

    /// <summary>
    /// [0-N] - levels
    /// -1,-2,-3 - menu buttons
    /// -4 - start button
    /// -5 back button
    /// -6 - register later
    /// -7 - go by Ref(reg or other apps)
    /// -33 - openByMenu
    /// </summary>
    [Tooltip("[0-N] - levels \n -1,-2,-3 - menu buttons  \n -4 - start button \n -5 back button \n -6 - register later \n -7 - go by Ref(reg or other apps) \n -33 - openByMenu")]
    public int levelNum;
    public Slider slider;
    public GameObject[] lockUI;
    public GameObject[] openUI;
    public GameObject[] stars;
    public Text levelNumText;
    public bool locked;
    /// <summary>
    /// Number of stars earned on this level, taken from GetLevelPoints.
    /// </summary>
    private int levelSkillPoints;
    public bool notBriefing;
    public float briefingSpeechTime;
    [SerializeField]
    private bool finalBossMission;
     [SerializeField]
    private GameObject currentLevel;
    
    void Start()
    {
        InitLevelState();
    }

    public void InitLevelState()
    {
            levelSkillPoints = GlobalPointManager.GetLevelPoints(levelNum);

            // locked is recomputed on each refresh, so readers see the state from the last call.
            locked = Lock();

            if (levelNumText != null)
            {
                // Shown one-based: levelNum 0 reads "1".
                levelNumText.text = (levelNum + 1).ToString();
            }

            if (locked)
            {
                OpenUI_Change(false);
                LockUI_Change(true);
            }
            else
            {
                OpenUI_Change(true);
                LockUI_Change(false);

                if (stars != null)
                {
                    for (int i = 0; i < stars.Length; i++)
                    {
                        // Stars with an index below the earned count light up, so 2 points on a
                        // three-star tile light stars 0 and 1.
                        stars[i].SetActive(i < levelSkillPoints);
                    }
                }
                // Marks the tile whose levelNum equals maxAvaliableLevel; this method only ever
                // turns the marker on.
                if(GlobalPointManager.maxAvaliableLevel == levelNum && currentLevel != null)
                {
                    currentLevel.SetActive(true);
                }
            }
        }
    
    

    private void LockUI_Change(bool show)
    {
        // A null array is skipped, but every entry in it must be assigned.
        if (lockUI != null)
        {
            foreach (var item in lockUI)
            {
                item.SetActive(show);
            }
        }
    }

    private void OpenUI_Change(bool show)
    {
        if (openUI != null)
        {
            foreach (var item in openUI)
            {
                item.SetActive(show);
            }
        }
    }

    /// <summary>
    /// Normal levels lock once they go past maxAvaliableLevel. The final boss mission uses its own
    /// rule and stays locked until the level progress reaches 16.
    /// </summary>
    private bool Lock()
    {
        if (finalBossMission)
        {
            return GlobalPointManager.maxAvaliableLevel < 16;
        }
        else
            return levelNum > GlobalPointManager.maxAvaliableLevel;

    }

    /// <summary>
    /// Calls Lock again instead of reading locked, and needs levelNumText to be assigned.
    /// </summary>
    internal void TrySetActiveText()
    {
        if (!Lock())
        {
            levelNumText.enabled = true;
        }
    }
}
