namespace Assets.Scripts.Mini_Games.Bridge
{
    /// <summary>Direction of a link between two dots.</summary>
    public enum ConnectionType
    {
        vertical,
        horizontal,
        None
    }
}
