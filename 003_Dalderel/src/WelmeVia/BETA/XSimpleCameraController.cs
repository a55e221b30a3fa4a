/*
 * Turns the virtual on-screen thumbsticks into a free-fly camera: the right stick changes yaw and
 * pitch, and the left stick moves along the resulting forward and right directions. The result is
 * written back as the camera's position, target and up vector. Stick state is read from the
 * Thumbsticks each Update, and all motion is scaled by the frame's elapsed milliseconds
 * so speed does not depend on frame rate.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Dalderel.Core;
using Dalderel.Camera;
using Dalderel.Core.Interfaces;
using Dalderel.Input;
using Dalderel.LoadingParameters;

namespace WelmeVia.BETA
{
	public class XSimpleCameraController : IXUpdateable
	{
		public float LookAroundSpeedX = .1f;
		public float LookAroundSpeedY = .1f;
		public float MoveAroundSpeedX = .025f;
		public float MoveAroundSpeedY = -.025f;
		private bool _active = true;
		private IXTargetCamera _camera;
		private Vector3 _forward = Vector3.Forward;
		private Vector3 _right = Vector3.Right;

		/// <summary>
		/// Public yaw and pitch in radians. The orientation is rebuilt from them every Update
		/// rather than accumulated, and a pitch written from outside is clamped on the next Update.
		/// </summary>
		public float HoricontalAngle;
		public float VerticalAngle;

        /// <summary>
		/// Initializes a new instance of the XSimpleCameraController class.
		/// </summary>
		/// <param name="camera">The camera.</param>
		public XSimpleCameraController(IXTargetCamera camera)
		{
            Camera = camera;
		}

		/// <summary>
		/// Gets or sets the on-screen thumbsticks that steer the camera.
		/// </summary>
		public XVirtualThumbsticks Thumbsticks { get; set; }

		/// <summary>
		/// Gets or sets the camera.
		/// </summary>
		/// <value>The camera.</value>
		public IXTargetCamera Camera
		{
			get { return _camera; }
			// A null camera is rejected here, so Update never needs to check for one.
			set { if (value == null) throw new Exception("The camera cannot be null!");
				_camera = value;
			}
		}

        /// <summary>
        /// Gets the scene.
        /// </summary>
        public XScene Scene { get; set; }

        /// <summary>
        /// Gets the init oder index <see cref="IXEntity"/>.<see cref="IXInitializable"/>.
        /// </summary>
        public int InitializeOderIndex { get; set; }

        /// <summary>
        /// Initializes the XSimpleCameraController instance <see cref="IXEntity"/>.<see cref="IXInitializable"/>.
        /// </summary>
        /// <param name="scene">The scene.</param>
        /// <param name="loadingParameters">The loading parameters.</param>
        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            try
            {
                Scene = scene;

            }
            catch (Exception e)
            { }
        }


        /// <summary>
        /// Unloads the XSimpleCameraController instance <see cref="IXEntity"/>.<see cref="IXInitializable"/>.
        /// </summary>
        public void Unload() { }

        #region IXUpdateable Members

        /// <summary>
        /// Gets the update order.
        /// </summary>
	    public int UpdateOderIndex { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether force to update even if the scene is not active.
        /// </summary>
	    public bool ForceUpdate { get; set; }

        /// <summary>
        /// Updates the camera from the virtual thumbsticks.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
		public void Update(GameTime gameTime)
		{
			if (Thumbsticks.RightThumbstickCenter.HasValue)
			{
				// Example: stick X 0.5 over 16 ms at speed 0.1 gives -0.02 × 0.5 × 16 × 0.1 =
				// -0.016 radians of yaw.
				HoricontalAngle += -.02f * ((float)(Thumbsticks.RightThumbstick.X * gameTime.ElapsedGameTime.TotalMilliseconds * LookAroundSpeedX));
				VerticalAngle += .02f * (float)(Thumbsticks.RightThumbstick.Y * gameTime.ElapsedGameTime.TotalMilliseconds * LookAroundSpeedY);
			}

			// Pitch is limited to straight up or straight down so the view cannot flip over the
			// top.
			VerticalAngle = MathHelper.Clamp(VerticalAngle, -MathHelper.PiOver2, MathHelper.PiOver2);


			var rotationMatrix =
				Matrix.CreateFromYawPitchRoll(HoricontalAngle, VerticalAngle, 0);

			_forward = Vector3.Transform(Vector3.Forward, rotationMatrix);

			_right = Vector3.Transform(Vector3.Right, rotationMatrix);

			// The up vector turns with the pitch, so it stays perpendicular to _forward.
			Camera.Up = Vector3.Transform(Vector3.Up, rotationMatrix);

			var position = Camera.Position;

			if (Thumbsticks.LeftThumbstickCenter.HasValue)
			{
				// The two negations cancel, so the step is _forward × Y × ms × MoveAroundSpeedY.
				// With the default -0.025, a stick Y of 1 over 16 ms moves 0.4 units against
				// _forward.
				position -= _forward * ((float)(-(Thumbsticks.LeftThumbstick.Y * gameTime.ElapsedGameTime.TotalMilliseconds * MoveAroundSpeedY)));
				position += _right * ((float)(Thumbsticks.LeftThumbstick.X * gameTime.ElapsedGameTime.TotalMilliseconds * MoveAroundSpeedX));
			}
			// The target is always one unit ahead along _forward, so only its direction from the
			// position matters.
			Camera.Target = (position + _forward);
			Camera.Position = position;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is active. <see cref="IXUpdateable"/>.<see cref="IXUpdateable"/>.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is active; otherwise, <c>false</c>.
		/// </value>
		public bool Active
		{
			get { return _active; }
			set { _active = value; }
		}
		#endregion
	}
}
