/*
 * Base class for lights that push their settings into the materials bound to them. It holds the
 * shared colors and enabled flag and records the scene on Initialize. Each subclass supplies an
 * Update that writes those values into every material added through Bind.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using WelmeVia.Debug;
using Microsoft.Xna.Framework.Graphics;
using Dalderel;

namespace WelmeVia.Lighting
{
    public abstract class XVirtualLight : IXUpdateable, IXEntity
    {
        // 材质
        protected List<XVirtualLightMaterial> Materials = new List<XVirtualLightMaterial>();

        /// <summary>
        /// Defaults are a 0.9 gray diffuse color, a white specular color, and enabled.
        /// </summary>
        public XVirtualLight()
        {
            DiffuseColor = new Vector3(0.9f);
            SpecularColor = new Vector3(1f, 1f, 1f);
            Enabled = true;
        }

        public Vector3 DiffuseColor { get; set; }
        public Vector3 SpecularColor { get; set; }
        public bool Enabled { get; set; }

        #region IXEntity Members

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// A second call throws; the first call only records the scene.
        /// </summary>
        public void Initialize(XScene scene, Dictionary<IXEntity, Dalderel.LoadingParameters.IXLoadingParameters> loadingParameters)
        {
            if (IsInitialized)
            {
                throw new WelmeVia.Debug.XAlreadyInitializedException(this);
            }
            try
            {
                Scene = scene;
                IsInitialized = true;
            }
            catch (Exception)
            {
            }
        }

        public void Unload()
        {
            // NOTE: Content manager will automatically dispose all the stuffs.
        }

        #endregion IXEntity Members

        #region IXUpdateable Members

        private bool _active = true;

        public bool Active
        {
            get
            {
                return _active;
            }
            set
            {
                _active = value;
            }
        }
        public bool ForceUpdate { get; set; }

        public XScene Scene { get; set; }

        public int UpdateOderIndex { get; set; }

        public int InitializeOderIndex { get; set; }

        #endregion IXUpdateable Members

        public abstract void Update(GameTime gameTime);

        /// <summary>
        /// Appends without checking, so binding the same material twice makes each Update write it
        /// twice. Nothing in this class removes a bound material.
        /// </summary>
        public void Bind(XVirtualLightMaterial material)
        {
            Materials.Add(material);
        }
    }
}
