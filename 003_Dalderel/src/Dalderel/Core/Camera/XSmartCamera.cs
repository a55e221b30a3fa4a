/*
 * Positions a perspective camera each frame in one of four modes. It turns its position, target
 * and up vector into a look-at matrix stored in World, with a perspective projection stored in
 * Projection. Initialize must run first: it sets the starting pose and aspect ratio and builds
 * both matrices. Update then takes the branch for the current mode, and every mode except Simple
 * reads ChaseEntity's World each frame. AdvancedChase moves the position with a mass-spring-damper
 * step whose state lives in Velocity. Pose setters only mark the view dirty, while lens setters
 * rebuild the projection at once.
 */
using Microsoft.Xna.Framework;
using System;
using Dalderel.Camera;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using System.Collections.Generic;

namespace Dalderel.Core.Camera
{

    public class XSmartCamera : IXTargetCamera, IXCamera, IXTransformable
    {
        private bool _active = true;
        private XSmartCameraMode _mode;
        #region parameters for simple aim
        /// <summary>
        /// Set by the Target, Position and Up setters and cleared by BuildView; only the Simple
        /// mode checks it, because the other modes rebuild the view every frame.
        /// </summary>
        private bool _isViewDirty = true;
        #endregion
        #region parameters for simple chase
        /// <summary>
        /// Spring constants for AdvancedChase: force = -stiffness * stretch - damping * velocity,
        /// and force divided by mass gives the acceleration.
        /// </summary>
        private float _damping = 800f;
        /// <summary>
        /// Camera offset from the chased entity, measured along the entity's axes; with the
        /// default, Y = 2 lifts the camera 2 units and Z = 5 moves it 5 units along the third axis.
        /// </summary>
        private Vector3 _desiredPositionOffset = new Vector3(0.25f, 2f, 5f);
        /// <summary>
        /// Look-at offset from the chased entity, so the default aims 1 unit above the entity's
        /// origin.
        /// </summary>
        private Vector3 _lookAtOffset = new Vector3(0f, 1f, 0f);
        private float _mass = 50f;
        private float _stiffness = 1000f;
        /// <summary>
        /// Rest point of the spring, recomputed every AdvancedChase frame; _position is pulled
        /// toward it, never set to it.
        /// </summary>
        private Vector3 _desiredPosition;
        #endregion
        #region view paramaters- for both mode
        private float _aspect;

        private Vector3 _position;
        private Vector3 _target;
        private Vector3 _up;

        /// <summary>
        /// Lens defaults: 60 degree vertical field of view, near plane 0.1, far plane 1000.
        /// </summary>
        private float _verticalFieldOfView = MathHelper.ToRadians(60f);
        private float _farPlane = 1000f;
        private float _nearPlane = 0.1f;
        #endregion

        public XSmartCameraMode Mode
        {
            get
            {
                return _mode;
            }

            set
            {
                // A mode other than Simple is refused with a console warning while ChaseEntity is
                // null, because Update reads ChaseEntity.World in every mode except Simple.
                if (value == XSmartCameraMode.SimpleChase || value == XSmartCameraMode.AdvancedChase || value == XSmartCameraMode.Fixed)
                {
                    if (ChaseEntity == null)
                    {
                        XConsole.GetConsoleInstance().WriteLine("the chase entity cannot be null in the simple chase mode!", Color.Red);
                        return;
                    }
                }
                _mode = value;
            }
        }

        /// <summary>
        /// the entity that the camera will chase
        /// </summary>
        public IXTransformable ChaseEntity { get; set; }

        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            // Any exception is written to the console in red and not rethrown, so steps after the
            // failing one do not run.
            try
            {
                Scene = scene;

                // initialize the view paramaters
                _position = new Vector3(10f, 5f, 10f);
                _up = Vector3.Up;
                _target = new Vector3(0f);
                // Aspect is read from the viewport only here; a later viewport change takes effect
                // only through the Aspect setter.
                _aspect = Scene.Game.GraphicsDevice.Viewport.AspectRatio;

                // Clears the spring state so AdvancedChase starts from rest.
                Velocity = Vector3.Zero;

                // build the first view and projection matrix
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

        public void Update(GameTime gameTime)
        {
            switch (Mode)
            {
                case XSmartCameraMode.Simple:
                    #region simple logic: move the camera manually
                    // Rebuilds only after a pose setter changed something, so an unmoved camera
                    // keeps its last matrix.
                    if (_isViewDirty) BuildView();
                    #endregion
                    break;
                case XSmartCameraMode.SimpleChase:
                    #region simple chase : move the camera to the follow entity but without indication of the follow entity's orientation (the camera can NOT rotate with the followed entity)
                    // Only the look-at point follows the entity; Position and Up stay as they were
                    // set, so the camera turns in place to watch it.
                    Target = ChaseEntity.World.Translation;
                    BuildView();
                    #endregion
                    break;
                case XSmartCameraMode.Fixed:
                    #region fixed mode: set the camera with hand and it is like an extra node of the follow entity
                    // when the follow entity rotates the camera will rotate with it
                    Target = ChaseEntity.World.Translation + ChaseEntity.World.Forward * LookAtOffset.Z + ChaseEntity.World.Right * LookAtOffset.X + ChaseEntity.World.Up * LookAtOffset.Y;
                    // Z is taken along the entity's Forward here, so the default offset (0.25, 2,
                    // 5) puts the camera 5 units ahead of the entity, 2 above it and 0.25 to its
                    // right, and it turns with the entity.
                    Position = ChaseEntity.World.Translation + ChaseEntity.World.Forward * DesiredPositionOffset.Z + ChaseEntity.World.Right * DesiredPositionOffset.X + ChaseEntity.World.Up * DesiredPositionOffset.Y;
                    // when the follow entity rotates the camera won't move but rotate with it in the fixed relative position
                    Up = ChaseEntity.World.Up;
                    BuildView();
                    #endregion
                    break;
                case XSmartCameraMode.AdvancedChase:
                    #region the smoothest chase mode: the camera's desired position will influenced by the follow entity's trasformation matrix, and it has the sense of hit and bounce back
                    // The basis uses the entity's forward but the camera's own Up, so the entity's
                    // up vector does not tilt the camera. XNA stores Forward negated in the third
                    // row, and TransformNormal rotates without translating, so the default Z = 5
                    // lands the rest point 5 units behind the entity and Y = 2 lands it 2 units
                    // along Up.
                    Matrix rotation = Matrix.Identity;

                    rotation.Forward = ChaseEntity.World.Forward;
                    rotation.Up = Up;
                    rotation.Right = Vector3.Cross(Up, ChaseEntity.World.Forward);

                    // Calculate position the camera would like to be at
                    _desiredPosition = ChaseEntity.World.Translation + Vector3.TransformNormal(DesiredPositionOffset, rotation);

                    // Set the look at to be away from the target a bit, and rotated properly
                    Target = ChaseEntity.World.Translation + Vector3.TransformNormal(LookAtOffset, rotation);

                    // Frame time in seconds scales both integration steps below.
                    float elapsedSeconds = (float)(gameTime.ElapsedGameTime.TotalSeconds);

                    // Calculate spring force
                    Vector3 stretch = _position - _desiredPosition;
                    // Worked case with the defaults and zero Velocity: a stretch of (1, 0, 0)
                    // gives a force of (-1000, 0, 0), and dividing by mass 50 gives an
                    // acceleration of -20. At 1/30 s that yields a velocity of about -0.667 and a
                    // move of about -0.022 toward the rest point. Damping then opposes the growing
                    // velocity.
                    Vector3 force = -_stiffness * stretch - _damping * Velocity;

                    // Apply acceleration
                    Vector3 acceleration = force / _mass;
                    // Velocity is updated before position, and the new velocity already moves the
                    // camera in this frame.
                    Velocity += acceleration * elapsedSeconds;

                    // Apply velocity
                    _position += Velocity * elapsedSeconds;

                    BuildView();
                    #endregion
                    break;
            }
        }

        public Vector3 DesiredPositionOffset
        {
            get { return _desiredPositionOffset; }
            set { _desiredPositionOffset = value; }
        }
        public Vector3 LookAtOffset
        {
            get { return _lookAtOffset; }
            set { _lookAtOffset = value; }
        }
        public float Stiffness
        {
            get { return _stiffness; }
            set { _stiffness = value; }
        }
        public float Damping
        {
            get { return _damping; }
            set { _damping = value; }
        }
        public float Mass
        {
            get { return _mass; }
            set { _mass = value; }
        }
        /// <summary>
        /// Reads the lens values through their properties; every lens setter calls this, so
        /// Projection always matches the latest values.
        /// </summary>
        private void BuildProjecion()
        {
            Projection = Matrix.CreatePerspectiveFieldOfView(VerticalFieldOfView, Aspect, NearPlane, FarPlane);
        }

        /// <summary>
        /// Stores the look-at view matrix in World and clears the dirty flag.
        /// </summary>
        private void BuildView()
        {
            World = Matrix.CreateLookAt(Position, Target, Up);
            _isViewDirty = false;
        }

        /// <summary>
        /// Puts the camera straight at the spring rest point AdvancedChase computes, so the spring
        /// starts with zero stretch instead of swinging in from the old position. Velocity is left
        /// unchanged. Needs ChaseEntity set and uses the current Up.
        /// </summary>
        public void SetDesiredPositionDirectly()
        {


            Matrix rotation = Matrix.Identity;

            rotation.Forward = ChaseEntity.World.Forward;
            rotation.Up = Up;
            rotation.Right = Vector3.Cross(Up, ChaseEntity.World.Forward);

            // Calculate position the camera would like to be at
            _position = ChaseEntity.World.Translation + Vector3.TransformNormal(DesiredPositionOffset, rotation);
        }

        public Vector3 Target
        {
            get { return _target; }
            // The new target reaches World only at the next BuildView, not here.
            set
            {
                _target = value;
                _isViewDirty = true;
            }
        }

        /// <summary>
        /// Lens setters rebuild Projection immediately, unlike the pose setters.
        /// </summary>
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

        public float NearPlane
        {
            get { return _nearPlane; }
            set
            {
                _nearPlane = value;
                BuildProjecion();
            }
        }

        public float FarPlane
        {
            get { return _farPlane; }
            set
            {
                _farPlane = value;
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
        /// Computed on each read from Target and Position, which must differ for the direction to
        /// be defined.
        /// </summary>
        public Vector3 Forward
        {
            get
            {
                return Vector3.Normalize(Target - Position);
            }
        }

        /// <summary>
        /// Spring state for AdvancedChase; the other modes never change it.
        /// </summary>
        public Vector3 Velocity { get; set; }

        /// <summary>
        /// Holds the view matrix from BuildView; a value assigned directly is overwritten at the
        /// next rebuild.
        /// </summary>
        public Matrix World { get; set; }


        public Matrix Projection { get; private set; }





        #region IXEntity Members

        public XScene Scene { get; set; }

        /// <summary>
        /// The initialize-order comparer sorts entities by this value.
        /// </summary>
        public int InitializeOderIndex { get; set; }

        #endregion
        private int _updateOderIndex = int.MinValue;
    }
}
