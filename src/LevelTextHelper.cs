/*
 * Asks the LevelInfo at index levelNum to try showing its text.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelTextHelper : MonoBehaviour 
{
    public LevelInfo[] levelsInfo;

	public void TrySetTextActive(int levelNum)
	{
        levelsInfo[levelNum].TrySetActiveText();
    }
}
