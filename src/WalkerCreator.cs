using UnityEngine;

/// <summary>
/// Tells which kind of hangar scene this is: the menu or a briefing.
/// </summary>
public class WalkerCreator : MonoBehaviour
{
    public bool menu;
    public bool briefing;
}
