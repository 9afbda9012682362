/*
 * Holds the grid's connector segments by orientation and row, which BridgeMainGame's Init copies
 * into its 2D arrays. FindAndGenerate fills the lists from scene objects found by name. Each slot
 * is paired with a second object named with a " (1)" suffix, and that object supplies the
 * double-line variants. The lists must already have the right sizes, because only existing entries
 * are replaced.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

//минимальный класс, который содержит информацию о всех осях работы данной игры

//Класс осей
public class GridContainer : MonoBehaviour {
    /// <summary>
    /// vertical[i].column[j] becomes verticalConnectors[i, j] in BridgeMainGame, so i is the column
    /// and j the segment.
    /// </summary>
    public List<ConnectorsRow> vertical;
    public List<ConnectorsRow> horizontal;
    public RectTransform verticalParent;
    public RectTransform horizontalParent;

    void Start() {

    }

    /// <summary>
    /// Names are 1-based, so entry [0][0] reads connector_vert_1_1 and connector_vert_1_1 (1). Both
    /// must exist among active scene objects; otherwise GameObject.Find returns null and the next
    /// call throws.
    /// </summary>
    public void FindAndGenerate() {
        for (int i = 0; i < vertical.Count; i++) {
            for (int j = 0; j < vertical[i].column.Count; j++) {
                Debug.Log("connector_vert_" + (i + 1) + "_" + (j + 1) + "");
                GameObject tempParent = GameObject.Find("connector_vert_" + (i + 1) + "_" + (j + 1) + "");
                GameObject tempParent2 = GameObject.Find("connector_vert_" + (i + 1) + "_" + (j + 1) + " (1)");
                // The first object's component is filled and stored; the second object only
                // supplies children.
                ConnectionLines line = tempParent.GetComponent<ConnectionLines>();
                line.chip_chip = FindCorrectRect(tempParent, "c_c");
                line.chip_chip_2 = FindCorrectRect(tempParent2, "c_c");

                line.grid_chip = FindCorrectRect(tempParent, "g_c");
                line.grid_chip_2 = FindCorrectRect(tempParent2, "g_c");

                line.chip_grid = FindCorrectRect(tempParent, "c_g");
                line.chip_grid_2 = FindCorrectRect(tempParent2, "c_g");

                line.grid_grid = FindCorrectRect(tempParent, "g_g");
                line.grid_grid_2 = FindCorrectRect(tempParent2, "g_g");

                vertical[i].column[j] = line;
            }
        }

        for (int i = 0; i < horizontal.Count; i++) {
            for (int j = 0; j < horizontal[i].column.Count; j++) {
                Debug.Log("connector_horiz_" + (i + 1) + "_" + (j + 1) + "");
                GameObject tempParent = GameObject.Find("connector_horiz_" + (i + 1) + "_" + (j + 1) + "");
                GameObject tempParent2 = GameObject.Find("connector_horiz_" + (i + 1) + "_" + (j + 1) + " (1)");
                ConnectionLines line = tempParent.GetComponent<ConnectionLines>();
                line.chip_chip = FindCorrectRect(tempParent, "c_c");
                line.chip_chip_2 = FindCorrectRect(tempParent2, "c_c");

                line.grid_chip = FindCorrectRect(tempParent, "g_c");
                line.grid_chip_2 = FindCorrectRect(tempParent2, "g_c");

                line.chip_grid = FindCorrectRect(tempParent, "c_g");
                line.chip_grid_2 = FindCorrectRect(tempParent2, "c_g");

                line.grid_grid = FindCorrectRect(tempParent, "g_g");
                line.grid_grid_2 = FindCorrectRect(tempParent2, "g_g");

                horizontal[i].column[j] = line;
            }
        }
    }

    /// <summary>
    /// Returns the first object whose name matches exactly, the parent included, or null.
    /// GetComponentsInChildren here skips inactive children, so the variants must be active when
    /// this runs.
    /// </summary>
    GameObject FindCorrectRect(GameObject parent, string name) {
        RectTransform[] rects = parent.GetComponentsInChildren<RectTransform>();
        foreach (var rect in rects) {
            if (rect.gameObject.name.Equals(name)) {
                return rect.gameObject;
            }
        }
        return null;
    }
}

/// <summary>
/// One column or row of segment components, marked serializable so the nested lists show in the
/// inspector.
/// </summary>
[Serializable]
public class ConnectorsRow {
    public List<ConnectionLines> column;
}
