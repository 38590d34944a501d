/*
 * Holds an animator style enum and the PlayerPrefs key for the saved level.
 */
namespace Taltalor.AP {

    public enum ANIMATORSTYLE { fourlegged, flying, bipedal, human, humanRPG, siege };

}

public static class Constants {
    public const string PlayerPref_CurrentLevel = "CurrentLevel";
}
