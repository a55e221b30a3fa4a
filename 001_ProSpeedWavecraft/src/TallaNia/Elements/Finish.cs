/*
 * Finish-line model that, once loaded, swaps in a default-lit textured effect. It picks the
 * texture's mip level from the texture quality setting and applies the scene's lighting transform
 * to that effect.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Dalderel;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.Entities;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;

namespace TallaNia.Elements
{
    public class Finish : XModel
    {
        public Finish()
        {
            DrawOderIndex = 0;
        }
        public override void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            base.Initialize(scene, loadingParameters);

            // High uses level 0, Medium level 1 and Low level 2. Any other value keeps 0, the
            // full-size level.
            int mipIndex = 0;
            switch (Settings.GetSettings().VideoSettings.TextureQuality)
            {
                case TextureQuality.High:
                    mipIndex = 0;
                    break;
                case TextureQuality.Medium:
                    mipIndex = 1;
                    break;
                case TextureQuality.Low:
                    mipIndex = 2;
                    break;
            }

            BasicEffect effect = new BasicEffect((scene as XGameScreen).Game.GraphicsDevice);
            effect.EnableDefaultLighting();
            effect.TextureEnabled = true;
            // Each mip level halves the texture's width and height, so Low uses a quarter of the
            // full width and height.
            effect.Texture = scene.Content.Load<Texture2D>("finish_map").GetLevel((scene as XGameScreen).Game.GraphicsDevice, true, mipIndex, false);
            SetEffect(effect);
            (scene as GameScene).TransformLighting(effect);
        }

    }
}
