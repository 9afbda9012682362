/// <summary>Voice lines that SoundController plays.</summary>
public enum VoiceType
{
    /// <summary>
    /// Members take the values 0 upward in this order, so inserting one shifts every later value.
    /// </summary>
    BombDetected,
    LowHP,
    LowTime,
    Weapon1,
    Weapon2,
    Weapon3,
    FailMiniGame,
    VailtConnection,
    Captain,
    AutoPilot,
    BruteForceVault,
    Choose_Your_Level,
    UseArtefact4
}
