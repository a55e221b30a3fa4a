/*
 * Adds a background texture to the font and sprite batch resolved by the text parameters base,
 * loading it from scene.Content after base initialization.
 */
using System;
using Dalderel.Core;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core.Debug;
using Microsoft.Xna.Framework;

namespace Dalderel.LoadingParameters
{
    public class XFrameSpriteBatchTextBoxLoadingParameters : XSpriteBatchTextLoadingParameters, IXTextureLoadingParameters
    {
        #region Constructor
        public Texture2D Texture { get; set; }
        public String BackgroundTextureName { get; set; }
        public XFrameSpriteBatchTextBoxLoadingParameters(String backgroundTextureName, String fontname) :base(fontname)
        {
            BackgroundTextureName = backgroundTextureName;
        }
        /// <summary>
        /// Leaves FontName null through the base parameterless constructor, which selects the
        /// game's default font.
        /// </summary>
        public XFrameSpriteBatchTextBoxLoadingParameters(String backgroundTextureName)
        {
            BackgroundTextureName = backgroundTextureName;
        }
        public override void Initialize(XScene scene)
        {
            base.Initialize(scene);
       
        {

            try
            {
                    Texture = scene.Content.Load<Texture2D>(BackgroundTextureName);
            }
            catch (Exception ex)
            {
                // A failed texture load is logged and replaced by the game's blank texture, so a
                // load exception does not leave Texture unset.
                XConsole.GetConsoleInstance().WriteLine(ex.Message, Color.Red);
                Texture = scene.Game.BlankTexture;
            }
            }
        }
        #endregion Constructor
        #region Properties


        #endregion Properties
        #region Abstraction


        #endregion Abstraction
    }
}
