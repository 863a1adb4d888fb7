/// <summary>
/// Screens of the game; GameR.gameState holds the current one, starting at MENU.
/// </summary>
public enum GameState { MENU, STORE, GAMEPLAY, PAUSE, QGAMEOVER, EXIT }

public class GameR
{
    public static GameState gameState = GameState.MENU;
}
