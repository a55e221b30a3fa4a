/*
 * Menu line preset of AnimatedTextButton: each constructor forwards its arguments to the matching
 * base constructor, then applies the same QuickSelect, slide-in and slide-out styles plus fixed
 * draw order, input order, input handling and color settings.
 */
using Microsoft.Xna.Framework;
using TallaNia.UI.Theme;

namespace TallaNia.UI.Controls
{
    public class MenuLineItem : AnimatedTextButton
    {
        public MenuLineItem(string text)
            : base(text)
        {
            SelectionAnimationStyle = AnimationStyle.QuickSelect;
            AppereanceAnimationStyle = AnimationStyle.SlideIn;
            DisappereanceAnimationStyle = AnimationStyle.SlideOut;

            // DrawOderIndex and InputUpdateOderIndex are the same fixed values in all four
            // constructors; any change must be repeated in each.
            DrawOderIndex = 1000;
            // Opaque white, which equals the base default; the DefaultColor setter also assigns
            // Color immediately.
            DefaultColor = Color.FromNonPremultiplied(255, 255, 255, 255);
            InputUpdateOderIndex = -10000;
            StopFurtherInputHandling = true;
            // Matches the base default; kept true so an OnSelected handler may start another
            // appear or selection animation, and a disappear may cut a running selection short.
            DisappearAfterSelection = true;
        }

        public MenuLineItem(string text, Vector2 position)
            : base(text, position)
        {
            SelectionAnimationStyle = AnimationStyle.QuickSelect;
            AppereanceAnimationStyle = AnimationStyle.SlideIn;
            DisappereanceAnimationStyle = AnimationStyle.SlideOut;

            DrawOderIndex = 1000;
            DefaultColor = Color.FromNonPremultiplied(255, 255, 255, 255);
            InputUpdateOderIndex = -10000;
            StopFurtherInputHandling = true;
            DisappearAfterSelection = true;
        }

        public MenuLineItem(string text, float appereancePositionOffset)
            : base(text, appereancePositionOffset)
        {
            SelectionAnimationStyle = AnimationStyle.QuickSelect;
            AppereanceAnimationStyle = AnimationStyle.SlideIn;
            DisappereanceAnimationStyle = AnimationStyle.SlideOut;

            DrawOderIndex = 1000;
            DefaultColor = Color.FromNonPremultiplied(255, 255, 255, 255);
            InputUpdateOderIndex = -10000;
            StopFurtherInputHandling = true;
            DisappearAfterSelection = true;
        }

        public MenuLineItem(string text, Vector2 position, float appereancePositionOffset)
            : base(text, position, appereancePositionOffset)
        {
            SelectionAnimationStyle = AnimationStyle.QuickSelect;
            AppereanceAnimationStyle = AnimationStyle.SlideIn;
            DisappereanceAnimationStyle = AnimationStyle.SlideOut;

            DrawOderIndex = 1000;
            DefaultColor = Color.FromNonPremultiplied(255, 255, 255, 255);
            InputUpdateOderIndex = -10000;
            StopFurtherInputHandling = true;
            DisappearAfterSelection = true;
        }
    }
}
