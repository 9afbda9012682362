/*
 * Static record of four artefacts, each made of four level parts: levels 0 to 3, 4 to 7, 8 to 11
 * and 12 to 15. InitArtefacts counts a part as found when GlobalPointManager reports more than
 * zero points for its level. It also restores the selected artefact from PlayerPrefs, and
 * SelectActiveArtifact changes and saves that choice.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ArtifactsController
{
    public static List<ArtefactInfo> artefactsInfo;

    public static int selectedArtifact;

    public static bool artefactUsed;

    static ArtifactsController()
    {
        Debug.Log("Static constructor");
        artefactsInfo = new List<ArtefactInfo>();

        ArtefactInfo artef1 = new ArtefactInfo();
        artef1.levels = new List<int>();
        artef1.levels.Add(0);
        artef1.levels.Add(1);
        artef1.levels.Add(2);
        artef1.levels.Add(3);
        artefactsInfo.Add(artef1);

        ArtefactInfo artef2 = new ArtefactInfo();
        artef2.levels = new List<int>();
        artef2.levels.Add(4);
        artef2.levels.Add(5);
        artef2.levels.Add(6);
        artef2.levels.Add(7);
        artefactsInfo.Add(artef2);

        ArtefactInfo artef3 = new ArtefactInfo();
        artef3.levels = new List<int>();
        artef3.levels.Add(8);
        artef3.levels.Add(9);
        artef3.levels.Add(10);
        artef3.levels.Add(11);
        artefactsInfo.Add(artef3);

        ArtefactInfo artef4 = new ArtefactInfo();
        artef4.levels = new List<int>();
        artef4.levels.Add(12);
        artef4.levels.Add(13);
        artef4.levels.Add(14);
        artef4.levels.Add(15);
        artefactsInfo.Add(artef4);
    }

    public static void InitArtefacts()
    {
        for (int i = 0; i < artefactsInfo.Count; i++)
        {
            int foundParts = 0;

            for (int j = 0; j < artefactsInfo[i].levels.Count; j++)
            {
                int levelNum = artefactsInfo[i].levels[j];

                if (GlobalPointManager.GetLevelPoints(levelNum) > 0)
                {
                    foundParts++;
                }
            }
            artefactsInfo[i].parts = foundParts;
        }
        // The stored value is one higher, so the default 0 means none and gives -1 here; a stored
        // 3 selects artefact 2.
        selectedArtifact = PlayerPrefs.GetInt("selectedArtifact", 0) - 1;
        if (selectedArtifact >= 0)
        {
            artefactsInfo[selectedArtifact].selected = true;
        }
		Debug.Log ("Selected artef - " + selectedArtifact);
    }

    public static void SelectActiveArtifact(int artefactNum)
    {
        if (artefactNum >= 0)
        {
            // Negative numbers are ignored, so this cannot clear a selection; the previous flag is
            // cleared so only one artefact is marked selected.
            if (selectedArtifact >= 0)
            {
                artefactsInfo[selectedArtifact].selected = false;
            }

            selectedArtifact = artefactNum;
            artefactsInfo[artefactNum].selected = true;
            PlayerPrefs.SetInt("selectedArtifact", artefactNum + 1);
            PlayerPrefs.Save();
        }
    }

    public static bool WasFindPartOfArtifact(int artefactNum)
    {
        // True once the last InitArtefacts call counted at least one part.
        return (artefactsInfo[artefactNum].parts > 0);
    }


}

public class ArtefactInfo
{
    public bool selected;
    public int parts;
    public List<int> levels;

    public bool Full()
    {
        // Full when all four parts are found, matching the four levels listed per artefact.
        return (parts >= 4);
    }
}
