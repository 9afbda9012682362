/// <summary>Kinds of path event that MoveShip generates.</summary>
public enum MyEventType
{
    Drone,
    Defender,
    Turtle,
    Invisible,
    Sniper,
    Capitan,
    Boss,
    EnemyVoice
}
