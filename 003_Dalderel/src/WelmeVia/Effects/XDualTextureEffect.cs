/*
 * Holds the settings of an XNA DualTextureEffect as plain values, with textures as asset names,
 * and rebuilds a live effect from them. The public constructor snapshots an existing effect.
 * Initialize creates a new DualTextureEffect on the scene's graphics device and loads the named
 * textures. Effect itself is excluded from content serialization, so after loading only the
 * settings exist until Initialize runs.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using WelmeVia.Core.Interfaces;

namespace WelmeVia.Effects
{
    public class XDualTextureEffect : IXEffect, IXSerializables
    {
        #region Private Constructor

        /// <summary>
        /// Leaves every setting at its default and Effect null.
        /// </summary>
        internal XDualTextureEffect()
        {
        }

        #endregion Private Constructor

        #region Constructors (1)

        public XDualTextureEffect(DualTextureEffect effect)
        {
            Effect = effect;
            Alpha = effect.Alpha;
            DiffuseColor = effect.DiffuseColor;
            FogColor = effect.FogColor;
            FogEnabled = effect.FogEnabled;
            FogEnd = effect.FogEnd;
            FogStart = effect.FogStart;
            // An absent texture is stored as an empty string, which Initialize turns back into no
            // texture. A stored name is later passed to Content.Load, so it must name a loadable
            // asset.
            Texture = effect.Texture != null ? effect.Texture.Name : "";
            Texture2 = effect.Texture2 != null ? effect.Texture2.Name : "";
            VertexColorEnabled = effect.VertexColorEnabled;
        }

        #endregion Constructors

        #region Public Properties

        public float Alpha { get; set; }

        public Vector3 DiffuseColor { get; set; }

        public Vector3 FogColor { get; set; }

        public bool FogEnabled { get; set; }

        public float FogStart { get; set; }

        public float FogEnd { get; set; }

        public string Texture { get; set; }

        public string Texture2 { get; set; }

        public bool VertexColorEnabled { get; set; }

        #endregion Public Properties

        #region Public Methods (1)

        public void Initialize(XScene scene)
        {
            try
            {
        // Any failure, such as a missing texture asset, is swallowed without logging, and Effect
        // keeps its previous value, which is null for an instance made by the internal
        // constructor.
        Effect = new DualTextureEffect(scene.Game.GraphicsDevice)
                         {
                             Alpha = Alpha,
                             DiffuseColor = DiffuseColor,
                             FogColor = FogColor,
                             FogEnabled = FogEnabled,
                             FogEnd = FogEnd,
                             FogStart = FogStart,
                             Texture = string.IsNullOrEmpty(Texture) ? null : scene.Game.Content.Load<Texture2D>(Texture),
                             Texture2 = string.IsNullOrEmpty(Texture2) ? null : scene.Game.Content.Load<Texture2D>(Texture2),
                             VertexColorEnabled = VertexColorEnabled
                };
            }
            catch (Exception e)
            {
            }
        }

        #endregion Public Methods

        #region IXEffect Member

        [ContentSerializerIgnore]
        public Effect Effect { get; set; }

        #endregion
    }
}
