/*
 * Draws the on-screen thumbsticks from XVirtualThumbsticks with SpriteBatch: a base texture at
 * each active stick centre and a knob shifted by that stick's value. Initialize runs the base
 * initialization first, then loads the three textures from the XTextureLoadingParameters keyed to
 * this control and derives the centring offset from the centre texture. A string extension that
 * formats a byte count through XFileSizeFormatProvider sits alongside.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.Input;
using Dalderel.LoadingParameters;
using System.Xml.Serialization;

namespace Dalderel.XFrame.Helper
{
    public class XFrameVirtualThumbsticksControl : XVirtualThumbsticks, IXDrawable, IXEntity
    {
        public Texture2D RightThumbstickTexture { get; set; }
        public Texture2D LeftThumbstickTexture { get; set; }
        public Texture2D ThumbstickCenterTexture { get; set; }

        #region IXDrawable Members

        public int DrawOderIndex { get; set; }

        private bool _visible = true;
        /// <summary>
        /// Negative half the size of the centre texture, added to every draw position so the base
        /// texture is centred on the touch point.
        /// </summary>
        private Vector2 _centerOffset;
        private Color _backgroundColor = Color.White * .5f;
        private Color _fordergroundColor = Color.White;

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        public void Draw(GameTime gameTime)
        {
            // Each Draw opens and closes its own SpriteBatch batch.
            Scene.Game.SpriteBatch.Begin();

            // A stick is drawn only while its centre has a value.
            if (RightThumbstickCenter != null)
            {
                Scene.Game.SpriteBatch.Draw(ThumbstickCenterTexture, _centerOffset + RightThumbstickCenter.Value,
                                            _backgroundColor);
                // The knob moves by the stick value times half the knob texture's width: a stick
                // of (1, 0) with a 64-pixel-wide texture shifts it 32 pixels right of the offset
                // centre.
                Scene.Game.SpriteBatch.Draw(RightThumbstickTexture,
                                            _centerOffset + RightThumbstickCenter.Value +
                                            RightThumbstick * (float)RightThumbstickTexture.Width / 2f, _fordergroundColor);
            }

            if (LeftThumbstickCenter != null)
            {
                Scene.Game.SpriteBatch.Draw(ThumbstickCenterTexture, _centerOffset + LeftThumbstickCenter.Value, _backgroundColor);
                Scene.Game.SpriteBatch.Draw(LeftThumbstickTexture, _centerOffset + LeftThumbstickCenter.Value + LeftThumbstick * (float)LeftThumbstickTexture.Width / 2f, _fordergroundColor);
            }

            Scene.Game.SpriteBatch.End();
        }

        public override void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            base.Initialize(scene, loadingParameters);
            try
            {
                Scene = scene;
                RightThumbstickTexture = (loadingParameters[this] as XTextureLoadingParameters).Texture;
                LeftThumbstickTexture = (loadingParameters[this] as XTextureLoadingParameters).Texture2;
                ThumbstickCenterTexture = (loadingParameters[this] as XTextureLoadingParameters).Texture3;
                // A 128x96 centre texture gives an offset of (-64, -48).
                _centerOffset = new Vector2(ThumbstickCenterTexture.Width, ThumbstickCenterTexture.Height) / -2f;
            }
            catch (System.Exception ex)
            {
                // If the parameters are missing or of another type, the error is logged and the
                // remaining assignments are skipped.
                XConsole.GetConsoleInstance().WriteLine(ex.Message, Color.Red);
            }
        }

        public Color BackgroundColor
        {
            get { return _backgroundColor; }
            set { _backgroundColor = value; }
        }

        public Color FordergroundColor
        {
            get { return _fordergroundColor; }
            set { _fordergroundColor = value; }
        }

        #endregion
    }
}

namespace Dalderel
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Formats the value with the "fs" format specifier through XFileSizeFormatProvider.
        /// </summary>
        public static string ToFileSize(this long l)
        {
            return string.Format(new XFileSizeFormatProvider(), "{0:fs}", l);
        }
    }
}
