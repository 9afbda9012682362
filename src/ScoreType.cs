/// <summary>Kinds of score that ScoreManager adds up.</summary>
public enum ScoreType
{
    Agility,
    Enemy,
    HP,
    Puzzle,
    PuzzleTime,
    Traps
}
