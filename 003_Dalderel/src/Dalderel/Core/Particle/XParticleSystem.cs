/*
 * Wraps a DPSF particle system as a scene entity that can be drawn and updated. Initialize takes
 * the already-built system from this entity's own loading-parameters entry and auto-initializes
 * it. On any failure it leaves ParticleSystem null, and Draw, Update and Unload then do nothing.
 * Update sends the camera to the system before advancing it.
 */
using System;
using System.Collections.Generic;
using DPSF;
using Microsoft.Xna.Framework;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;

namespace Dalderel.Core.Particle
{
    public class XParticleSystem : IXDrawable, IXUpdateable
    {
        private bool _active = true;

        private int _drawOderIndex = 100000;
        private bool _visible = true;

        public DefaultSprite3DBillboardParticleSystem ParticleSystem { get; private set; }

        #region IXDrawable Members

        public int DrawOderIndex
        {
            get { return _drawOderIndex; }
            set { _drawOderIndex = value; }
        }

        public void Draw(GameTime gameTime)
        {
            if (ParticleSystem == null) return;
            ParticleSystem.Draw();
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        #endregion

        #region IXEntity Members

        public XScene Scene { get; set; }
        public int InitializeOderIndex { get; private set; }

        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            try
            {
                // A missing dictionary entry throws KeyNotFoundException. A parameter object of
                // another type makes the cast yield null and throws on access. Both land in the
                // catch below. The Scene property, not the scene argument, supplies the device and
                // content, so Scene must already be set.
                ParticleSystem = (loadingParameters[this] as XParticleSystemLoadingParameters).ParticleSystem;
                ParticleSystem.AutoInitialize(Scene.Game.GraphicsDevice, Scene.Content, Scene.Game.SpriteBatch);
            }
            catch (Exception e)
            {
                XConsole.GetConsoleInstance().WriteLine(e.Message, Color.Red);
                ParticleSystem = null;
            }
        }

        public void Unload()
        {
            if (ParticleSystem == null) return;
            ParticleSystem.Destroy();
        }

        #endregion

        #region IXUpdateable Members

        public int UpdateOderIndex { get; set; }

        public void Update(GameTime gameTime)
        {
            if (ParticleSystem == null) return;
            // Camera position and matrices are set before stepping the simulation, and the world
            // matrix is identity. Elapsed game time is passed in seconds.
            ParticleSystem.SetCameraPosition(Scene.Camera.Position);
            ParticleSystem.SetWorldViewProjectionMatrices(Matrix.Identity, Scene.Camera.World, Scene.Camera.Projection);
            ParticleSystem.Update((float) gameTime.ElapsedGameTime.TotalSeconds);
        }

        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }

        public bool ForceUpdate { get; set; }
        

        #endregion
    }
}
