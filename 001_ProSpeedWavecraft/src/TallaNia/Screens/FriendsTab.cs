/*
 * A tab page that, as shown, holds only a loading indicator, placed at (400, 240) and added to the
 * panel in the constructor.
 */
using Dalderel.XFrame.Container;
using Microsoft.Xna.Framework;
using TallaNia.UI.Container;
using TallaNia.UI.Controls;

namespace TallaNia.Screens
{
    public class FriendsTab : RotatedTab
    {
        readonly LoadingIndicator _loadingIndicator;

        public FriendsTab(int width, int height) : base(width, height)
        {
            _loadingIndicator = new LoadingIndicator(new Vector2(400, 240));
            Add(_loadingIndicator);
        }
    }
}
