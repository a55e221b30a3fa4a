/*
 * Extends the font and sprite batch setup of the text parameters with a background texture and a
 * toggle texture, loaded after the base has resolved its font. The textures are read from
 * scene.Content directly, not through the ContentManager property.
 */
using System;
using Dalderel.Core;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core.Debug;
using Microsoft.Xna.Framework;

namespace Dalderel.LoadingParameters
{
    public class XFrameSpriteBatchListBoxLoadingParameters : XSpriteBatchTextLoadingParameters, IXTextureLoadingParameters
    {
        public Texture2D Texture { get; set; }
        public Texture2D Texture2 { get; set; }
        public String BackgroundTextureName { get; set; }
        public String ToggleTextureName { get; set; }
        public XFrameSpriteBatchListBoxLoadingParameters(String backgroundTextureName,String toggleTextureName, String fontname) :base(fontname)
        {
            BackgroundTextureName = backgroundTextureName;
            ToggleTextureName = toggleTextureName;
        }
        /// <summary>
        /// Uses the base parameterless constructor, so FontName is null and the base falls back to
        /// the game's default font.
        /// </summary>
        public XFrameSpriteBatchListBoxLoadingParameters(String backgroundTextureName, String toggleTextureName)
        {
            BackgroundTextureName = backgroundTextureName;
            ToggleTextureName = toggleTextureName;
        }
        public override void Initialize(XScene scene)
        {
            base.Initialize(scene);
            {
                try
                {
                    Texture = scene.Content.Load<Texture2D>(BackgroundTextureName);
                    Texture2 = scene.Content.Load<Texture2D>(ToggleTextureName);
                }
                catch (Exception ex)
                {
                    // If either load throws, both textures are replaced by the game's blank
                    // texture, even one that had already loaded.
                    XConsole.GetConsoleInstance().WriteLine(ex.Message, Color.Red);
                    Texture = scene.Game.BlankTexture;
                    Texture2 = scene.Game.BlankTexture;
                }
            }
        }//Initialise
    }//class
}
