using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Adds up one mission's score per ScoreType and counts what scrap was earned or spent on. It
/// lives on a scene object, so a new scene starts a new count.
/// </summary>
public class ScoreManager : MonoBehaviour
{
    /// <summary>
    /// Agility starts at this bonus and each hit takes from it, so a clean flight keeps it all.
    /// </summary>
    public int agilityBonus = 3000;

    private static ScoreManager _inst;
    private Dictionary<ScoreType, int> scores;
    private List<string> scrapNames = new List<string>();
    private Dictionary<string, int> scrapCounts = new Dictionary<string, int>();

    /// <summary>
    /// Returns the scene's manager, adding one to the scene when none exists yet.
    /// </summary>
    public static ScoreManager GetInstance()
    {
        if (_inst == null)
        {
            _inst = FindObjectOfType<ScoreManager>();
            if (_inst == null)
            {
                _inst = new GameObject("ScoreManager").AddComponent<ScoreManager>();
            }
        }
        return _inst;
    }

    private Dictionary<ScoreType, int> Scores
    {
        get
        {
            if (scores == null)
            {
                scores = new Dictionary<ScoreType, int>();
                foreach (ScoreType type in System.Enum.GetValues(typeof(ScoreType)))
                {
                    scores[type] = 0;
                }
                scores[ScoreType.Agility] = agilityBonus;
            }
            return scores;
        }
    }

    public void AddScore(ScoreType type, int amount)
    {
        Scores[type] += amount;
    }

    public int GetScore(ScoreType type)
    {
        return Scores[type];
    }

    /// <summary>
    /// Counts one scrap change under its name ("Rocket", "Plasma", "Healing" or an enemy type).
    /// </summary>
    public void AddScrapsChange(string name)
    {
        if (!scrapCounts.ContainsKey(name))
        {
            scrapNames.Add(name);
            scrapCounts[name] = 0;
        }
        scrapCounts[name]++;
    }

    /// <summary>
    /// "Name_count;" for each counted name in the order first seen, e.g. "Rocket_2;Drone_5;".
    /// </summary>
    public string GetScrapsUsegeText()
    {
        string text = string.Empty;
        for (int i = 0; i < scrapNames.Count; i++)
        {
            text += scrapNames[i] + "_" + scrapCounts[scrapNames[i]] + ";";
        }
        return text;
    }

    public int GetSumWithoutLimit()
    {
        int sum = 0;
        foreach (var score in Scores)
        {
            sum += score.Value;
        }
        return sum;
    }

    /// <summary>
    /// The sum in which no type counts below zero.
    /// </summary>
    public int GetSum()
    {
        int sum = 0;
        foreach (var score in Scores)
        {
            sum += Mathf.Max(0, score.Value);
        }
        return sum;
    }
}
