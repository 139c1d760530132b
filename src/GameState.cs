/// <summary>
/// The run's state. Begin, Ignition and GameInProgress are the menu before launch under the names
/// some readers use, so they equal WaitingIgnition.
/// </summary>
public enum GameState
{
    WaitingIgnition,
    InCountdown,
    Flying,
    GameOver,

    Begin = WaitingIgnition,
    Ignition = WaitingIgnition,
    GameInProgress = WaitingIgnition,
}
