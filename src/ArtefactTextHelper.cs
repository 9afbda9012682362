/*
 * Asks the Artefact_UI_Info at a given list index to try showing its active text.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ArtefactTextHelper : MonoBehaviour 
{
	public List<Artefact_UI_Info> artefact_UI;


	public void TrySetArtefactTextActive(int artefactNum) 
	{
		artefact_UI [artefactNum].TrySetActiveText ();
	}
}
