/*
 * Two button states, each covering both the finished and the in-progress transition.
 */
namespace ProSpeed_Wavecraft.UI.Controls
{
    public enum GameButtonState
    {
        AppearedOrAppearing,
        DisappearedOrDisappearing
    }
}
