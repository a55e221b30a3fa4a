/*
 * Keeps a BasicEffect's settings, including its three directional lights, as serializable
 * properties and rebuilds a live effect from them. The copying constructor reads each light into
 * an XDirectionalLight and stores only the texture's name. Initialize creates a new BasicEffect on
 * the scene's graphics device and sets the plain values in an object initializer. It then writes
 * each light field one at a time, because BasicEffect exposes its lights only through read-only
 * DirectionalLight0..2 properties. The texture is loaded by name only when texturing is enabled.
 */
using System;
using Dalderel.Core;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using WelmeVia.Core.Interfaces;
using Dalderel.Core.Interfaces;

namespace WelmeVia.Effects
{
    public class XBasicEffect : IXEffect
    {
        #region Construcvors

        internal XBasicEffect()
        {
        }

        /// <summary>
        /// Each light is copied field by field into a new XDirectionalLight, so later changes to
        /// the source effect's lights do not reach these settings.
        /// </summary>
        public XBasicEffect(BasicEffect effect)
        {
            Effect = effect;
            Alpha = effect.Alpha;
            AmbientLightColor = effect.AmbientLightColor;
            DiffuseColor = effect.DiffuseColor;
            DirectionalLight0 = new XDirectionalLight()
            {
                DiffuseColor = effect.DirectionalLight0.DiffuseColor,
                Direction = effect.DirectionalLight0.Direction,
                Enabled = effect.DirectionalLight0.Enabled,
                SpecularColor = effect.DirectionalLight0.SpecularColor
            };
            DirectionalLight1 = new XDirectionalLight()
            {
                DiffuseColor = effect.DirectionalLight1.DiffuseColor,
                Direction = effect.DirectionalLight1.Direction,
                Enabled = effect.DirectionalLight1.Enabled,
                SpecularColor = effect.DirectionalLight1.SpecularColor
            };
            DirectionalLight2 = new XDirectionalLight()
            {
                DiffuseColor = effect.DirectionalLight2.DiffuseColor,
                Direction = effect.DirectionalLight2.Direction,
                Enabled = effect.DirectionalLight2.Enabled,
                SpecularColor = effect.DirectionalLight2.SpecularColor
            };
            EmissiveColor = effect.EmissiveColor;
            FogColor = effect.FogColor;
            FogEnabled = effect.FogEnabled;
            FogEnd = effect.FogEnd;
            FogStart = effect.FogStart;
            LightingEnabled = effect.LightingEnabled;
            PreferPerPixelLighting = effect.PreferPerPixelLighting;
            TextureEnabled = effect.TextureEnabled;
            // A missing texture is stored as an empty name. When TextureEnabled is false,
            // Initialize never loads by this name.
            Texture = effect.Texture != null ? effect.Texture.Name : "";
            VertexColorEnabled = effect.VertexColorEnabled;
        }

        #endregion

        #region Properties
        public float Alpha { get; set; }
        public Microsoft.Xna.Framework.Vector3 AmbientLightColor { get; set; }
        public Microsoft.Xna.Framework.Vector3 DiffuseColor { get; set; }
        public XDirectionalLight DirectionalLight0 { get; set; }
        public XDirectionalLight DirectionalLight1 { get; set; }
        public XDirectionalLight DirectionalLight2 { get; set; }
        public Microsoft.Xna.Framework.Vector3 EmissiveColor { get; set; }
        public Microsoft.Xna.Framework.Vector3 FogColor { get; set; }
        public bool FogEnabled { get; set; }
        public float FogStart { get; set; }
        public float FogEnd { get; set; }
        public bool LightingEnabled { get; set; }
        public bool PreferPerPixelLighting { get; set; }
        public bool TextureEnabled { get; set; }
        public string Texture { get; set; }
        public bool VertexColorEnabled { get; set; }
        #endregion

        #region IXFixView Members

        /// <summary>
        /// All three DirectionalLight properties must be non-null. Effect is assigned before the
        /// lights and texture are applied, so a failure in those later steps is swallowed and
        /// leaves Effect as the new effect with default lights or no texture.
        /// </summary>
        public void Initialize(XScene scene)
        {
            try
            {
                Effect = new BasicEffect(scene.Game.GraphicsDevice)
                {
                    Alpha = Alpha,
                    AmbientLightColor = AmbientLightColor,
                    DiffuseColor = DiffuseColor,
                    EmissiveColor = EmissiveColor,
                    FogColor = FogColor,
                    FogEnabled = FogEnabled,
                    FogEnd = FogEnd,
                    FogStart = FogStart,
                    LightingEnabled = LightingEnabled,
                    PreferPerPixelLighting = PreferPerPixelLighting,
                    TextureEnabled = TextureEnabled,
                    VertexColorEnabled = VertexColorEnabled
                };

                // The cast cannot fail here, because Effect was just set to a BasicEffect.
                BasicEffect basicEffect = Effect as BasicEffect;
                basicEffect.DirectionalLight0.DiffuseColor = DirectionalLight0.DiffuseColor;
                basicEffect.DirectionalLight0.Direction = DirectionalLight0.Direction;
                basicEffect.DirectionalLight0.Enabled = DirectionalLight0.Enabled;
                basicEffect.DirectionalLight0.SpecularColor = DirectionalLight0.SpecularColor;
                basicEffect.DirectionalLight1.DiffuseColor = DirectionalLight1.DiffuseColor;
                basicEffect.DirectionalLight1.Direction = DirectionalLight1.Direction;
                basicEffect.DirectionalLight1.Enabled = DirectionalLight1.Enabled;
                basicEffect.DirectionalLight1.SpecularColor = DirectionalLight1.SpecularColor;
                basicEffect.DirectionalLight2.DiffuseColor = DirectionalLight2.DiffuseColor;
                basicEffect.DirectionalLight2.Direction = DirectionalLight2.Direction;
                basicEffect.DirectionalLight2.Enabled = DirectionalLight2.Enabled;
                basicEffect.DirectionalLight2.SpecularColor = DirectionalLight2.SpecularColor;

                // Reads the flag copied above from TextureEnabled, so the content manager is asked
                // for the texture only when texturing is on.
                if (basicEffect.TextureEnabled)
                {
                    basicEffect.Texture = scene.Game.Content.Load<Texture2D>(Texture);
                }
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
