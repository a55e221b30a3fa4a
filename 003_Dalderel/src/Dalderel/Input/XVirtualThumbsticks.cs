/*
 * Turns touch input into two virtual thumbsticks. Each HandleInput call first finds the touches
 * already tracked by id. It then lets an untracked touch claim a free stick, either by that
 * stick's area or by the left or right screen half. The first touch position becomes the stick's
 * center and later positions move it. When a stick's touch ends, its center and id are cleared and
 * its reading drops to zero. The stick getters scale the offset from the center by
 * MaxThumbstickDistance and clamp the result to unit length.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;

namespace Dalderel.Input
{
    public class XVirtualThumbsticks : IXInputHandler
    {
        private Vector2 _leftPosition;
        private Vector2 _rightPosition;

        public float MaxThumbstickDistance { get { return _maxThumbstickDistance; } set { _maxThumbstickDistance = value; } }
        public Vector2? LeftThumbstickCenter { get; private set; }
        public Vector2? RightThumbstickCenter { get; private set; }

        public Vector2 LeftThumbstick
        {
            get
            {
                if (!LeftThumbstickCenter.HasValue)
                    return Vector2.Zero;

                // For example, with center (100,300), position (130,340) and a distance of 60,
                // this gives (0.5,0.667). Its squared length is 0.69, so it is returned as is. A
                // position of (220,300) gives (2,0), which is normalized to (1,0).
                Vector2 temp = (_leftPosition - LeftThumbstickCenter.Value) / MaxThumbstickDistance;

                if (temp.LengthSquared() > 1f)
                    temp.Normalize();

                return temp;
            }
        }
        public Vector2 RightThumbstick
        {
            get
            {
                if (!RightThumbstickCenter.HasValue)
                    return Vector2.Zero;

                Vector2 temp = (_rightPosition - RightThumbstickCenter.Value) / MaxThumbstickDistance;

                if (temp.LengthSquared() > 1f)
                    temp.Normalize();

                return temp;
            }
        }

        public bool RightThumbstickActive { get { return _rightThumbstickActive; } set { _rightThumbstickActive = value; } }
        public bool LeftThumbstickActive { get { return _leftThumbstickActive; } set { _leftThumbstickActive = value; } }
        public Rectangle? LeftThumbstickArea { get; set; }
        public Rectangle? RightThumbstickArea { get; set; }

        private float _maxThumbstickDistance = 60;
        private bool _rightThumbstickActive = true;
        private bool _leftThumbstickActive = true;

        /// <summary>
        /// These ids are static, so every instance shares the same tracked touches. -1 means no
        /// touch holds the stick.
        /// </summary>
        private static int _leftId = -1;
        private static int _rightId = -1;

        private bool _inputActive = true;

        #region IXInputHandler Members

        public XScene Scene { get; set; }
        public int InitializeOderIndex { get; private set; }

        public virtual void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
        }

        public void Unload()
        {
        }

        public int InputUpdateOderIndex { get; set; }

        public bool InputActive { get { return _inputActive; } set { _inputActive = value; } }

        public Boolean HandleInput(XInputState input)
        {
            TouchLocation? leftTouch = null;
            TouchLocation? rightTouch = null;

            foreach (TouchLocation touch in input.CurrentTouchCollection)
            {
                if (touch.Id == _leftId)
                    leftTouch = touch;
                else if (touch.Id == _rightId)
                    rightTouch = touch;
                else
                {
                    TouchLocation previousTouch;
                    // A new touch is placed using its previous location when one exists, so the
                    // center starts where the finger first landed.
                    if (!touch.TryGetPreviousLocation(out previousTouch)) previousTouch = touch;

                    // The left stick is checked first, and continue stops a touch it claims from
                    // also claiming the right one. While an id is still -1, a later qualifying
                    // touch in the same collection overwrites an earlier one.
                    if (_leftId == -1 && LeftThumbstickActive)
                    {
                        if (LeftThumbstickArea.HasValue)
                        {
                            if (LeftThumbstickArea.Value.Contains((int)previousTouch.Position.X, (int)previousTouch.Position.Y))
                            {
                                leftTouch = previousTouch;
                                continue;
                            }
                        }
                        else if (previousTouch.Position.X < TouchPanel.DisplayWidth / 2f)
                        {
                            leftTouch = previousTouch;
                            continue;
                        }
                    }


                    if (_rightId == -1 && RightThumbstickActive)
                    {
                        if (RightThumbstickArea.HasValue)
                        {
                            if (RightThumbstickArea.Value.Contains((int)previousTouch.Position.X, (int)previousTouch.Position.Y))
                                rightTouch = previousTouch;
                        }
                        else if (previousTouch.Position.X >= TouchPanel.DisplayWidth / 2f)
                            rightTouch = previousTouch;
                    }
                }
            }

            if (leftTouch != null)
            {
                // The center is fixed only once per press, and each later frame moves just the
                // position. This lets the offset grow as the finger slides away from where it
                // started.
                if (!LeftThumbstickCenter.HasValue)
                    LeftThumbstickCenter = leftTouch.Value.Position;

                _leftPosition = leftTouch.Value.Position;
                _leftId = leftTouch.Value.Id;
            }
            else
            {
                // No matching touch this frame releases the stick, so LeftThumbstick returns zero.
                LeftThumbstickCenter = null;
                _leftId = -1;
            }

            if (rightTouch != null)
            {
                if (!RightThumbstickCenter.HasValue)
                    RightThumbstickCenter = rightTouch.Value.Position;

                _rightPosition = rightTouch.Value.Position;
                _rightId = rightTouch.Value.Id;
            }
            else
            {
                RightThumbstickCenter = null;
                _rightId = -1;
            }

            // Returns false on every call.
            return false;
        }

        #endregion

        public GestureType GesturesNeeded { get; private set; }
    }
}
