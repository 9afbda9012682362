/// <summary>Steps of the tutorial; Null is the start.</summary>
public enum TutorSceneStep
{
    Null,
    Heal,
    GatlingShot,
    Reload,
    SwitchRocket,
    ShotRocket,
    SwitchPlasma,
    ShotPlasma
}
