/// <summary>
/// The game's four phases, in the order GameController moves through them.
/// </summary>
public enum GameState
{
    PlayerSelect,
    WaitingForParachute,
    ParachuteFight,
    Falling
}
