/// <summary>Kinds of obstacle that CollisionDetector tells apart.</summary>
public enum ObstacleType
{
    Simple,
    OffEngines,
    OffAmmo
}
