/// <summary>
/// One path event of the way back: what appears, how many, the limit, and the waypoint that fires it.
/// </summary>
[System.Serializable]
public class ShooterEvents
{
    public MyEventType eventType;
    public int amount;
    public int limit;
    public int indexPoint;
    public string enemyVoiceFileName;
}
