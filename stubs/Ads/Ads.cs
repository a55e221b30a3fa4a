// Plain stand-in for the two ad services (pubCenter's Microsoft.Advertising and AdDuplex.Xna): the
// components hold what the game sets on them; no ad is ever served or drawn.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Advertising
{
    public class AdErrorEventArgs : EventArgs
    {
    }
}

namespace Microsoft.Advertising.Mobile.Xna
{
    public class DrawableAd
    {
        public event EventHandler<AdErrorEventArgs> ErrorOccurred;
        public event EventHandler AdRefreshed;

        public Rectangle DisplayRectangle { get; set; }
        public string Keywords { get; set; }
        public bool Visible { get; set; }
        public bool BorderEnabled { get; set; }
        public Color BorderColor { get; set; }
        public bool DropShadowEnabled { get; set; }
        public double LocationLatitude { get; set; }
        public double LocationLongitude { get; set; }
    }

    public class AdGameComponent : DrawableGameComponent
    {
        private AdGameComponent(Game game)
            : base(game)
        {
        }

        public static AdGameComponent Current { get; private set; }

        public string CountryOrRegion { get; set; }
        public string PostalCode { get; set; }

        public static void Initialize(Game game, string applicationId)
        {
            Current = new AdGameComponent(game);
        }

        /// <summary>
        /// No ad is requested and AdRefreshed never fires, unlike pubCenter, which fetches ads.
        /// </summary>
        public DrawableAd CreateAd(string adUnitId, Rectangle displayRectangle, bool autoRefreshEnabled)
        {
            return new DrawableAd { DisplayRectangle = displayRectangle };
        }
    }
}

namespace AdDuplex.Xna
{
    public class AdManager
    {
        public AdManager(Game game, string applicationId)
        {
        }

        public void LoadContent()
        {
        }

        public void Update(GameTime gameTime)
        {
        }

        /// <summary>
        /// Draws nothing here, unlike AdDuplex, which draws its served ad.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Vector2 position)
        {
        }
    }
}
