namespace Assets.Scripts.Mini_Games.Bridge
{
    /// <summary>Kind of grid cell pair a link joins.</summary>
    public enum GridType
    {
        c_c,
        c_g,
        g_c,
        g_g
    }
}
