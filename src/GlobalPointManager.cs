/*
 * Holds player progress as static state kept in PlayerPrefs: the highest unlocked level, points
 * per level, unspent free points and ship ability levels. InitFromSave must run first, because it
 * builds levelPoint and shipAbility, which the add, remove, reset and save methods use without
 * null checks. SetPointToLevel feeds free points in. AddPointToAbility and RemovePointFromAbility
 * move single points between the free pool and the ability dictionary, saving both after each
 * change. Level points are stored as one underscore-joined string, and abilities as Name:level
 * pairs joined by commas.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public static class GlobalPointManager
{
    public static List<int> levelPoint;
    public static int freePoints;
    public static Dictionary<AbilityType, int> shipAbility;
    public static int maxAvaliableLevel;
    internal static bool GearVR_Mode;
    public static bool HTCSupport;
    /// <summary>
    /// Stored as 1 or 0 under "tutorEnded" and saved at once. A missing key reads as false.
    /// </summary>
    public static bool tutorEnded
    {
        get
        {
            return PlayerPrefs.GetInt("tutorEnded", 0) == 1;
        }
        set
        {
            int v = value ? 1 : 0;
            PlayerPrefs.SetInt("tutorEnded", v);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Upper bound for a single ability level, enforced only in AddPointToAbility.
    /// </summary>
    private static int maxAbilityLevels = 10;
    public static string currentLevelName;
    public static int OpenWeapon2Level = 2;
    public static int OpenWeapon3Level = 5;
    public static int trialLevels = 1;

    /// <summary>
    /// Length of levelPoint after reading: saved data with more entries is cut to this count, and
    /// data with fewer is padded with zeros.
    /// </summary>
    private static int LevelsAmount = 20;
    public static void InitFromSave()
    {
        // Reads as 0 when no level has been recorded.
        maxAvaliableLevel = PlayerPrefs.GetInt("lastLevel", 0);
        ReadLevelPoints();
        ReadFreePoints();
        ReadAbilityPoints();
        ArtifactsController.InitArtefacts();
        Debug.Log("FreePoints - " + freePoints);
        if (shipAbility != null)
        {
            foreach (var dicElem in shipAbility)
            {
                Debug.Log("Ability " + dicElem.Key.ToString() + " level - " + dicElem.Value.ToString());
            }
        }
        
        for (int i=0; i<levelPoint.Count;i++)
        {
            if (levelPoint[i]>0)
            {
                Debug.Log("Level " + i + " Points - " + levelPoint[i]);
            }
        }
    }
    internal static string regSyranexRef = "http://vrportal.example/users/signup?utm_source=app&utm_medium=registration&utm_campaign=space_stalker";
    /// <summary>
    /// Overwrites the level's stored points instead of keeping the best, and adds additionalPoints
    /// to the free pool. levelNum must lie inside levelPoint or the indexer throws.
    /// </summary>
    internal static void SetPointToLevel(int levelNum, int currentPoint, int additionalPoints)
    {
		Debug.LogError (levelNum);
		levelPoint [levelNum] = currentPoint;
		freePoints += additionalPoints;
        SaveLevelPoints();
        SaveFreePoints();
    }

    /// <summary>
    /// Spends one free point. A new ability enters at level 1, and an existing one rises by one
    /// unless it is already at maxAbilityLevels. With no free points, or at the cap, nothing
    /// changes and nothing is saved.
    /// </summary>
    internal static void AddPointToAbility(AbilityType abilityType)
    {
        if (freePoints > 0)
        {
            if (shipAbility.ContainsKey(abilityType))
            {
                if (shipAbility[abilityType] < maxAbilityLevels)
                {
                    shipAbility[abilityType]++;
                    freePoints--;
                    SaveFreePoints();
                    SaveAbilityPoints();
                }
            }
            else
            {
                shipAbility.Add(abilityType, 1);
                freePoints--;
                SaveFreePoints();
                SaveAbilityPoints();
            }
        }
    }

    /// <summary>
    /// Refunds one point from an ability above 0. The entry stays in the dictionary at level 0
    /// instead of being removed.
    /// </summary>
    internal static void RemovePointFromAbility(AbilityType abilityType)
    {
        if (shipAbility.ContainsKey(abilityType))
        {
            if (shipAbility[abilityType] > 0)
            {
                shipAbility[abilityType]--;
                freePoints++;
                SaveFreePoints();
                SaveAbilityPoints();
            }
        }
    }

    /// <summary>
    /// Returns 0 for an ability never raised, and also before shipAbility is loaded.
    /// </summary>
    internal static int GetAbilityLevel(AbilityType abilityType)
    {
        int tempLev = 0;
        if (shipAbility!=null&&shipAbility.ContainsKey(abilityType))
        {
            tempLev = shipAbility[abilityType];
        }
        return tempLev;
    }

    #region SavingAndReading
    private static void SaveFreePoints()
    {
        PlayerPrefs.SetInt("freePoints", freePoints);
    }

    private static void ReadFreePoints()
    {
        freePoints = PlayerPrefs.GetInt("freePoints",0);
    }

    private static void SaveLevelPoints()
    {
        // Joins the points with underscores, so [3,0,5] becomes "3_0_5". Unlike SaveAbilityPoints,
        // this does not call PlayerPrefs.Save.
        string data = levelPoint[0].ToString();
        for(int i=1;i<levelPoint.Count;i++)
        {
            data += "_" + levelPoint[i].ToString();
        }
        PlayerPrefs.SetString("levelPoints", data);
    }

    private static void ReadLevelPoints()
    {
        string data = PlayerPrefs.GetString("levelPoints",string.Empty);
        if (string.IsNullOrEmpty(data))
        {
            levelPoint = new List<int>();
            for (int i = 0; i < LevelsAmount; i++)
            {
                levelPoint.Add(0);
            }
        }
        else
        {
            string[] points = data.Split('_');
            levelPoint = new List<int>();
            for (int i = 0; i < LevelsAmount; i++)
            {
                if (i < points.Length)
                {
                    // int.Parse throws on an entry that is not a number.
                    levelPoint.Add(int.Parse(points[i]));
                }
                else
                {
                    levelPoint.Add(0);
                }
            }
        }
    }

    private static void SaveAbilityPoints()
    {
        PlayerPrefs.SetString("Ability", GetLine(shipAbility));
        PlayerPrefs.Save();
    }

    private static void ReadAbilityPoints()
    {
        shipAbility = GetDict(PlayerPrefs.GetString("Ability", string.Empty));
    }
    /// <summary>
    /// Writes each pair as Name:level separated by commas, for example "Stealth:2,EnergyBonus:1",
    /// with the trailing comma trimmed.
    /// </summary>
    private static string GetLine(Dictionary<AbilityType, int> d)
    {
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<AbilityType, int> kvp in d)
        {
            sb.Append(kvp.Key.ToString()).Append(":").Append(kvp.Value).Append(',');
        }

        return sb.ToString().TrimEnd(',');
    }

    private static Dictionary<AbilityType, int> GetDict(string s)
    {
        var d = new Dictionary<AbilityType, int>();
        if (!string.IsNullOrEmpty(s))
        {
            // Splitting on both separators flattens the text into alternating names and levels, so
            // entry i is a name and entry i+1 is its level.
            string[] lines = s.Split(new char[]{':', ','}, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < lines.Length; i += 2)
            {
                AbilityType key = (AbilityType)Enum.Parse(typeof(AbilityType), lines[i]);
                int value = Int32.Parse(lines[i + 1]);

                // A repeated name adds its levels together instead of throwing on Add.
                if (d.ContainsKey(key))
                {
                    d[key] += value;
                }
                else
                {
                    d.Add(key, value);
                }
            }
        }
        return d;
    }

    #endregion

    internal static int GetLevelPoints(int levelNum)
    {
		int tempPoint = 0;

		// Out-of-range level numbers, including negatives, give 0.
		if (levelNum >= 0 && levelNum < levelPoint.Count)
		{
			tempPoint = levelPoint[levelNum];
		}
        return tempPoint;
    }

    /// <summary>
    /// Returns every spent level to the free pool, then empties the dictionary. For example,
    /// abilities at levels 3 and 2 refund 5 points.
    /// </summary>
    internal static void ResetAllAbility()
    {
        foreach (var ability in shipAbility)
        {
            freePoints += ability.Value;
        }
        shipAbility.Clear();
        SaveAbilityPoints();
        SaveFreePoints();
    }

    

    internal static float invertJoystickAxisY = 1;
    internal static bool joystickAvaliable;
    internal static bool useHeadControll;
    
    /// <summary>
    /// Unlocks the level after the selected one, so finishing selection 4 raises maxAvaliableLevel
    /// to 5. Replaying an earlier level never lowers it.
    /// </summary>
    public static void RememberProgress()
    {
        if (UI_LevelMenu.CurrentSelectedLevel + 1 > maxAvaliableLevel)
        {
            maxAvaliableLevel = UI_LevelMenu.CurrentSelectedLevel + 1;
            PlayerPrefs.SetInt("lastLevel", UI_LevelMenu.CurrentSelectedLevel + 1);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// An ability is available once maxAvaliableLevel reaches its unlock level. HealingPower, and
    /// any type the switch does not list, unlock at 0.
    /// </summary>
    public static bool AbilityUnlock(AbilityType abilityType)
    {
        int level = GetAbilityUnlockLevel(abilityType);
        return level <= maxAvaliableLevel;
    }

    public static int GetAbilityUnlockLevel( AbilityType abilityType)
    {
        int levelToAbility = 0;
        switch (abilityType)
        {
            case AbilityType.SwitchGuns:
                // SwitchGuns uses a separate unlock level when GearVR_Mode is set.
                if (GearVR_Mode)
                {
                    levelToAbility = 666;
                }
                else
                {
                    levelToAbility = 6;
                }
                break;
            case AbilityType.HealingPower:
                levelToAbility = 0;
                break;
            case AbilityType.EnergyBonus:
                levelToAbility = 10;
                break;
            case AbilityType.ScrapsOnStart:
                levelToAbility = 11;
                break;
            case AbilityType.PuzzleAdditionalTime:
                levelToAbility = 7;
                break;
            case AbilityType.PlasmaCost:
                levelToAbility = 9;
                break;
            case AbilityType.Stealth:
                levelToAbility = 3;
                break;
        }
        return levelToAbility;
    }

    /// <summary>
    /// Builds "Name_level;" for each ability, for example "Stealth_2;EnergyBonus_1;", logging each
    /// entry. Returns an empty string when nothing is loaded.
    /// </summary>
    public static string GetAllAbilityText()
    {
        string tempAbilities = string.Empty;
        if (shipAbility != null)
        {
            foreach (var dicElem in shipAbility)
            {
                tempAbilities += dicElem.Key.ToString() + "_" + dicElem.Value.ToString() + ";";
                Debug.Log("Ability " + dicElem.Key.ToString() + " level - " + dicElem.Value.ToString());
            }
        }
        return tempAbilities;
    }
}
