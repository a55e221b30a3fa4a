/*
 * Turns touch input into a rotation quaternion for a virtual trackball over a screen rectangle.
 * HandleInput maps a one-finger drag inside the rectangle onto a unit hemisphere and composes the
 * rotation from the press point to the current point onto the orientation held at press time. A
 * pinch gesture instead rolls the orientation about the camera's forward axis. On release it
 * derives a spin axis and speed, which Update keeps applying, damped each frame, whenever no drag
 * is under way.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;

namespace Dalderel.Input
{
    public class XArcball : IXInputHandler, IXUpdateable, IXEntity
    {
        // This class provides a Trackball UI behavior in a 3d View.

        // dragging inside the small dimension (width OR height) of the screen is recommended
        // this is because it will "wrap" around the Arcball nicely in both directions
        // otherwise, you wont feel like youre 'inside' the ball while manipulating it near an edge,
        // for example at (screenwidth - 1) instead of (r*width + offset) (see ScreenToVector() below)

        protected bool IsDraggingInt;
        /// <summary>
        /// Screen origin and size of the rectangle the ball covers; set by the constructors and
        /// used both to accept a press and to map points onto the ball.
        /// </summary>
        Vector2 _vec2Offset, _vec2Size;
        public float _spinAngle;

        public void SetRandomOrientation()
        {
            Random rnd = new Random();

            // Both quaternions take the random orientation, so the next drag or spin starts from
            // it.
            _qDown = Quaternion.CreateFromYawPitchRoll((float)(rnd.NextDouble() * MathHelper.TwoPi), (float)(rnd.NextDouble() * MathHelper.TwoPi), (float)(rnd.NextDouble() * MathHelper.TwoPi));

            _qNow = _qDown;
        }

        #region IXEntity Members

        public XScene Scene { get; set; }

        #endregion

        #region IXInputBehaviour Members
        public int InitializeOderIndex { get; private set; }
        public void Initialize(XScene scene, System.Collections.Generic.Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {}
        public void Unload()
        {}

        public int InputUpdateOderIndex { get; set; }

        bool _inputActive = true;
        public bool InputActive { get { return _inputActive; } set { _inputActive = value; } }       
        
        public bool HandleInput(XInputState input)
        {
            foreach (GestureSample sample in input.Gestures)
            {
                if (sample.GestureType == GestureType.Pinch)
                {
                    // v1 is the vector between the two fingers now, and v2 the same vector one
                    // gesture step earlier, found by subtracting each finger's delta. The angle
                    // between them is the twist, scaled by RotateMultiplier.
                    Vector2 v1 = sample.Position - sample.Position2;
                    Vector2 v2 = (sample.Position - sample.Delta) - ((sample.Position2 - sample.Delta2));

                    _qDown = _qNow;
                    // Premultiplying applies the roll after the existing orientation, around the
                    // camera's view axis, so twisting turns the object in screen space.
                    _qNow = Quaternion.CreateFromAxisAngle(Scene.Camera.Forward, RotateMultiplier * Tools.FindAngleBetweenTwoVectors(v1, v2)) * _qNow;

                    // Only the first pinch sample is used, and touch dragging is skipped for this
                    // whole call.
                    return false;
                }
            }


            TouchCollection tc = input.CurrentTouchCollection;

            // Dragging follows a single touch only; with zero or several touches nothing below
            // changes.
            if (tc.Count == 1)
            {
                TouchLocation tl = tc[0];

                if (tl.State == TouchLocationState.Pressed)
                {
                    if (!IsDragging)
                    {

                        // only begin dragging if press inside box
                        if ((tl.Position.X >= _vec2Offset.X) && (tl.Position.X < (_vec2Offset.X + _vec2Size.X)) &&
                            (tl.Position.Y >= _vec2Offset.Y) && (tl.Position.Y < (_vec2Offset.Y + _vec2Size.Y)))
                        {
                            // beginning a new drag
                            IsDragging = true;
                            // The drag rotation is always built relative to the press-time
                            // orientation, so _qDown snapshots it here.
                            _qDown = _qNow;
                            _vec3DownPt = ScreenToVector(tl.Position.X, tl.Position.Y);


                            if (OnStartedDragging != null)
                                OnStartedDragging(this);

                            // Cancels any spin left over from the previous release.
                            _spinAngle = 0.0f;
                        }
                    }
                }
                else if (tl.State == TouchLocationState.Released)
                {
                    if (IsDragging)
                    {
                        // Begin Spin
                        Vector3 vec3Default = ScreenToVector(_vec2Offset.X + _vec2Size.X / 2.0f, _vec2Offset.Y + _vec2Size.Y / 2.0f);

                        // The spin axis is perpendicular to the centre's ball point and the last
                        // drag point, and the angle grows with the squared distance between them.
                        // For centre (0,0,1) and last point (1,0,0), the axis is (0,1,0) and the
                        // angle is 0.75 × 2 = 1.5 radians per update.
                        _spinAxis = Vector3.Cross(vec3Default, _vec3CurrentPt);
                        _spinAngle = 0.75f * (vec3Default - _vec3CurrentPt).LengthSquared();

                        // A zero cross product means the two points are parallel, so there is no
                        // axis to normalise and the spin is dropped.
                        if (_spinAxis.LengthSquared() > 0.0f)
                            _spinAxis.Normalize();
                        else
                            _spinAngle = 0.0f;

                        if (OnStoppedDragging != null)
                            OnStoppedDragging(this);
                    }

                    IsDragging = false;
                }

                // Runs for pressed and moved touches alike while dragging, so the press itself
                // also sets _vec3CurrentPt.
                if (IsDragging)
                {
                    _vec3CurrentPt = ScreenToVector(tl.Position.X, tl.Position.Y);
                    // The rotation is rebuilt from _qDown each time rather than accumulated, so
                    // returning the finger to the press point restores the press-time orientation.
                    _qNow = QuatFromBallPoints(_vec3DownPt, _vec3CurrentPt) * _qDown;
                }
            }

            return false;
        }

        GestureType _gesturesNeeded = GestureType.Pinch | GestureType.Flick;
        public GestureType GesturesNeeded
        {
            get { return _gesturesNeeded; }
            private set { _gesturesNeeded = value; }
        }


        #endregion

        #region Events
        public delegate void StartedDragging(XArcball arcball);
        public delegate void StoppedDragging(XArcball arcball);

        public event StartedDragging OnStartedDragging;
        public event StoppedDragging OnStoppedDragging;

        #endregion

        #region Update
        private bool _active = true;
        public bool Active { get { return _active; } set { _active = value; } }
        public bool ForceUpdate { get; set; }
        public int UpdateOderIndex { get; set; }

        public void Update(GameTime gameTime)
        {
            if (!IsDragging)
            {
                // Applies the release spin on every update outside a drag, and the damping shrinks
                // the angle geometrically: at 0.99 it halves after about 69 updates.
                _qNow = Quaternion.CreateFromAxisAngle(_spinAxis, _spinAngle) * _qNow;
                _spinAngle *= _spinDamping;
            }
        }
        #endregion

        public Quaternion GetCurrentRotationQuaternion()
        {
            return _qNow;
        }

        public Matrix GetCurrentRotationMatrix()
        {
            return Matrix.CreateFromQuaternion(_qNow);
        }

        public void SetCurrentRotation(Quaternion rotation)
        {
            _qNow = rotation;
        }

        public void SetCurrentRotation(Matrix rotation)
        {
            _qNow = Quaternion.CreateFromRotationMatrix(rotation);
        }

        public Vector3 ScreenToVector(float screenX, float screenY)
        {
            // Maps the point into [-1,1] across the rectangle divided by fRadius, flipping y so up
            // is positive. Inside the unit circle the point is lifted onto the hemisphere with z =
            // sqrt(1 - x² - y²); outside, it is pulled back to the rim with z = 0. For a 400x400
            // rectangle at 0,0 and radius 1, screen (300,200) gives x = 0.5, y = 0, z ≈ 0.866.
            float x = (screenX - _vec2Offset.X - _vec2Size.X / 2.0f) / (fRadius * _vec2Size.X / 2.0f);
            float y = (screenY - _vec2Offset.Y - _vec2Size.Y / 2.0f) / (fRadius * _vec2Size.Y / -2.0f);
            float z = 0;
            float mag = x * x + y * y;

            if (mag > 1.0f)
            {
                float scale = (float)(1.0 / Math.Sqrt(mag));
                x *= scale;
                y *= scale;
            }
            else
            {
                z = (float)Math.Sqrt(1 - mag);
            }
            return new Vector3(x, y, z);
        }

        protected Quaternion QuatFromBallPoints(Vector3 from, Vector3 to)
        {
            // For unit vectors at angle θ, this gives w = cos θ and an axis scaled by sin θ, a
            // quaternion that rotates by 2θ, so the object turns twice the arc dragged on the
            // ball.
            float dot = Vector3.Dot(from, to);
            Vector3 part = Vector3.Cross(from, to);
            return new Quaternion(part.X, part.Y, part.Z, dot);
        }

        public XArcball(int x, int y, int width, int height)
        {
            _vec2Offset.X = x;
            _vec2Offset.Y = y;
            _vec2Size.X = width;
            _vec2Size.Y = height;
        }

        public XArcball(Rectangle boundingRectangle)
        {
            _vec2Offset.X = boundingRectangle.X;
            _vec2Offset.Y = boundingRectangle.Y;
            _vec2Size.X = boundingRectangle.Width;
            _vec2Size.Y = boundingRectangle.Height;
        }

        Quaternion _qDown = Quaternion.Identity, _qNow = Quaternion.Identity;
        Vector3 _vec3DownPt = new Vector3(), _vec3CurrentPt = new Vector3();
        public Vector3 _spinAxis = Vector3.Zero;
        /// <summary>
        /// Scales the ball relative to half the rectangle size; a smaller radius maps the same drag
        /// to a larger arc.
        /// </summary>
        float fRadius = 1.0f;


        public float Radius
        {
            get { return fRadius; }
            set { fRadius = value; }
        }

        public bool IsDragging
        {
            get { return IsDraggingInt; }
            private set { IsDraggingInt = value; }
        }


        float _spinDamping = 0.99f;
        public float SpinDamping
        {
            get { return _spinDamping; }
            set { _spinDamping = value; }
        }


        /// <summary>
        /// Scales the pinch twist angle; the default 2 turns the object twice as far as the fingers
        /// rotate.
        /// </summary>
        float _rotateMultiplier = 2.0f;
        public float RotateMultiplier
        {
            get { return _rotateMultiplier; }
            set { _rotateMultiplier = value; }
        }
    }
}
