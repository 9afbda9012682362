using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// What a level scene sets for its flight: length, kind of scene, paths, hazards and path events.
/// </summary>
public class SceneSettings : MonoBehaviour
{
    public float Distance;
    public bool tutorScene;
    public bool bossFight;
    public bool TEST_startFromEnd;

    public SWS.PathManager path;
    public SWS.PathManager testPathBack;

    public GameObject Mines;
    public GameObject Turrets;
    public GameObject Barries;
    public GameObject HP;

    public List<ShooterEvents> eventList;
    public List<EnentUnit> eventUnits;

    public GameObject trap;
    public GameObject VaultAnimController;
    public Transform VaultPoint;
    public GameObject portal;
    public GameObject portalDestroyed;
}
