/*
 * Holds the settings of an XNA EnvironmentMapEffect, including its three directional lights and
 * the names of its environment map and texture, and rebuilds a live effect from them. The public
 * constructor snapshots an existing effect into these values. Initialize creates a new
 * EnvironmentMapEffect on the scene's graphics device, copies the settings back and loads the
 * named textures. Effect is excluded from content serialization, so a loaded instance has only the
 * settings until Initialize runs.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using WelmeVia.Core.Interfaces;

namespace WelmeVia.Effects
{
    public class XEnvironmentMapEffect : IXEffect, IXSerializables
    {
        #region Private Constructor

        /// <summary>
        /// Leaves every setting at its default, including Effect and the three lights as null.
        /// Those lights must be set before Initialize, or it fails.
        /// </summary>
        internal XEnvironmentMapEffect()
        {
        }

        #endregion Private Constructor

        #region Constructors (1)

        public XEnvironmentMapEffect(EnvironmentMapEffect effect)
        {
            Effect = effect;
            Alpha = effect.Alpha;
            AmbientLightColor = effect.AmbientLightColor;
            DiffuseColor = effect.DiffuseColor;
            // Each light is copied field by field into a new XDirectionalLight, and all four
            // fields are value types. Later changes to the source effect's lights therefore do not
            // alter this snapshot.
            DirectionalLight0 = new XDirectionalLight();
            DirectionalLight0.DiffuseColor = effect.DirectionalLight0.DiffuseColor;
            DirectionalLight0.Direction = effect.DirectionalLight0.Direction;
            DirectionalLight0.Enabled = effect.DirectionalLight0.Enabled;
            DirectionalLight0.SpecularColor = effect.DirectionalLight0.SpecularColor;
            DirectionalLight1 = new XDirectionalLight();
            DirectionalLight1.DiffuseColor = effect.DirectionalLight1.DiffuseColor;
            DirectionalLight1.Direction = effect.DirectionalLight1.Direction;
            DirectionalLight1.Enabled = effect.DirectionalLight1.Enabled;
            DirectionalLight1.SpecularColor = effect.DirectionalLight1.SpecularColor;
            DirectionalLight2 = new XDirectionalLight();
            DirectionalLight2.DiffuseColor = effect.DirectionalLight2.DiffuseColor;
            DirectionalLight2.Direction = effect.DirectionalLight2.Direction;
            DirectionalLight2.Enabled = effect.DirectionalLight2.Enabled;
            DirectionalLight2.SpecularColor = effect.DirectionalLight2.SpecularColor;
            EmissiveColor = effect.EmissiveColor;
            // A missing environment map or texture is stored as an empty string, which Initialize
            // treats as no texture to load.
            EnvironmentMap = effect.EnvironmentMap != null ? effect.EnvironmentMap.Name : "";
            EnvironmentMapAmount = effect.EnvironmentMapAmount;
            EnvironmentMapSpecular = effect.EnvironmentMapSpecular;
            FogColor = effect.FogColor;
            FogEnabled = effect.FogEnabled;
            FogEnd = effect.FogEnd;
            FogStart = effect.FogStart;
            FresnelFactor = effect.FresnelFactor;
            Texture = effect.Texture != null ? effect.Texture.Name : "";
        }

        #endregion Constructors

        #region Public Properties

        public float Alpha { get; set; }

        public Vector3 AmbientLightColor { get; set; }

        public Vector3 DiffuseColor { get; set; }

        public XDirectionalLight DirectionalLight0 { get; set; }

        public XDirectionalLight DirectionalLight1 { get; set; }

        public XDirectionalLight DirectionalLight2 { get; set; }

        public Vector3 EmissiveColor { get; set; }

        public string EnvironmentMap { get; set; }

        public float EnvironmentMapAmount { get; set; }

        public Vector3 EnvironmentMapSpecular { get; set; }

        public Vector3 FogColor { get; set; }

        public bool FogEnabled { get; set; }

        public float FogStart { get; set; }

        public float FogEnd { get; set; }

        public float FresnelFactor { get; set; }

        public string Texture { get; set; }

        #endregion Public Properties

        #region Public Methods (1)

        public void Initialize(XScene scene)
        {
            try
            {
                // Effect is assigned before the lights and textures are applied. A failure later
                // in this block is swallowed by the empty catch and leaves a partly configured
                // effect in place.
                Effect = new EnvironmentMapEffect(scene.Game.GraphicsDevice)
                             {
                                 Alpha = Alpha,
                                 AmbientLightColor = AmbientLightColor,
                                 DiffuseColor = DiffuseColor,
                                 EmissiveColor = EmissiveColor,
                                 FogColor = FogColor,
                                 FogEnabled = FogEnabled,
                                 FogEnd = FogEnd,
                                 FogStart = FogStart,
                                 FresnelFactor = FresnelFactor,
                                 EnvironmentMapAmount = EnvironmentMapAmount,
                                 EnvironmentMapSpecular = EnvironmentMapSpecular
                             };
                // The lights are set after construction because EnvironmentMapEffect exposes
                // DirectionalLight0 to 2 as read-only properties whose members are written in
                // place. A null light in these settings throws NullReferenceException here.
                var envEffect = Effect as EnvironmentMapEffect;
                envEffect.DirectionalLight0.DiffuseColor = DirectionalLight0.DiffuseColor;
                envEffect.DirectionalLight0.Direction = DirectionalLight0.Direction;
                envEffect.DirectionalLight0.Enabled = DirectionalLight0.Enabled;
                envEffect.DirectionalLight0.SpecularColor = DirectionalLight0.SpecularColor;
                envEffect.DirectionalLight1.DiffuseColor = DirectionalLight1.DiffuseColor;
                envEffect.DirectionalLight1.Direction = DirectionalLight1.Direction;
                envEffect.DirectionalLight1.Enabled = DirectionalLight1.Enabled;
                envEffect.DirectionalLight1.SpecularColor = DirectionalLight1.SpecularColor;
                envEffect.DirectionalLight2.DiffuseColor = DirectionalLight2.DiffuseColor;
                envEffect.DirectionalLight2.Direction = DirectionalLight2.Direction;
                envEffect.DirectionalLight2.Enabled = DirectionalLight2.Enabled;
                envEffect.DirectionalLight2.SpecularColor = DirectionalLight2.SpecularColor;
                // The names are loaded as a cube map and a 2D texture respectively. A name that is
                // empty leaves that texture unset, and a name of the wrong asset type makes Load
                // throw into the swallowing catch.
                if (!string.IsNullOrEmpty(EnvironmentMap))
                    envEffect.EnvironmentMap = scene.Game.Content.Load<TextureCube>(EnvironmentMap);
                if (!string.IsNullOrEmpty(Texture))
                    envEffect.Texture = scene.Game.Content.Load<Texture2D>(Texture);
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
