/*
 * Covers the whole viewport with a texture, for example a post-processing render target, combined with
 * the frame beneath it; nothing is drawn until a texture is set.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;

namespace Dalderel.Entities.ScreenSpace
{
    public class XFullscreenRect : IXDrawable
    {
        private bool _visible = true;

        public Texture2D Texture { get; set; }

        public XScene Scene { get; set; }

        public int InitializeOderIndex { get; private set; }

        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            Scene = scene;
        }

        public void Unload()
        {
        }

        public int DrawOderIndex { get; set; }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        public void Draw(GameTime gameTime)
        {
            if (Texture == null)
                return;
            Scene.Game.SpriteBatch.Begin(SpriteSortMode.Deferred, XBlendStates.combineFinalResult);
            Scene.Game.SpriteBatch.Draw(Texture, Scene.Game.GraphicsDevice.Viewport.Bounds, Color.White);
            Scene.Game.SpriteBatch.End();
        }
    }
}
