/*
 * Defines a game's play state as a byte; values start at 1, so the default zero matches no named
 * state.
 */
namespace Close.Data
{
    public enum GameStates : byte { NotPlayed = 1, InProgess = 2, Completed = 3 }
}
