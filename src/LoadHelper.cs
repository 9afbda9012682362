/*
 * Only holds a list of puzzle preset objects set in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadHelper : MonoBehaviour
{
    public List<GameObject> puzzlePresets;
}
