/*
 * Stores the settings of an XNA AlphaTestEffect as plain properties so they can be serialized and
 * rebuilt later. The public constructor copies the values from a live effect but keeps only the
 * texture's name. Initialize then creates a fresh AlphaTestEffect on the scene's graphics device
 * and reloads the texture through the content manager by that name. The internal constructor
 * leaves every setting at its default until it is filled in.
 */
using System;
using Dalderel.Core;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using WelmeVia.Core.Interfaces;
using Dalderel.Core.Interfaces;

namespace WelmeVia.Effects
{
    public class XAlphaTestEffect : IXEffect
    {
        #region Constructors

        internal XAlphaTestEffect()
        {
        }

        public XAlphaTestEffect(AlphaTestEffect effect)
        {
            Effect = effect;
            Alpha = effect.Alpha;
            AlphaFunction = effect.AlphaFunction;
            DiffuseColor = effect.DiffuseColor;
            FogColor = effect.FogColor;
            FogEnabled = effect.FogEnabled;
            FogEnd = effect.FogEnd;
            FogStart = effect.FogStart;
            ReferenceAlpha = effect.ReferenceAlpha;
            Texture = effect.Texture != null ? effect.Texture.Name : "";
            VertexColorEnabled = effect.VertexColorEnabled;
        }

        #endregion

        #region properties
        public float Alpha { get; set; }
        public CompareFunction AlphaFunction { get; set; }
        public Microsoft.Xna.Framework.Vector3 DiffuseColor { get; set; }
        public Microsoft.Xna.Framework.Vector3 FogColor { get; set; }
        public bool FogEnabled { get; set; }
        public float FogStart { get; set; }
        public float FogEnd { get; set; }
        public int ReferenceAlpha { get; set; }
        public string Texture { get; set; }
        public bool VertexColorEnabled { get; set; }
        #endregion

        #region IXFixView Members

        /// <summary>
        /// An empty texture name (the source effect had no texture) rebuilds the effect without a
        /// texture. Any other exception, such as a failed texture load, is swallowed. Because the
        /// initializer finishes before the assignment, Effect then stays null after the internal
        /// constructor, or stays the original effect after the copying constructor.
        /// </summary>
        public void Initialize(XScene scene)
        {
            try
            {
                Texture2D texture = string.IsNullOrEmpty(Texture) ? null : scene.Game.Content.Load<Texture2D>(Texture);
                Effect = new AlphaTestEffect(scene.Game.GraphicsDevice)
                {
                    Alpha = Alpha,
                    AlphaFunction = AlphaFunction,
                    DiffuseColor = DiffuseColor,
                    FogColor = FogColor,
                    FogEnabled = FogEnabled,
                    FogEnd = FogEnd,
                    FogStart = FogStart,
                    ReferenceAlpha = ReferenceAlpha,
                    Texture = texture,
                    VertexColorEnabled = VertexColorEnabled,
                };
            }
            catch(Exception)
            {

            }
        }

        #endregion

        #region IXEffect Members

        [ContentSerializerIgnore]
        public Effect Effect { get; set; }

        #endregion

    }
}
