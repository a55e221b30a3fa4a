/*
 * Resolves the font and sprite batch a text element draws with. It is also the base that the
 * framed text box and list box parameters extend through the virtual Initialize. Values assigned
 * before Initialize are kept, and anything still missing falls back to the game's shared font or
 * sprite batch.
 */
using System;
using Dalderel.Core;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core.Debug;

namespace Dalderel.LoadingParameters
{
    public class XSpriteBatchTextLoadingParameters : IXLoadingParameters
    {
        #region Constructor
        public XSpriteBatchTextLoadingParameters()
        {
            FontName = null;
        }

        public XSpriteBatchTextLoadingParameters(String fontName)
        {
            FontName = fontName;
        }
        #endregion Constructor
        #region Properties
        public String FontName { get; set; }
        public SpriteFont SpriteFont { get; set; }
        public SpriteBatch SpriteBatch { get; set; }
        #endregion Properties
        #region Abstraction
        public void Dispose()
        {
        }

        public virtual void Initialize(XScene scene)
        {
            XContentManager contentManager = ContentManager ?? scene.Content;
            try
            {
                // An empty or null FontName selects the game's default font. Any other name is
                // loaded through the ContentManager property or, if that is unset, through
                // scene.Content.
                if (SpriteFont == null )
                {
                    if (String.IsNullOrEmpty(FontName))
                    {
                        SpriteFont = scene.Game.Font;
                    }
                    else
                    {
                            SpriteFont = contentManager.Load<SpriteFont>(FontName);
                    }
                }
                if (SpriteBatch == null)
                {
                    SpriteBatch = scene.Game.SpriteBatch;
                }
            }
            catch (Exception ex)
            {
                // On a load failure the error is logged and the same fallbacks are applied, so a
                // bad font name degrades to the game's default font instead of failing.
                XConsole.GetConsoleInstance().WriteLine(ex.Message, Microsoft.Xna.Framework.Color.Red);
                if (SpriteFont == null)
                {
                    SpriteFont = scene.Game.Font;
                }
                if (SpriteBatch == null)
                {
                    SpriteBatch = scene.Game.SpriteBatch;
                }
            }
        }

        public XContentManager ContentManager { get; set; }
        #endregion Abstraction
    }
}
