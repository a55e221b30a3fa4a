/*
 * Keeps a still perspective camera that is aimed by hand. Initialize takes the aspect ratio from
 * the viewport and builds the projection and the view. Pose setters only mark the view dirty, and
 * Update rebuilds the look-at matrix in World when needed. Lens setters rebuild Projection at
 * once, with the near and far planes fixed at 0.1 and 10000.
 */
using Microsoft.Xna.Framework;
using Dalderel.Core;
using System;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using System.Collections.Generic;
using Dalderel.LoadingParameters;

namespace Dalderel.Camera
{

    public class XTargetCamera : IXTargetCamera
    {
        private bool _active = true;
        /// <summary>
        /// Set by the pose setters and cleared by BuildView; it starts true so that a view is built
        /// even if Initialize stops before BuildView.
        /// </summary>
        private bool _isViewDirty = true;

        private Vector3 _position = new Vector3(10f, 5f, 10f);
        private Vector3 _target = Vector3.Zero;
        private Vector3 _up = Vector3.Up;
        private float _aspect;
        private float _verticalFieldOfView = MathHelper.ToRadians(60f);

        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            // Exceptions are logged in red and not rethrown; whatever ran before the failure stays
            // applied.
            try
            {
                Scene = scene;

                _aspect = Scene.Game.GraphicsDevice.Viewport.AspectRatio;
                _verticalFieldOfView = MathHelper.ToRadians(60f);

                // Velocity is reset here, but this class never reads it.
                Velocity = Vector3.Zero;

                BuildProjecion();
                BuildView();
            }
            catch (System.Exception ex)
            {

                XConsole.GetConsoleInstance().WriteLine(ex.Message, Microsoft.Xna.Framework.Color.Red);
            }
        }

        public void Unload()
        {
        }

        public void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            // Rebuilding only when dirty keeps an unmoved camera from recomputing its matrix every
            // frame.
            if (_isViewDirty) BuildView();
        }

        private void BuildProjecion()
        {
            // Near and far are fixed here, so only the field of view and the aspect change the
            // projection.
            Projection = Matrix.CreatePerspectiveFieldOfView(VerticalFieldOfView, Aspect, 0.1f, 10000f);
        }

        private void BuildView()
        {
            // World carries the view matrix, not a model transform.
            World = Matrix.CreateLookAt(Position, Target, Up);
            _isViewDirty = false;
        }

        public Vector3 Target
        {
            get { return _target; }
            set
            {
                _target = value;
                _isViewDirty = true;
            }
        }

        public float Aspect
        {
            get { return _aspect; }
            set
            {
                _aspect = value;
                BuildProjecion();
            }
        }

        public float VerticalFieldOfView
        {
            get { return _verticalFieldOfView; }
            set
            {
                _verticalFieldOfView = value;
                BuildProjecion();
            }
        }


        public Vector3 Position
        {
            get { return _position; }
            set
            {
                _position = value;
                _isViewDirty = true;
            }
        }

        public Vector3 Up
        {
            get { return _up; }
            set
            {
                _up = value;
                _isViewDirty = true;
            }
        }

        /// <summary>
        /// Computed on each read; Target and Position must differ for the direction to be defined.
        /// </summary>
        public Vector3 Forward
        {
            get
            {
                return Vector3.Normalize(Target - Position);
            }
        }

        public Vector3 Velocity { get; set; }

        public Matrix World { get; set; }


        public Matrix Projection { get; private set; }




        #region IXEntity Members

        public XScene Scene { get; set; }

        public int InitializeOderIndex { get; set; }

        #endregion
    }
}
