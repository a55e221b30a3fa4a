/*
 * Adapts a DPSF billboard sprite particle system to the engine's drawable and updatable entity
 * contracts. Initialize stores the scene and auto-initializes with the scene's graphics device,
 * content manager and sprite batch. It also moves the emitter to a position from loading
 * parameters keyed by this instance, when present. Each update passes in the camera position and
 * elapsed seconds, and each draw sets the matrices from the camera before drawing.
 */
using System.Collections.Generic;
using DPSF;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;

namespace Dalderel.Xparc
{
    public abstract class XDPSFParticleSystem : DefaultSprite3DBillboardParticleSystem, IXDrawable, IXUpdateable
    {
        #region IXDrawable Members

        private bool _active = true;
        private int _drawOderIndex = 1000;
        private bool _forceUpdate = true;

        public XDPSFParticleSystem()
            : base(null)
        {
        }

        #region IXEntity Members

        public XScene Scene { get; set; }

        public int InitializeOderIndex { get; private set; }

        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            Scene = scene;
            AutoInitialize(scene.Game.GraphicsDevice, scene.Content, scene.Game.SpriteBatch);
            // The type check means an entry of any other parameter type, or no entry at all,
            // leaves the emitter at its default position.
            if (loadingParameters.ContainsKey(this) && loadingParameters[this] is XparcLoadingParameters)
            {
                Emitter.PositionData.Position = (loadingParameters[this] as XparcLoadingParameters).Position;
            }
        }

        public void Unload()
        {
        }

        #endregion

        public int DrawOderIndex
        {
            get { return _drawOderIndex; }
            set { _drawOderIndex = value; }
        }

        public void Draw(GameTime gameTime)
        {
            // The system's own World is the model matrix, while the camera's World is passed as
            // the view matrix, matching how the text label projects.
            SetWorldViewProjectionMatrices(World, Scene.Camera.World, Scene.Camera.Projection);
            DrawForced();
        }

        #endregion

        #region IXUpdateable Members

        public int UpdateOderIndex { get; set; }

        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }

        public bool ForceUpdate
        {
            get { return _forceUpdate; }
            set { _forceUpdate = value; }
        }

        public virtual void Update(GameTime gameTime)
        {
            // Set before updating so this frame's particle update works with the current camera
            // position.
            CameraPosition = Scene.Camera.Position;
            // Elapsed time goes in as float seconds, so a 16.7 ms frame passes about 0.0167.
            UpdateForced((float) gameTime.ElapsedGameTime.TotalSeconds);
        }

        #endregion
    }
}
