/*
 * Runs the bridge puzzle, where dots on a size×size grid are joined along rows or columns by
 * single or double lines until each dot's line count matches its target. CreateChips must run
 * before StartGame, because GeneratePreset instantiates the preset whose DotsContainer Init then
 * reads. Init builds two occupancy grids, where dot cells hold 4 and cells a line passes through
 * hold its count, plus a dot-to-dot count matrix. CheckConnection says whether a pair may be
 * joined, and ConnectTwoDots cycles the pair's count, redraws segments through
 * SwitchLineConnectors and checks for a win. ClearGridLines hides the segments recorded in
 * selectedGrid before a new preset appears.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Assets.Scripts.Mini_Games.Bridge;
using UnityEngine.UI;

public class BridgeMainGame : MonoBehaviour
{
	public GridContainer gridContainer;
	public DotsContainer dotsContainer;
	public List<Dot> dots;
	/// <summary>
	/// Set false in Awake and Init, then set to the outcome of each win check.
	/// </summary>
	public static bool USER_WIN_GAME;

	//Сюда перетащить все пазлы для наборов
	public PresetsList[] presetParts;
	/// <summary>
	/// Instance of the current preset prefab; GeneratePreset destroys and replaces it.
	/// </summary>
	public GameObject tempPreset;
	public Transform chipParent;
	public Text[] timerText;

	/// <summary>
	/// Connector segments currently shown, each with the variant it turned on, so ClearGridLines
	/// can hide exactly those.
	/// </summary>
	private List<GridSelectionNode> selectedGrid;
	/// <summary>
	/// Indexed [x, y]: 4 marks a dot, 1 or 2 a vertical line passing through the cell, 0 an empty
	/// cell.
	/// </summary>
	private int[,] linesV;
	/// <summary>
	/// Same layout for horizontal lines; CheckConnection reads each grid to test crossings by the
	/// other orientation.
	/// </summary>
	private int[,] linesH;
	/// <summary>
	/// Segment objects between cells y and y+1 of column x.
	/// </summary>
	private ConnectionLines[,] verticalConnectors;
	/// <summary>
	/// Segment objects between cells x and x+1 of row y.
	/// </summary>
	private ConnectionLines[,] horizontalConnectors;
	private GameController gameControll;
	public int size = 3;
	/// <summary>
	/// Indexed by positions in dots and kept symmetric.
	/// </summary>
	int[,] connectivityMatrix; //0 - нет соединений, 1 - есть соединения
	// 2 - 2 соединения

	public static BridgeMainGame bridgeMiniGame;

	/// <summary>
	/// Hidden during the first tutorial tip and shown again by the next GeneratePreset.
	/// </summary>
	public GameObject[] offTutorGO;
	private bool tutorMode;

	/// <summary>
	/// One range per puzzle part (0 to 2), indexed by the part number in GeneratePreset; comes from
	/// the inspector or from GenerateLevelBorders.
	/// </summary>
	public List<PuzzleLevelBorder> puzzleLevelBorder;
	public Slider[] puzzlePartIndicators;
	public GameObject borderParent;
	public Color redColor;
	public Color yellowColor;
	public Color greenColor;
	public Image[] hackSystemImages;
	public GameObject artefactIconAndText;
	public GameObject hackText;

	/// <summary>
	/// Registers the static instance. For selected levels above 0 it replaces the inspector ranges
	/// with computed ones; level 0 keeps the inspector list.
	/// </summary>
	private void Awake ()
	{
		bridgeMiniGame = this;
		gameControll = FindObjectOfType<GameController> ();
		USER_WIN_GAME = false;
		if (UI_LevelMenu.CurrentSelectedLevel > 0)
			GenerateLevelBorders ();
	}

	/// <summary>
	/// Builds three ranges, one per puzzle part, from the selected level in bands 0–3, 4–7, 8–12
	/// and 13–16. Example: level 5, part 1 gives 5..12, so GeneratePreset picks an index from 5 to
	/// 11. Levels outside 0–16 keep the defaults 0..1, which always pick index 0.
	/// </summary>
	private void GenerateLevelBorders ()
	{
		puzzleLevelBorder = new List<PuzzleLevelBorder> ();
		for (int i = 0; i < 3; i++) {
			PuzzleLevelBorder levelBorder = new PuzzleLevelBorder ();
			switch (i) {
			case 0:
				switch (UI_LevelMenu.CurrentSelectedLevel) {
				case 0:
				case 1:
				case 2:
				case 3:
					levelBorder.minLevel = 0;
					levelBorder.maxLevel = 6;
					break;
				case 4:
				case 5:
				case 6:
				case 7:
					levelBorder.minLevel = 6;
					levelBorder.maxLevel = 12;
					break;
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
					levelBorder.minLevel = 12;
					levelBorder.maxLevel = 20;
					break;
				case 13:
				case 14:
				case 15:
				case 16:
					levelBorder.minLevel = 20;
					levelBorder.maxLevel = 26;
					break;
				}
				break;
			case 1:
				switch (UI_LevelMenu.CurrentSelectedLevel) {
				case 0:
				case 1:
				case 2:
				case 3:
					levelBorder.minLevel = 0;
					levelBorder.maxLevel = 5;
					break;
				case 4:
				case 5:
				case 6:
				case 7:
					levelBorder.minLevel = 5;
					levelBorder.maxLevel = 12;
					break;
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
					levelBorder.minLevel = 12;
					levelBorder.maxLevel = 18;
					break;
				case 13:
				case 14:
				case 15:
				case 16:
					levelBorder.minLevel = 18;
					levelBorder.maxLevel = 24;
					break;
				}
				break;
			case 2:
				switch (UI_LevelMenu.CurrentSelectedLevel) {
				case 0:
				case 1:
				case 2:
				case 3:
					levelBorder.minLevel = 0;
					levelBorder.maxLevel = 6;
					break;
				case 4:
				case 5:
				case 6:
				case 7:
					levelBorder.minLevel = 6;
					levelBorder.maxLevel = 12;
					break;
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
					levelBorder.minLevel = 12;
					levelBorder.maxLevel = 18;
					break;
				case 13:
				case 14:
				case 15:
				case 16:
					levelBorder.minLevel = 18;
					levelBorder.maxLevel = 24;
					break;
				}
				break;
			}
			puzzleLevelBorder.Add (levelBorder);
		}
	}

	/// <summary>
	/// Needs dotsContainer from an earlier GeneratePreset (through CreateChips), because Init reads
	/// its dots.
	/// </summary>
	public void StartGame ()
	{
		Init (gameControll.miniGameLevel);
	}

	/// <summary>
	/// Tints the hack indicators green while the Hacker artifact is selected and unused, and yellow
	/// otherwise, keeping each image's own alpha. It then loads the preset for the current puzzle
	/// part.
	/// </summary>
	public void CreateChips ()
	{
		if (ArtifactsController.selectedArtifact == (int)ArtefactType.Hacker && !ArtifactsController.artefactUsed) {
			for (int i = 0; i < hackSystemImages.Length; i++) {
				hackSystemImages [i].color = new Color (greenColor.r, greenColor.g, greenColor.b, hackSystemImages [i].color.a);
			}
			hackText.SetActive (false);
			artefactIconAndText.SetActive (true);
		} else {
			for (int i = 0; i < hackSystemImages.Length; i++) {
				hackSystemImages [i].color = new Color (yellowColor.r, yellowColor.g, yellowColor.b, hackSystemImages [i].color.a);
			}
			hackText.SetActive (true);
			artefactIconAndText.SetActive (false);
		}
		GeneratePreset (gameControll.miniGameLevel);
	}

	/// <summary>
	/// Replaces the current preset with a random prefab for the given part. Restarts the timer with
	/// the preset's time plus the additional-time ability level.
	/// </summary>
	public void GeneratePreset (int puzzlePart)
	{
		if (tempPreset != null)
			Destroy (tempPreset);

		// Hides the segments of the previous layout; only Init resets the occupancy grids.
		ClearGridLines ();

		// The upper bound is exclusive, so maxLevel must not exceed the number of presets for the
		// part.
		int preset = UnityEngine.Random.Range (puzzleLevelBorder [puzzlePart].minLevel, puzzleLevelBorder [puzzlePart].maxLevel);
		tempPreset = Instantiate (presetParts [puzzlePart].presets [preset]);
		dotsContainer = tempPreset.GetComponent<DotsContainer> ();
		tempPreset.transform.position = transform.position;
		tempPreset.transform.SetParent (chipParent);
		// Leaving tutor mode restores the objects that OffTimerAndButton hid.
		if (tutorMode) {
			OnTimerAndButton ();
		}
		UI_Game_Bridge.GetInstance ().InitTimer (dotsContainer.time + GlobalPointManager.GetAbilityLevel (AbilityType.PuzzleAdditionalTime));
	}

	/// <summary>
	/// Resets per-round state for the loaded preset: a fresh dot list and grids, labels showing
	/// weight/target, and connector objects copied from gridContainer. Dot cells are marked with 4
	/// in both grids, so lines treat them as endpoints and obstacles.
	/// </summary>
	private void Init (int level)
	{
		USER_WIN_GAME = false;
		ShowTutorTips (level);
		dots = new List<Dot> ();
		linesV = new int[size, size];
		linesH = new int[size, size];
		// Each column has size-1 segments between its size cells; the horizontal array is the
		// transpose.
		verticalConnectors = new ConnectionLines[size, size - 1];
		horizontalConnectors = new ConnectionLines[size - 1, size];
		selectedGrid = new List<GridSelectionNode> ();
		for (int i = 0; i < dotsContainer.dots.Count; i++) {
			// ConnectTwoDots finds dots by reference, so callers must pass these same Dot
			// instances.
			dots.Add (dotsContainer.dots [i].dot);
			dotsContainer.dots [i].text.text = dotsContainer.dots [i].dot.weight + "/" + dotsContainer.dots [i].dot.rightWeigth;
		}
		for (int i = 0; i < gridContainer.vertical.Count; i++) {
			for (int j = 0; j < gridContainer.vertical [i].column.Count; j++) {
				verticalConnectors [i, j] = gridContainer.vertical [i].column [j];
			}
		}
		for (int i = 0; i < gridContainer.horizontal.Count; i++) {
			for (int j = 0; j < gridContainer.horizontal [i].column.Count; j++) {
				horizontalConnectors [i, j] = gridContainer.horizontal [i].column [j];
			}
		}
		connectivityMatrix = new int[dots.Count, dots.Count];

		for (int i = 0; i < dots.Count; i++) {
			// The value 4 differs from line counts 1 and 2, so ConnectTwoDots can tell dot ends
			// from pass-through cells.
			linesV [dots [i].x, dots [i].y] = 4;
			linesH [dots [i].x, dots [i].y] = 4;
		}
	}

	/// <summary>
	/// Tips play only in one scene, checked by name; the first tip also hides the timer and
	/// buttons.
	/// </summary>
	private void ShowTutorTips (int level)
	{
		if (Application.loadedLevelName.Equals ("test 0")) {
			switch (level) {
			case 0:
				GetComponent<Animation> ().PlayQueued ("ShowTip1");
				OffTimerAndButton ();
				break;
			case 1:
				GetComponent<Animation> ().PlayQueued ("ShowTip2");
				break;
			case 2:
				break;
			}
		}
	}

	private void OffTimerAndButton ()
	{
		tutorMode = true;
		foreach (GameObject go in offTutorGO) {
			go.SetActive (false);
		}
	}

	private void OnTimerAndButton ()
	{
		tutorMode = false;
		foreach (GameObject go in offTutorGO) {
			go.SetActive (true);
		}
	}

	/// <summary>
	/// Allows a pair only if they share a column or row and no cell strictly between them is
	/// occupied in the other orientation's grid, by a crossing line or a dot. Example: dots at
	/// (1,0) and (1,2) are tested against linesH[1,1]. Adjacent dots have no cells between them and
	/// always pass.
	/// </summary>
	public bool CheckConnection (Dot dot1, Dot dot2)
	{
		bool result = true;
		ConnectionType type = FindConnectionType (dot1, dot2);
		int min = 0;
		int max = 0;
		switch (type) {
		case ConnectionType.vertical:
			min = Mathf.Min (dot2.y, dot1.y);
			max = Mathf.Max (dot2.y, dot1.y);
			if (max - min > 1) {
				for (int i = min + 1; i < max; i++) {
					if (linesH [dot1.x, i] > 0) {
						result = false;
						break;
					}
				}
			}
			break;
		case ConnectionType.horizontal:
			min = Mathf.Min (dot2.x, dot1.x);
			max = Mathf.Max (dot2.x, dot1.x);
			if (max - min > 1) {
				for (int i = min + 1; i < max; i++) {
					if (linesV [i, dot1.y] > 0) {
						result = false;
						break;
					}
				}
			}
			break;
		case ConnectionType.None:
			result = false;
			break;
		}
		return result;
	}

	/// <summary>
	/// Cycles the pair's line count 0→1→2→0 and changes both dots' weights by +1, +1 and then -2,
	/// so three calls bring them back to the start. Writes the new count into the cells between the
	/// dots, redraws each segment, checks for a win and returns the new count.
	/// </summary>
	public int ConnectTwoDots (Dot dot1, Dot dot2)
	{
		ConnectionType type = FindConnectionType (dot1, dot2);
		int d1 = dots.IndexOf (dot1);
		int d2 = dots.IndexOf (dot2);
		int previosValue = connectivityMatrix [d1, d2];
		int weight = 0;
		switch (previosValue) {
		case 0:
		case 1:
			weight = 1;
			break;
		case 2:
			weight = -2;
			break;
		}
		dots [d1].weight += weight;
		dots [d2].weight += weight;
		// Example: a previous count of 2 gives weight -2 and a new count of 0, which clears the
		// line.
		previosValue = (previosValue + 1) % 3;
		connectivityMatrix [d1, d2] = previosValue;
		connectivityMatrix [d2, d1] = previosValue;

		int min = 0;
		int max = 0;
		switch (type) {
		case ConnectionType.vertical:
			min = Mathf.Min (dot2.y, dot1.y);
			max = Mathf.Max (dot2.y, dot1.y);
			// Only interior cells are written; the endpoint cells keep 4.
			for (int i = min + 1; i < max; i++) {
				linesV [dot1.x, i] = previosValue;
			}
			//switch connectors
			for (int i = min; i < max; i++) {
				bool firstChip = linesV [dot1.x, i] == 4;
				bool secondChip = linesV [dot1.x, i + 1] == 4;
				GridType gridType = FindGridType (firstChip, secondChip);

				SwitchLineConnectors (dot1.x, i, previosValue, type, gridType);
			}
			break;
		case ConnectionType.horizontal:
			min = Mathf.Min (dot2.x, dot1.x);
			max = Mathf.Max (dot2.x, dot1.x);
			for (int i = min + 1; i < max; i++) {
				linesH [i, dot1.y] = previosValue;
			}

			//switch connectors
			for (int i = min; i < max; i++) {
				bool firstChip = linesH [i, dot1.y] == 4;
				bool secondChip = linesH [i + 1, dot1.y] == 4;
				GridType gridType = FindGridType (firstChip, secondChip);

				SwitchLineConnectors (i, dot1.y, previosValue, type, gridType);
			}
			break;
		// No line is drawn here, but the count and weights above still change.
		case ConnectionType.None:
			break;
		}

		CheckForWin ();
		return previosValue;
	}

	/// <summary>
	/// Win requires every dot's weight to equal its target; with no dots the result is true.
	/// </summary>
	void CheckForWin ()
	{
		bool result = true;
		for (int i = 0; i < dots.Count; i++) {
			if (dots [i].weight != dots [i].rightWeigth) {
				result = false;
				break;
			}
		}
		ReallyWinMiniGamePart (result);
	}

	/// <summary>
	/// Stores the result, so a later failed check sets the flag back to false. On a win it fills
	/// the current part's indicator and turns it green, tints every border image green when part 2
	/// is won, and then reports to GameController.
	/// </summary>
	public void ReallyWinMiniGamePart (bool win)
	{
		USER_WIN_GAME = win;
		if (USER_WIN_GAME) {
			puzzlePartIndicators [gameControll.miniGameLevel].value = puzzlePartIndicators [gameControll.miniGameLevel].maxValue;
			puzzlePartIndicators [gameControll.miniGameLevel].fillRect.GetComponent<Image> ().color = greenColor;
			if (gameControll.miniGameLevel == 2) {
				Image[] images = borderParent.GetComponentsInChildren<Image> ();
				foreach (var item in images) {
					item.color = greenColor;
				}
			}
			gameControll.WinMiniGame ();
		}
	}

	/// <summary>
	/// A value of 0 drops one recorded node for this segment and hides all eight variants. A value
	/// of 1 or 2 records a node and shows the single or double variant that matches which ends are
	/// chips.
	/// </summary>
	void SwitchLineConnectors (int x, int y, int currentValue, ConnectionType connectionType, GridType gridType)
	{
		switch (connectionType) {
		case ConnectionType.vertical:
			switch (currentValue) {
			case 0:
				// Matches the first node at this position and orientation; FindIndex returns -1
				// when none is recorded.
				int index = selectedGrid.FindIndex (node => node.x == x && node.y == y && connectionType == node.connectionType);
				if (index != -1)
					selectedGrid.RemoveAt (index);
				verticalConnectors [x, y].chip_chip.SetActive (false);
				verticalConnectors [x, y].chip_grid.SetActive (false);
				verticalConnectors [x, y].grid_chip.SetActive (false);
				verticalConnectors [x, y].grid_grid.SetActive (false);
				verticalConnectors [x, y].chip_chip_2.SetActive (false);
				verticalConnectors [x, y].chip_grid_2.SetActive (false);
				verticalConnectors [x, y].grid_chip_2.SetActive (false);
				verticalConnectors [x, y].grid_grid_2.SetActive (false);
				break;
			case 1:
				selectedGrid.Add (new GridSelectionNode (x, y, currentValue, connectionType, gridType));
				switch (gridType) {
				case GridType.c_c:
					verticalConnectors [x, y].chip_chip.SetActive (true);
					break;
				case GridType.c_g:
					verticalConnectors [x, y].chip_grid.SetActive (true);
					break;
				case GridType.g_c:
					verticalConnectors [x, y].grid_chip.SetActive (true);
					break;
				case GridType.g_g:
					verticalConnectors [x, y].grid_grid.SetActive (true);
					break;
				}
				break;
			case 2:
				selectedGrid.Add (new GridSelectionNode (x, y, currentValue, connectionType, gridType));
				switch (gridType) {
				case GridType.c_c:
					verticalConnectors [x, y].chip_chip_2.SetActive (true);
					break;
				case GridType.c_g:
					verticalConnectors [x, y].chip_grid_2.SetActive (true);
					break;
				case GridType.g_c:
					verticalConnectors [x, y].grid_chip_2.SetActive (true);
					break;
				case GridType.g_g:
					verticalConnectors [x, y].grid_grid_2.SetActive (true);
					break;
				}
				break;
			}
			break;
		case ConnectionType.horizontal:
			switch (currentValue) {
			case 0:
				int index = selectedGrid.FindIndex (node => node.x == x && node.y == y && connectionType == node.connectionType);
				if (index != -1)
					selectedGrid.RemoveAt (index);
				horizontalConnectors [x, y].chip_chip.SetActive (false);
				horizontalConnectors [x, y].chip_grid.SetActive (false);
				horizontalConnectors [x, y].grid_chip.SetActive (false);
				horizontalConnectors [x, y].grid_grid.SetActive (false);
				horizontalConnectors [x, y].chip_chip_2.SetActive (false);
				horizontalConnectors [x, y].chip_grid_2.SetActive (false);
				horizontalConnectors [x, y].grid_chip_2.SetActive (false);
				horizontalConnectors [x, y].grid_grid_2.SetActive (false);
				break;
			case 1:
				selectedGrid.Add (new GridSelectionNode (x, y, currentValue, connectionType, gridType));
				switch (gridType) {
				case GridType.c_c:
					horizontalConnectors [x, y].chip_chip.SetActive (true);
					break;
				case GridType.c_g:
					horizontalConnectors [x, y].chip_grid.SetActive (true);
					break;
				case GridType.g_c:
					horizontalConnectors [x, y].grid_chip.SetActive (true);
					break;
				case GridType.g_g:
					horizontalConnectors [x, y].grid_grid.SetActive (true);
					break;
				}
				break;
			case 2:
				selectedGrid.Add (new GridSelectionNode (x, y, currentValue, connectionType, gridType));
				switch (gridType) {
				case GridType.c_c:
					horizontalConnectors [x, y].chip_chip_2.SetActive (true);
					break;
				case GridType.c_g:
					horizontalConnectors [x, y].chip_grid_2.SetActive (true);
					break;
				case GridType.g_c:
					horizontalConnectors [x, y].grid_chip_2.SetActive (true);
					break;
				case GridType.g_g:
					horizontalConnectors [x, y].grid_grid_2.SetActive (true);
					break;
				}
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Hides only the variant each recorded node turned on. selectedGrid is null before the first
	/// Init, hence the check.
	/// </summary>
	private void ClearGridLines ()
	{
		if (selectedGrid != null) foreach (GridSelectionNode node in selectedGrid) {
				int x = node.x;
				int y = node.y;
				switch (node.connectionType) {
				case ConnectionType.vertical:
					switch (node.currentValue) {
					case 1:
						switch (node.gridType) {
						case GridType.c_c:
							verticalConnectors [x, y].chip_chip.SetActive (false);
							break;
						case GridType.c_g:
							verticalConnectors [x, y].chip_grid.SetActive (false);
							break;
						case GridType.g_c:
							verticalConnectors [x, y].grid_chip.SetActive (false);
							break;
						case GridType.g_g:
							verticalConnectors [x, y].grid_grid.SetActive (false);
							break;
						}
						break;
					case 2:
						switch (node.gridType) {
						case GridType.c_c:
							verticalConnectors [x, y].chip_chip_2.SetActive (false);
							break;
						case GridType.c_g:
							verticalConnectors [x, y].chip_grid_2.SetActive (false);
							break;
						case GridType.g_c:
							verticalConnectors [x, y].grid_chip_2.SetActive (false);
							break;
						case GridType.g_g:
							verticalConnectors [x, y].grid_grid_2.SetActive (false);
							break;
						}
						break;
					}
					break;
				case ConnectionType.horizontal:
					switch (node.currentValue) {
					case 1:
						switch (node.gridType) {
						case GridType.c_c:
							horizontalConnectors [x, y].chip_chip.SetActive (false);
							break;
						case GridType.c_g:
							horizontalConnectors [x, y].chip_grid.SetActive (false);
							break;
						case GridType.g_c:
							horizontalConnectors [x, y].grid_chip.SetActive (false);
							break;
						case GridType.g_g:
							horizontalConnectors [x, y].grid_grid.SetActive (false);
							break;
						}
						break;
					case 2:
						switch (node.gridType) {
						case GridType.c_c:
							horizontalConnectors [x, y].chip_chip_2.SetActive (false);
							break;
						case GridType.c_g:
							horizontalConnectors [x, y].chip_grid_2.SetActive (false);
							break;
						case GridType.g_c:
							horizontalConnectors [x, y].grid_chip_2.SetActive (false);
							break;
						case GridType.g_g:
							horizontalConnectors [x, y].grid_grid_2.SetActive (false);
							break;
						}
						break;
					}
					break;
				}
			}
	}

	/// <summary>
	/// A shared x means vertical and a shared y means horizontal. If both match, meaning the same
	/// cell, the later test makes the result horizontal. The result is None when neither matches.
	/// </summary>
	ConnectionType FindConnectionType (Dot dot1, Dot dot2)
	{
		ConnectionType type = ConnectionType.None;
		if (dot1.x == dot2.x) {
			type = ConnectionType.vertical;
		} 
		if (dot1.y == dot2.y) {
			type = ConnectionType.horizontal;
		}
		return type;
	}

	/// <summary>
	/// The letters give the ends in order: c for a dot cell, g for a plain grid cell.
	/// </summary>
	GridType FindGridType (bool firstIsChip, bool secondIsChip)
	{
		GridType type = GridType.c_c;
		if (firstIsChip && secondIsChip) {
			type = GridType.c_c;
		}
		if (firstIsChip && !secondIsChip) {
			type = GridType.c_g;
		}
		if (!firstIsChip && secondIsChip) {
			type = GridType.g_c;
		}
		if (!firstIsChip && !secondIsChip) {
			type = GridType.g_g;
		}
		return type;
	}
}
/// <summary>
/// A dot's grid cell, its current line count (weight, changed by ConnectTwoDots) and its target
/// (rightWeigth); the puzzle is solved when each weight equals its target.
/// </summary>
[System.Serializable]
public class Dot
{
	public int x;
	public int y;
	public int weight;
	public int rightWeigth;
}
