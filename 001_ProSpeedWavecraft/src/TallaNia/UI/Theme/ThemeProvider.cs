/*
 * Builds a new default Theme on each call: highlight and foreground share one color, and the list
 * colors are white and gray multiplied by 0.5. BackgroundColor is left unset.
 */
using Microsoft.Xna.Framework;

namespace TallaNia.UI.Theme
{
    public static class ThemeProvider
    {
        /// <summary>
        /// Creates the default theme
        /// </summary>
        /// <returns></returns>
        public static Theme GetTheme()
        {
            Theme theme = new Theme();

            theme.HighlightColor = Color.FromNonPremultiplied(255, 96, 0, 255);
            theme.FordergroundColor = Color.FromNonPremultiplied(255, 96, 0, 255);

            // Multiplying a Color scales all four channels, alpha included, so these become
            // half-transparent shades.
            theme.ListItemColor1 = Color.White * 0.5f;
            theme.ListItemColor2 = Color.Gray * 0.5f;
            theme.PolygonTransparency = 0.85f;

            return theme;
        }
    }
}
