/*
 * Describes a stock XNA effect as content-serializable data and turns it into a live Effect when
 * asked. GetInstance compares TypeName with the full or assembly-qualified names of SkinnedEffect,
 * EnvironmentMapEffect, DualTextureEffect, AlphaTestEffect and BasicEffect, and builds the
 * matching effect on the given GraphicsDevice. It then copies across only the optional values that
 * were actually set, loading named textures through the ContentManager. Values a given effect type
 * has no use for are ignored by that branch. An exception inside the build is caught and replaced
 * by a blue BasicEffect, and an unrecognised name by a red one; both cases first write a message
 * to the XConsole instance.
 */
using System;
using Dalderel.Core.Debug;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Dalderel.XTend
{
    /// <summary>
    /// Plain data record: every property has a public setter so the content serializer can fill it,
    /// and the struct holds no GPU resources itself. Being a struct, each copy handed out, for
    /// example by XEffectCollection.GetEffect, is an independent value.
    /// </summary>
    public struct XEffect : IDisposable
    {
        /// <summary>
        /// Required in the serialized form because of AllowNull = false. GetInstance compares it
        /// with exact, case-sensitive string equality against both FullName and
        /// AssemblyQualifiedName. Either "Microsoft.Xna.Framework.Graphics.BasicEffect" or the full
        /// assembly-qualified string selects BasicEffect, while a short name such as "BasicEffect"
        /// matches nothing and ends in the red fallback.
        /// </summary>
        [ContentSerializer(AllowNull = false)]
        public String TypeName { get; set; }

        /// <summary>
        /// Asset name loaded as a Texture2D into the Texture property by all five effect branches;
        /// null or empty skips the load and keeps the effect's own texture setting.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public String TextureName1 { get; set; }

        /// <summary>
        /// Second asset name, read by only two branches and as different asset types:
        /// EnvironmentMapEffect loads it as a TextureCube for EnvironmentMap, and DualTextureEffect
        /// as a Texture2D for Texture2. The other effect types ignore it.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public String TextureName2 { get; set; }

        /// <summary>
        /// The Nullable properties below are Optional in the serialized form. An omitted value
        /// stays null, and GetInstance then leaves the effect's constructor default untouched
        /// rather than overwriting it. Alpha is applied by all five branches.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public Nullable<float> Alpha { get; set; }

        /// <summary>
        /// Applied by all five branches, whereas EmissiveColor below is read only by SkinnedEffect,
        /// EnvironmentMapEffect and BasicEffect.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public Nullable<Vector3> DiffuseColor { get; set; }

        [ContentSerializer(Optional = true)]
        public Nullable<Vector3> EmissiveColor { get; set; }

        /// <summary>
        /// Read by SkinnedEffect and BasicEffect only. For BasicEffect, a non-null value also
        /// switches LightingEnabled on.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public Nullable<Vector3> SpecularColor { get; set; }

        [ContentSerializer(Optional = true)]
        public Nullable<float> SpecularPower { get; set; }

        /// <summary>
        /// Read by DualTextureEffect, AlphaTestEffect and BasicEffect. Each of these writes false
        /// when the value is null instead of keeping its own default.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public Nullable<Boolean> VertexColorEnabled { get; set; }

        /// <summary>
        /// AlphaFunction and ReferenceAlpha are read only by the AlphaTestEffect branch, which
        /// compares each pixel's alpha with ReferenceAlpha using this function.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public Nullable<CompareFunction> AlphaFunction { get; set; }

        [ContentSerializer(Optional = true)]
        public Nullable<int> ReferenceAlpha { get; set; }

        /// <summary>
        /// This value and the next two are read only by the EnvironmentMapEffect branch.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public Nullable<float> EnvironmentMapAmount { get; set; }

        [ContentSerializer(Optional = true)]
        public Nullable<Vector3> EnvironmentMapSpecular { get; set; }

        [ContentSerializer(Optional = true)]
        public Nullable<float> FresnelFactor { get; set; }

        /// <summary>
        /// SkinnedEffect accepts only 1, 2 or 4 here. Any other value, such as 3, makes its setter
        /// throw, which GetInstance catches and answers with the blue fallback effect.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public Nullable<int> WeightsPerVertex { get; set; } //SkinnedEffect

        /// <summary>
        /// The three lights are read by SkinnedEffect, EnvironmentMapEffect and BasicEffect. Each
        /// of a light's four sub-values is copied separately, so a light with only Direction set
        /// keeps the effect's default colours and enabled state.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public Nullable<XDirectionalLight> DirectionalLight0 { get; set; }

        [ContentSerializer(Optional = true)]
        public Nullable<XDirectionalLight> DirectionalLight1 { get; set; }

        [ContentSerializer(Optional = true)]
        public Nullable<XDirectionalLight> DirectionalLight2 { get; set; }

        /// <summary>
        /// Applied by all five branches, one sub-value at a time. Fog with only Enabled = true
        /// therefore fogs with the effect's default colour, start and end.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public Nullable<XFog> Fog { get; set; }

        /// <summary>
        /// Builds a new Effect on every call. The struct keeps no reference to the result, so the
        /// caller is responsible for disposing it. The content manager is used only when a texture
        /// name is set, and the device is also used for the fallback effects.
        /// </summary>
        public Effect GetInstance(GraphicsDevice graphicsDevice, ContentManager content)
        {
            // Tracks the effect under construction across all branches. If a later step throws
            // after the GPU object already exists, such as a failed content.Load or an invalid
            // WeightsPerVertex, the catch block can dispose it. It stays null if the effect
            // constructor itself throws.
            Effect created = null;

            try
            {
                // Only one branch can match, because the five type names differ and each branch
                // returns. At most one effect is therefore created per call.
                if (TypeName == typeof(SkinnedEffect).AssemblyQualifiedName || TypeName == typeof(SkinnedEffect).FullName)
                {
                    // Storing the new effect in created straight away, before any property is set,
                    // is what lets the catch dispose it whichever assignment below fails.
                    SkinnedEffect result = new SkinnedEffect(graphicsDevice);
                    created = result;

                    // The explicit casts from Nullable unwrap the stored value. The null check
                    // before each cast keeps it from throwing InvalidOperationException on a
                    // missing value.
                    if (Alpha != null)
                    {
                        result.Alpha = (float)Alpha;
                    }
                    if (DiffuseColor != null)
                    {
                        result.DiffuseColor = (Vector3)DiffuseColor;
                    }
                    if (EmissiveColor != null)
                    {
                        result.EmissiveColor = (Vector3)EmissiveColor;
                    }
                    if (SpecularColor != null)
                    {
                        result.SpecularColor = (Vector3)SpecularColor;
                    }

                    if (SpecularPower != null)
                    {
                        result.SpecularPower = (float)SpecularPower;
                    }

                    // Loading happens after the effect exists. A missing asset therefore throws
                    // here with a live SkinnedEffect held in created, which the catch disposes.
                    if (String.IsNullOrEmpty(TextureName1) == false)
                    {
                        result.Texture = content.Load<Texture2D>(TextureName1);
                    }

                    if (WeightsPerVertex != null)
                    {
                        result.WeightsPerVertex = WeightsPerVertex.Value;
                    }

                    // Light0

                    if (DirectionalLight0 != null)
                    {
                        // Each cast to XDirectionalLight copies the struct out of the Nullable
                        // before reading one sub-value. The effect's DirectionalLight objects are
                        // reference types, so assigning through result.DirectionalLight0 changes
                        // the effect itself.
                        if (((XDirectionalLight)DirectionalLight0).DiffuseColor != null)
                        {
                            result.DirectionalLight0.DiffuseColor = ((XDirectionalLight)DirectionalLight0).DiffuseColor.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight0).SpecularColor != null)
                        {
                            result.DirectionalLight0.SpecularColor = ((XDirectionalLight)DirectionalLight0).SpecularColor.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight0).Direction != null)
                        {
                            result.DirectionalLight0.Direction = ((XDirectionalLight)DirectionalLight0).Direction.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight0).Enabled != null)
                        {
                            result.DirectionalLight0.Enabled = ((XDirectionalLight)DirectionalLight0).Enabled.Value;
                        }
                    }

                    // Light1

                    if (DirectionalLight1 != null)
                    {
                        if (((XDirectionalLight)DirectionalLight1).DiffuseColor != null)
                        {
                            result.DirectionalLight1.DiffuseColor = ((XDirectionalLight)DirectionalLight1).DiffuseColor.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight1).SpecularColor != null)
                        {
                            result.DirectionalLight1.SpecularColor = ((XDirectionalLight)DirectionalLight1).SpecularColor.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight1).Direction != null)
                        {
                            result.DirectionalLight1.Direction = ((XDirectionalLight)DirectionalLight1).Direction.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight1).Enabled != null)
                        {
                            result.DirectionalLight1.Enabled = ((XDirectionalLight)DirectionalLight1).Enabled.Value;
                        }
                    }

                    // Light2

                    if (DirectionalLight2 != null)
                    {
                        if (((XDirectionalLight)DirectionalLight2).DiffuseColor != null)
                        {
                            result.DirectionalLight2.DiffuseColor = ((XDirectionalLight)DirectionalLight2).DiffuseColor.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight2).SpecularColor != null)
                        {
                            result.DirectionalLight2.SpecularColor = ((XDirectionalLight)DirectionalLight2).SpecularColor.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight2).Direction != null)
                        {
                            result.DirectionalLight2.Direction = ((XDirectionalLight)DirectionalLight2).Direction.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight2).Enabled != null)
                        {
                            result.DirectionalLight2.Enabled = ((XDirectionalLight)DirectionalLight2).Enabled.Value;
                        }
                    }

                    if (Fog != null)
                    {
                        if (((XFog)Fog).FogColor != null)
                        {
                            result.FogColor = ((XFog)Fog).FogColor.Value;
                        }
                        if (((XFog)Fog).Enabled != null)
                        {
                            result.FogEnabled = ((XFog)Fog).Enabled.Value;
                        }
                        if (((XFog)Fog).FogStart != null)
                        {
                            result.FogStart = ((XFog)Fog).FogStart.Value;
                        }
                        if (((XFog)Fog).FogEnd != null)
                        {
                            result.FogEnd = ((XFog)Fog).FogEnd.Value;
                        }
                    }

                    // A return inside the try runs no catch, so the caller receives the fully
                    // configured effect.
                    return result;
                }

                // SpecularColor, SpecularPower, WeightsPerVertex, VertexColorEnabled and the
                // alpha-test values are not read in this branch.
                if (TypeName == typeof(EnvironmentMapEffect).AssemblyQualifiedName || TypeName == typeof(EnvironmentMapEffect).FullName)
                {
                    EnvironmentMapEffect result = new EnvironmentMapEffect(graphicsDevice);
                    created = result;

                    if (Alpha != null)
                    {
                        result.Alpha = (float)Alpha;
                    }
                    if (DiffuseColor != null)
                    {
                        result.DiffuseColor = (Vector3)DiffuseColor;
                    }
                    if (EmissiveColor != null)
                    {
                        result.EmissiveColor = (Vector3)EmissiveColor;
                    }

                    if (String.IsNullOrEmpty(TextureName1) == false)
                    {
                        result.Texture = content.Load<Texture2D>(TextureName1);
                    }

                    // TextureName2 is loaded as a TextureCube here. Naming a plain 2D texture
                    // asset makes Load throw, which leads to the blue fallback.
                    if (String.IsNullOrEmpty(TextureName2) == false)
                    {
                        result.EnvironmentMap = content.Load<TextureCube>(TextureName2);
                    }

                    if (EnvironmentMapAmount != null)
                    {
                        // EnvironmentMapAmount, EnvironmentMapSpecular and FresnelFactor are
                        // written only when set, so an omitted one keeps the EnvironmentMapEffect
                        // constructor's default.
                        result.EnvironmentMapAmount = (float)EnvironmentMapAmount;
                    }
                    if (EnvironmentMapSpecular != null)
                    {
                        result.EnvironmentMapSpecular = (Vector3)EnvironmentMapSpecular;
                    }

                    if (FresnelFactor != null)
                    {
                        result.FresnelFactor = (float)FresnelFactor;
                    }

                    // The light handling matches the SkinnedEffect branch: each light's sub-values
                    // are copied only when present.
                    if (DirectionalLight0 != null)
                    {
                        if (((XDirectionalLight)DirectionalLight0).DiffuseColor != null)
                        {
                            result.DirectionalLight0.DiffuseColor = ((XDirectionalLight)DirectionalLight0).DiffuseColor.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight0).SpecularColor != null)
                        {
                            result.DirectionalLight0.SpecularColor = ((XDirectionalLight)DirectionalLight0).SpecularColor.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight0).Direction != null)
                        {
                            result.DirectionalLight0.Direction = ((XDirectionalLight)DirectionalLight0).Direction.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight0).Enabled != null)
                        {
                            result.DirectionalLight0.Enabled = ((XDirectionalLight)DirectionalLight0).Enabled.Value;
                        }
                    }

                    if (DirectionalLight1 != null)
                    {
                        if (((XDirectionalLight)DirectionalLight1).DiffuseColor != null)
                        {
                            result.DirectionalLight1.DiffuseColor = ((XDirectionalLight)DirectionalLight1).DiffuseColor.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight1).SpecularColor != null)
                        {
                            result.DirectionalLight1.SpecularColor = ((XDirectionalLight)DirectionalLight1).SpecularColor.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight1).Direction != null)
                        {
                            result.DirectionalLight1.Direction = ((XDirectionalLight)DirectionalLight1).Direction.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight1).Enabled != null)
                        {
                            result.DirectionalLight1.Enabled = ((XDirectionalLight)DirectionalLight1).Enabled.Value;
                        }
                    }

                    if (DirectionalLight2 != null)
                    {
                        if (((XDirectionalLight)DirectionalLight2).DiffuseColor != null)
                        {
                            result.DirectionalLight2.DiffuseColor = ((XDirectionalLight)DirectionalLight2).DiffuseColor.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight2).SpecularColor != null)
                        {
                            result.DirectionalLight2.SpecularColor = ((XDirectionalLight)DirectionalLight2).SpecularColor.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight2).Direction != null)
                        {
                            result.DirectionalLight2.Direction = ((XDirectionalLight)DirectionalLight2).Direction.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight2).Enabled != null)
                        {
                            result.DirectionalLight2.Enabled = ((XDirectionalLight)DirectionalLight2).Enabled.Value;
                        }
                    }

                    if (Fog != null)
                    {
                        if (((XFog)Fog).FogColor != null)
                        {
                            result.FogColor = ((XFog)Fog).FogColor.Value;
                        }
                        if (((XFog)Fog).Enabled != null)
                        {
                            result.FogEnabled = ((XFog)Fog).Enabled.Value;
                        }
                        if (((XFog)Fog).FogStart != null)
                        {
                            result.FogStart = ((XFog)Fog).FogStart.Value;
                        }
                        if (((XFog)Fog).FogEnd != null)
                        {
                            result.FogEnd = ((XFog)Fog).FogEnd.Value;
                        }
                    }

                    return result;
                }

                // DualTextureEffect receives no lights and no emissive or specular values. Only
                // alpha, diffuse colour, the two textures, vertex colour and fog are applied.
                if (TypeName == typeof(DualTextureEffect).AssemblyQualifiedName || TypeName == typeof(DualTextureEffect).FullName)
                {
                    DualTextureEffect result = new DualTextureEffect(graphicsDevice);
                    created = result;

                    if (Alpha != null)
                    {
                        result.Alpha = (float)Alpha;
                    }
                    if (DiffuseColor != null)
                    {
                        result.DiffuseColor = (Vector3)DiffuseColor;
                    }

                    if (String.IsNullOrEmpty(TextureName1) == false)
                    {
                        result.Texture = content.Load<Texture2D>(TextureName1);
                    }

                    if (String.IsNullOrEmpty(TextureName2) == false)
                    {
                        result.Texture2 = content.Load<Texture2D>(TextureName2);
                    }

                    // A null here becomes an explicit false, so vertex colouring is off unless the
                    // data asks for it; the same rule is repeated in the AlphaTestEffect and
                    // BasicEffect branches.
                    if (VertexColorEnabled != null)
                    {
                        result.VertexColorEnabled = VertexColorEnabled.Value;
                    }
                    else
                    {
                        result.VertexColorEnabled = false;
                    }

                    if (Fog != null)
                    {
                        if (((XFog)Fog).FogColor != null)
                        {
                            result.FogColor = ((XFog)Fog).FogColor.Value;
                        }
                        if (((XFog)Fog).Enabled != null)
                        {
                            result.FogEnabled = ((XFog)Fog).Enabled.Value;
                        }
                        if (((XFog)Fog).FogStart != null)
                        {
                            result.FogStart = ((XFog)Fog).FogStart.Value;
                        }
                        if (((XFog)Fog).FogEnd != null)
                        {
                            result.FogEnd = ((XFog)Fog).FogEnd.Value;
                        }
                    }

                    return result;
                }

                // AlphaTestEffect receives no lights and no emissive or specular values.
                if (TypeName == typeof(AlphaTestEffect).AssemblyQualifiedName || TypeName == typeof(AlphaTestEffect).FullName)
                {
                    AlphaTestEffect result = new AlphaTestEffect(graphicsDevice);
                    created = result;

                    if (Alpha != null)
                    {
                        result.Alpha = (float)Alpha;
                    }

                    // Example: AlphaFunction = Greater with ReferenceAlpha = 128 keeps only pixels
                    // whose alpha is above 128.
                    if (AlphaFunction != null)
                    {
                        result.AlphaFunction = (CompareFunction)AlphaFunction;
                    }

                    if (DiffuseColor != null)
                    {
                        result.DiffuseColor = (Vector3)DiffuseColor;
                    }

                    if (ReferenceAlpha != null)
                    {
                        result.ReferenceAlpha = (int)ReferenceAlpha;
                    }

                    if (String.IsNullOrEmpty(TextureName1) == false)
                    {
                        result.Texture = content.Load<Texture2D>(TextureName1);
                    }

                    if (VertexColorEnabled != null)
                    {
                        result.VertexColorEnabled = VertexColorEnabled.Value;
                    }
                    else
                    {
                        result.VertexColorEnabled = false;
                    }

                    if (Fog != null)
                    {
                        if (((XFog)Fog).FogColor != null)
                        {
                            result.FogColor = ((XFog)Fog).FogColor.Value;
                        }
                        if (((XFog)Fog).Enabled != null)
                        {
                            result.FogEnabled = ((XFog)Fog).Enabled.Value;
                        }
                        if (((XFog)Fog).FogStart != null)
                        {
                            result.FogStart = ((XFog)Fog).FogStart.Value;
                        }
                        if (((XFog)Fog).FogEnd != null)
                        {
                            result.FogEnd = ((XFog)Fog).FogEnd.Value;
                        }
                    }

                    return result;
                }

                // This is the only branch that switches flags on by itself: lighting when any
                // light or specular value is present, and texturing when a texture is loaded.
                if (TypeName == typeof(BasicEffect).AssemblyQualifiedName || TypeName == typeof(BasicEffect).FullName)
                {
                    BasicEffect result = new BasicEffect(graphicsDevice);
                    created = result;

                    // Example: with only SpecularPower = 16 set and no lights given, lighting is
                    // still turned on, although no light values are copied.
                    if (DirectionalLight0 != null || DirectionalLight1 != null || DirectionalLight2 != null || SpecularColor != null || SpecularPower != null)
                    {
                        result.LightingEnabled = true;
                    }

                    if (Alpha != null)
                    {
                        result.Alpha = (float)Alpha;
                    }
                    if (DiffuseColor != null)
                    {
                        result.DiffuseColor = (Vector3)DiffuseColor;
                    }
                    if (EmissiveColor != null)
                    {
                        result.EmissiveColor = (Vector3)EmissiveColor;
                    }

                    if (String.IsNullOrEmpty(TextureName1) == false)
                    {
                        result.Texture = content.Load<Texture2D>(TextureName1);
                        // BasicEffect ignores its Texture unless TextureEnabled is true. The flag
                        // is therefore set together with the load, and only when a texture was
                        // named.
                        result.TextureEnabled = true;
                    }

                    if (VertexColorEnabled != null)
                    {
                        result.VertexColorEnabled = VertexColorEnabled.Value;
                    }
                    else
                    {
                        result.VertexColorEnabled = false;
                    }

                    // These specular values were already counted when LightingEnabled was decided
                    // above; here they are only copied in.
                    if (SpecularColor != null)
                    {
                        result.SpecularColor = (Vector3)SpecularColor;
                    }

                    if (SpecularPower != null)
                    {
                        result.SpecularPower = (float)SpecularPower;
                    }

                    if (DirectionalLight0 != null)
                    {
                        if (((XDirectionalLight)DirectionalLight0).DiffuseColor != null)
                        {
                            result.DirectionalLight0.DiffuseColor = ((XDirectionalLight)DirectionalLight0).DiffuseColor.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight0).SpecularColor != null)
                        {
                            result.DirectionalLight0.SpecularColor = ((XDirectionalLight)DirectionalLight0).SpecularColor.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight0).Direction != null)
                        {
                            result.DirectionalLight0.Direction = ((XDirectionalLight)DirectionalLight0).Direction.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight0).Enabled != null)
                        {
                            result.DirectionalLight0.Enabled = ((XDirectionalLight)DirectionalLight0).Enabled.Value;
                        }
                    }

                    if (DirectionalLight1 != null)
                    {
                        if (((XDirectionalLight)DirectionalLight1).DiffuseColor != null)
                        {
                            result.DirectionalLight1.DiffuseColor = ((XDirectionalLight)DirectionalLight1).DiffuseColor.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight1).SpecularColor != null)
                        {
                            result.DirectionalLight1.SpecularColor = ((XDirectionalLight)DirectionalLight1).SpecularColor.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight1).Direction != null)
                        {
                            result.DirectionalLight1.Direction = ((XDirectionalLight)DirectionalLight1).Direction.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight1).Enabled != null)
                        {
                            result.DirectionalLight1.Enabled = ((XDirectionalLight)DirectionalLight1).Enabled.Value;
                        }
                    }

                    if (DirectionalLight2 != null)
                    {
                        if (((XDirectionalLight)DirectionalLight2).DiffuseColor != null)
                        {
                            result.DirectionalLight2.DiffuseColor = ((XDirectionalLight)DirectionalLight2).DiffuseColor.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight2).SpecularColor != null)
                        {
                            result.DirectionalLight2.SpecularColor = ((XDirectionalLight)DirectionalLight2).SpecularColor.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight2).Direction != null)
                        {
                            result.DirectionalLight2.Direction = ((XDirectionalLight)DirectionalLight2).Direction.Value;
                        }
                        if (((XDirectionalLight)DirectionalLight2).Enabled != null)
                        {
                            result.DirectionalLight2.Enabled = ((XDirectionalLight)DirectionalLight2).Enabled.Value;
                        }
                    }

                    if (Fog != null)
                    {
                        if (((XFog)Fog).FogColor != null)
                        {
                            result.FogColor = ((XFog)Fog).FogColor.Value;
                        }
                        if (((XFog)Fog).Enabled != null)
                        {
                            result.FogEnabled = ((XFog)Fog).Enabled.Value;
                        }
                        if (((XFog)Fog).FogStart != null)
                        {
                            result.FogStart = ((XFog)Fog).FogStart.Value;
                        }
                        if (((XFog)Fog).FogEnd != null)
                        {
                            result.FogEnd = ((XFog)Fog).FogEnd.Value;
                        }
                    }

                    return result;
                }
            }
            catch (Exception ex)
            {
                // Disposes the half-built effect so its GPU resources are not left behind when the
                // fallback replaces it.
                if (created != null)
                {
                    created.Dispose();
                }

                // Only the exception message is passed on, with Color.Red. The exception itself is
                // swallowed and not rethrown.
                XConsole.GetConsoleInstance().WriteLine(ex.Message, Color.Red);

                // A blue diffuse colour (0, 0, 1) marks an effect that failed while being built.
                // It differs from the red used for an unknown TypeName, so the two cases can be
                // told apart on screen.
                return new BasicEffect(graphicsDevice) { DiffuseColor = new Vector3(0, 0, 1) };
            }

            // Reached only when no branch matched. This includes a null TypeName, since null is
            // unequal to every type name; in that case the message ends right after the colon.
            XConsole.GetConsoleInstance().WriteLine("Invalid TypeName: " + TypeName, Color.Red);

            // A red diffuse colour (1, 0, 0) marks an unrecognised TypeName.
            return new BasicEffect(graphicsDevice) { DiffuseColor = new Vector3(1, 0, 0) };
        }

        /// <summary>
        /// Releases nothing: the struct holds only names and values, and the effects built by
        /// GetInstance belong to the caller.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
