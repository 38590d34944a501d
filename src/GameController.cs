/*
 * Holds the shared game state, which starts as Menu and which input code checks before acting.
 * Completing a level raises the saved level counter in PlayerPrefs and then asks LevelController
 * to slide to the next level.
 */
using UnityEngine;

public class GameController : Singleton<GameController>
{
    public enum GameState
    {
        Play,
        Menu,
        GameEnd,
    }

    GameState m_CurrentGameState = GameState.Menu; // связано с апдейтом игрока, уровней
    public GameState CurrentGameState { get => m_CurrentGameState; set => m_CurrentGameState = value; }
    public void SetLevelComplete()
    {
        LevelComplete();
    }

    private void LevelComplete()
    {
        // The counter must be saved before LevelAnim runs, because LevelAnim reads it to choose
        // the next prefab to spawn.
        PlayerPrefs.SetInt(Constants.PlayerPref_CurrentLevel, PlayerPrefs.GetInt(Constants.PlayerPref_CurrentLevel, 0) + 1);
        LevelController.Instance.LevelAnim();
    }
}
