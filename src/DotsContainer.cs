/*
 * Preset root listing its dots and base timer value, read by BridgeMainGame.
 */
using UnityEngine;
using System.Collections.Generic;

public class DotsContainer : MonoBehaviour {
    public List<DotGO> dots;
    public int time = -1;
}
