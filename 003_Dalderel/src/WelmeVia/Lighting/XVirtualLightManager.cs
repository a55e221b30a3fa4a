/*
 * Gives every model entity present in the scene at initialization its own lit BasicEffect, and
 * keeps those effects until Unload disposes them. It also holds a list of omni lights added
 * through Add. It can pick the light nearest to a transformable by an inverse-distance weight.
 */
using System;
using System.Collections.Generic;
using Dalderel.Core.Interfaces;
using Dalderel.Core;
using Dalderel;
using WelmeVia.Debug;
using Dalderel.LoadingParameters;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace WelmeVia.Lighting
{
    public class XVirtualLightManager : IXEntity
    {
        #region IXEntity Members

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Only entities already in Scene.AllEntites at this moment are covered; an IXModel added
        /// later keeps whatever effect it had. Each model gets a separate effect with default
        /// lighting and a 0.5 gray diffuse, so changing one model's effect leaves the others alone.
        /// </summary>
        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            if (IsInitialized)
            {
                throw new WelmeVia.Debug.XAlreadyInitializedException(this);
            }
            try
            {
                Scene = scene;

                foreach (var entity in Scene.AllEntites)
                {
                    if (entity is IXModel)
                    {
                        var _defaultBasicEffect = new BasicEffect(scene.Game.GraphicsDevice);
                        _defaultBasicEffect.EnableDefaultLighting();
                        _defaultBasicEffect.DiffuseColor = new Vector3(0.5f);

                        // Recorded so that Unload can dispose it, because these effects were
                        // created here rather than loaded through the content manager.
                        _createdEffects.Add(_defaultBasicEffect);
                        Dalderel.Tools.SetEffect((entity as IXModel).Model, _defaultBasicEffect);
                    }
                }

                IsInitialized = true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void Unload()
        {
            // NOTE: Content manager will automatically dispose loaded content; effects created here are disposed below.
            foreach (var effect in _createdEffects)
            {
                effect.Dispose();
            }
            // Clearing the list means a second Unload finds nothing left to dispose.
            _createdEffects.Clear();
        }

        #endregion IXEntity Members

        public XScene Scene { get; set; }

        public int InitializeOderIndex { get; set; }

        /// <summary>
        /// The weight 1 / (d + 1) falls as distance grows: 0 units gives 1 and 3 units gives 0.25.
        /// Only a strictly larger weight replaces the current pick, so among equal distances the
        /// first light added wins. With no lights, the result is null.
        /// </summary>
        private XVirtualOmniLight GetNearestLight(IXTransformable transformable)
        {
            float maxWeight = 0.0f;
            XVirtualOmniLight nearestLight = null;
            try
            {
                foreach (XVirtualOmniLight spotLight in _virtualLights)
                {
                    float d = Vector3.Distance(spotLight.Position, transformable.World.Translation);
                    float weight = 1 / (d + 1);
                    if (weight > maxWeight)
                    {
                        maxWeight = weight;
                        nearestLight = spotLight;
                    }
                }
            }
            catch
            {
                // Swallow it.
            }
            return nearestLight;
        }

        private readonly List<XVirtualOmniLight> _virtualLights = new List<XVirtualOmniLight>();

        private readonly List<BasicEffect> _createdEffects = new List<BasicEffect>();

        /// <summary>
        /// Lights are appended in order, and duplicates are kept.
        /// </summary>
        public void Add(XVirtualOmniLight virtualOmniLight)
        {
            _virtualLights.Add(virtualOmniLight);
        }
    }
}
