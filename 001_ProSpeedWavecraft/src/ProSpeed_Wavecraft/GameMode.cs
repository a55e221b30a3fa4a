/*
 * Enumerates the five selectable game modes, from CLASSIC through LEARN.
 */
namespace ProSpeed_Wavecraft
{
    public enum GameMode
    {
        CLASSIC, BENCHMARK, RACE, ELIMINATION, LEARN
    }
}
