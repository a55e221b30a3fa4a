/*
 * Menu entry preset of AnimatedTextButton: every constructor forwards its arguments to the
 * matching base constructor and then picks QuickSelect for selection with slide-in and slide-out.
 */
using Microsoft.Xna.Framework;
using TallaNia.UI.Theme;

namespace TallaNia.UI.Controls
{
    public class MenuItem : AnimatedTextButton
    {
        /// <summary>
        /// Styles set here overwrite the base defaults and remain changeable, because each Start
        /// method reads them when it runs.
        /// </summary>
        public MenuItem(string text)
            : base(text)
        {
            SelectionAnimationStyle = AnimationStyle.QuickSelect;
            AppereanceAnimationStyle = AnimationStyle.SlideIn;
            DisappereanceAnimationStyle = AnimationStyle.SlideOut;
        }

        public MenuItem(string text, Vector2 position)
            : base(text, position)
        {
            SelectionAnimationStyle = AnimationStyle.QuickSelect;
            AppereanceAnimationStyle = AnimationStyle.SlideIn;
            DisappereanceAnimationStyle = AnimationStyle.SlideOut;
        }

        /// <summary>
        /// The float is scaled by the base constructor into the appear offset, as in
        /// AnimatedTextButton.
        /// </summary>
        public MenuItem(string text, float appereancePositionOffset)
            : base(text, appereancePositionOffset)
        {
            SelectionAnimationStyle = AnimationStyle.QuickSelect;
            AppereanceAnimationStyle = AnimationStyle.SlideIn;
            DisappereanceAnimationStyle = AnimationStyle.SlideOut;
        }

        public MenuItem(string text, Vector2 position, float appereancePositionOffset)
            : base(text, position, appereancePositionOffset)
        {
            SelectionAnimationStyle = AnimationStyle.QuickSelect;
            AppereanceAnimationStyle = AnimationStyle.SlideIn;
            DisappereanceAnimationStyle = AnimationStyle.SlideOut;
        }
    }
}
