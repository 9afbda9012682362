/*
 * Serializable data holders for the bridge puzzle: a record of one shown connector segment, an
 * index range for picking a preset, and the preset prefabs of one puzzle part.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Mini_Games.Bridge {
    [Serializable]
    public class GridSelectionNode {
        public int x;
        public int y;
        public int currentValue;
        public ConnectionType connectionType;
        public GridType gridType;

        public GridSelectionNode(int x, int y, int currentValue, ConnectionType connectionType, GridType gridType) {
            this.x = x;
            this.y = y;
            this.currentValue = currentValue;
            this.connectionType = connectionType;
            this.gridType = gridType;
        }
    }

    [Serializable]
    public class PuzzleLevelBorder {
        /// <summary>
        /// Used as Random.Range bounds, so minLevel is inclusive and maxLevel exclusive.
        /// </summary>
        public int minLevel = 0;
        public int maxLevel = 1;
    }

	[Serializable]
	public class PresetsList {
		public GameObject[] presets;
	}
}
