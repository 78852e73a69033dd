/// <summary>
/// Told by GameController when a round starts and when it is lost.
/// </summary>
public interface IGameControllerListener
{
    void OnStartGame(GameMode mode);
    void OnGameOver();
}
