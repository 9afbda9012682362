// Stand-in for the VR portal SDK: its camera rig and its gaze input module.
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The portal's camera rig; vrCamera is the headset camera, null when no rig is in the scene.
/// </summary>
public static class SyranexController
{
    public static Camera vrCamera;
}

/// <summary>
/// The portal's gaze input module for the event system.
/// </summary>
public class VRInputModule : BaseInputModule
{
}
