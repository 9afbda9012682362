/*
 * Checks the save rules of GlobalPointManager and ArtifactsController straight from PlayerPrefs,
 * with no scene. The tests cover how level scores, ability levels, progress and the artefact
 * choice are read, capped and written back.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuRulesTests
{
    /// <summary>
    /// An empty save gives twenty zeros and a short one is padded with zeros. A 22-entry save is
    /// cut to its first twenty, so entry 19 holds 20.
    /// </summary>
    [Theory]
    [InlineData("", 0, 0)]
    [InlineData("4_2", 4, 0)]
    [InlineData("1_2_3_4_5_6_7_8_9_10_11_12_13_14_15_16_17_18_19_20_21_22", 1, 20)]
    public void LevelPointsAlwaysReadAsTwentyEntries(string saved, int first, int last)
    {
        TestEnv.Fresh();
        PlayerPrefs.SetString("levelPoints", saved);
        GlobalPointManager.InitFromSave();
        Assert.Equal(20, GlobalPointManager.levelPoint.Count);
        Assert.Equal(first, GlobalPointManager.levelPoint[0]);
        Assert.Equal(last, GlobalPointManager.levelPoint[19]);
    }

    [Fact]
    public void AbilityLineSumsRepeatsAndCapsAtTen()
    {
        TestEnv.Fresh();
        PlayerPrefs.SetString("Ability", "Stealth:1,HealingPower:9,Stealth:2");
        PlayerPrefs.SetInt("freePoints", 3);
        GlobalPointManager.InitFromSave();
        Assert.Equal(3, GlobalPointManager.GetAbilityLevel(AbilityType.Stealth));

        GlobalPointManager.AddPointToAbility(AbilityType.HealingPower);
        GlobalPointManager.AddPointToAbility(AbilityType.HealingPower);
        GlobalPointManager.AddPointToAbility(AbilityType.EnergyBonus);
        Assert.Equal(1, GlobalPointManager.freePoints);
        Assert.Equal("Stealth:3,HealingPower:10,EnergyBonus:1", PlayerPrefs.GetString("Ability", ""));
        Assert.Equal("Stealth_3;HealingPower_10;EnergyBonus_1;", GlobalPointManager.GetAllAbilityText());
    }

    [Fact]
    public void ProgressIsOnlyRaised()
    {
        TestEnv.Fresh();
        UI_LevelMenu.CurrentSelectedLevel = 3;
        GlobalPointManager.RememberProgress();
        UI_LevelMenu.CurrentSelectedLevel = 1;
        GlobalPointManager.RememberProgress();
        Assert.Equal(4, PlayerPrefs.GetInt("lastLevel", 0));
        Assert.Equal(4, GlobalPointManager.maxAvaliableLevel);
    }

    [Fact]
    public void ArtefactPartsComeFromScoredLevels()
    {
        TestEnv.Fresh();
        PlayerPrefs.SetString("levelPoints", "1_1_1_1_0_2_0_0_0_0_0_0_0_0_0_3");
        GlobalPointManager.InitFromSave();
        Assert.Equal(new[] { 4, 1, 0, 1 }, ArtifactsController.artefactsInfo.Select(a => a.parts));
        Assert.True(ArtifactsController.artefactsInfo[0].Full());
        Assert.False(ArtifactsController.artefactsInfo[1].Full());
        Assert.Equal(-1, ArtifactsController.selectedArtifact);
    }

    [Fact]
    public void ArtefactSelectionIsSavedShiftedAndNeverCleared()
    {
        TestEnv.Fresh();
        ArtifactsController.SelectActiveArtifact(2);
        ArtifactsController.SelectActiveArtifact(1);
        ArtifactsController.SelectActiveArtifact(-1);
        Assert.Equal(2, PlayerPrefs.GetInt("selectedArtifact", 0));
        Assert.True(ArtifactsController.artefactsInfo[1].selected);
        Assert.False(ArtifactsController.artefactsInfo[2].selected);

        GlobalPointManager.InitFromSave();
        Assert.Equal(1, ArtifactsController.selectedArtifact);
    }
}
