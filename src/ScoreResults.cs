using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mission result panel on the ship, beside FadeScript. It shows the ScoreManager totals, turns
/// the sum into the level's stars and saves them; the level buttons under scoreUI_root lead back
/// to the menu or replay through the gaze (UIColliderController).
/// </summary>
public class ScoreResults : MonoBehaviour
{
    public GameObject scoreUI_root;
    public Text agilityText;
    public Text enemyText;
    public Text hpText;
    public Text puzzleText;
    public Text puzzleTimeText;
    public Text trapsText;
    public Text sumText;
    /// <summary>Shown as "+N" with the free points this result earned.</summary>
    public Text freePointsText;
    /// <summary>Star i is shown when the result earned more than i stars.</summary>
    public GameObject[] stars;
    /// <summary>The boss level's closing titles.</summary>
    public GameObject titlesRoot;

    /// <summary>A win earns one star; these sums earn the second and the third.</summary>
    [SerializeField]
    private int twoStarsScore = 8000;
    [SerializeField]
    private int threeStarsScore = 14000;

    public void ShowScore(bool win)
    {
        ScoreManager score = ScoreManager.GetInstance();
        int earned = SaveResult(win);

        scoreUI_root.SetActive(true);
        SetText(agilityText, score.GetScore(ScoreType.Agility));
        SetText(enemyText, score.GetScore(ScoreType.Enemy));
        SetText(hpText, score.GetScore(ScoreType.HP));
        SetText(puzzleText, score.GetScore(ScoreType.Puzzle));
        SetText(puzzleTimeText, score.GetScore(ScoreType.PuzzleTime));
        SetText(trapsText, score.GetScore(ScoreType.Traps));
        SetText(sumText, score.GetSum());
        if (freePointsText != null)
        {
            freePointsText.text = "+" + earned;
        }
        int starCount = win ? GetStars(score.GetSum()) : 0;
        if (stars != null)
        {
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].SetActive(i < starCount);
            }
        }
    }

    /// <summary>
    /// Shows the closing titles of the boss level and saves its result as ShowScore does.
    /// </summary>
    public void ShowTitles()
    {
        SaveResult(true);
        if (titlesRoot != null)
        {
            titlesRoot.SetActive(true);
            Animation anim = titlesRoot.GetComponent<Animation>();
            if (anim != null)
            {
                anim.Play();
            }
        }
    }

    /// <summary>
    /// 1 to 3 stars for a won mission.
    /// </summary>
    public int GetStars(int sum)
    {
        int result = 1;
        if (sum >= twoStarsScore)
        {
            result++;
        }
        if (sum >= threeStarsScore)
        {
            result++;
        }
        return result;
    }

    /// <summary>
    /// Logs the score and, for a win, keeps the level's best stars; the free points earned are the
    /// stars above the previous best. Returns those free points.
    /// </summary>
    int SaveResult(bool win)
    {
        ScoreManager score = ScoreManager.GetInstance();
        int level = UI_LevelMenu.CurrentSelectedLevel;
        int sum = score.GetSum();
        int starCount = win ? GetStars(sum) : 0;

        Statictic.LogEvent(Statictic.EventNames.Score, sum);
        Statictic.LogEvent(Statictic.EventNames.ScoreDetail, new string[]
        {
            "level:" + level,
            "win:" + win,
            "stars:" + starCount,
            "Agility:" + score.GetScore(ScoreType.Agility),
            "Enemy:" + score.GetScore(ScoreType.Enemy),
            "HP:" + score.GetScore(ScoreType.HP),
            "Puzzle:" + score.GetScore(ScoreType.Puzzle),
            "PuzzleTime:" + score.GetScore(ScoreType.PuzzleTime),
            "Traps:" + score.GetScore(ScoreType.Traps),
            "sumWithoutLimit:" + score.GetSumWithoutLimit(),
            "scraps:" + score.GetScrapsUsegeText()
        });

        if (!win)
        {
            return 0;
        }
        int best = GlobalPointManager.GetLevelPoints(level);
        if (starCount <= best)
        {
            return 0;
        }
        GlobalPointManager.SetPointToLevel(level, starCount, starCount - best);
        PlayerPrefs.Save();
        return starCount - best;
    }

    void SetText(Text text, int value)
    {
        if (text != null)
        {
            text.text = value.ToString();
        }
    }
}
