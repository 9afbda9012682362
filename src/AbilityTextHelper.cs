/*
 * Asks the AbilityInfo at a given list index to try showing its active text.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class AbilityTextHelper : MonoBehaviour 
{
	public List<AbilityInfo> abilityInfo;


	public void TrySetAbilityTextActive(int abilityNum) 
	{
		abilityInfo [abilityNum].TrySetActiveText ();
	}
}
