/*
 * Turns touch input into press, tap and release events for a textured control. Each frame the
 * owner calls one HandleInput overload, which tests BoundingBox, or PreciseBoundingBox when
 * PixelPerfect is set. IsTouched carries the press state between frames, so OnPressed fires once
 * per touch and OnReleased fires once when the touch leaves. The return value tells the caller
 * whether to stop passing this frame's input to other controls.
 */
namespace Dalderel.XFrame.Controls.Interactive
{
    using Dalderel.Core;
    using Dalderel.Core.Interfaces;
    using Dalderel.Input;
    using Dalderel.LoadingParameters;
    using Dalderel.XFrame.Core;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input.Touch;
    using System.Collections.Generic;

    public class XFrameTextureButton : XFrameTexture, IXFrameInteractiveControl
    {
        /// <summary>
        /// true when pressed, false when released
        /// </summary>
        public bool IsTouched { get; set; }

        /// <summary>
        /// HandleInput here does not consult this; the list box reads it on its arrow buttons
        /// before testing taps.
        /// </summary>
        private bool _inputActive = true;
        public bool InputActive
        {
            get { return _inputActive; }
            set { _inputActive = value; }
        }

        public GestureType GesturesNeeded { get; private set; }

        public int InputUpdateOderIndex { get; set; }

        /// <summary>
        /// Returned by HandleInput whenever the button claims the input; it is true by default, so
        /// handled input is kept from later controls.
        /// </summary>
        private bool _stopFurtherInputHandling = true;
        public bool StopFurtherInputHandling
        {
            get { return _stopFurtherInputHandling; }
            set { _stopFurtherInputHandling = value; }
        }

        public XFrameTextureButton() { }

        public XFrameTextureButton(Vector2 position) : base(position) { }

        public XFrameTextureButton(Vector2 position, Vector2 size) : base(position, size) { }

        #region events

        public bool OnPressedEventAvailable() { return OnPressed != null; }

        public bool OnTapedEventAvailable() { return OnTapped != null; }

        public bool OnReleasedEventAvailable() { return OnReleased != null; }

        /// <summary>
        /// Lets outside code raise the events without any input; each one does nothing when no
        /// handler is attached.
        /// </summary>
        public void RaisePressedEvent()
        {
            if (OnPressed != null)
            { OnPressed(this); }
        }

        public void RaiseOnTapedEvent()
        {
            if (OnTapped != null)
            { OnTapped(this); }
        }

        public void RaiseOnReleasedEvent()
        {
            if (OnReleased != null)
            { OnReleased(this); }
        } 

        public event XFrameControlPressed OnPressed;
        public event XFrameControlTapped OnTapped;
        public event XFrameControlReleased OnReleased;

        #endregion events

        public override void Initialize(XScene scene, Dictionary<IXEntity, Dalderel.LoadingParameters.IXLoadingParameters> loadingParameters)
        {
            base.Initialize(scene, loadingParameters);

            // The check runs once, here: a tap handler attached after Initialize leaves
            // GesturesNeeded at its default, without Tap.
            if (OnTapped != null)
            GesturesNeeded = GestureType.Tap;
        }

        public virtual bool HandleInput(XInputState input)
        {
            // PixelPerfect picks PreciseBoundingBox over BoundingBox; the two branches are
            // otherwise the same.
            if (PixelPerfect == false)
            {
                #region X&Y
                // A tap is tested first and returns at once, so IsTouched is not changed on a tap
                // frame; without a tap handler, taps are not tested at all.
                if (OnTapped != null && input.IsAreaTapped(BoundingBox))
                {
                    OnTapped(this);
                    return _stopFurtherInputHandling;
                }
                if (input.IsAreaTouched(BoundingBox))
                {
                    // OnPressed fires only on the step from untouched to touched, so a finger held
                    // over several frames raises it once.
                    if (IsTouched == false && OnPressed != null)
                    {
                        OnPressed(this);
                    }
                    IsTouched = true;
                    // Without a press handler the touch is still tracked but not claimed, so input
                    // keeps flowing to later controls.
                    return OnPressed != null && _stopFurtherInputHandling;
                }
                else
                {
                    // IsTouched here marks a touch that has just left the area or ended; clearing
                    // it makes OnReleased fire only once. A release is claimed only when a handler
                    // exists.
                    if (IsTouched)
                    {
                        IsTouched = false;
                        if (OnReleased != null)
                        {
                            OnReleased(this);
                            return _stopFurtherInputHandling;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    return false;
                }
                #endregion X&Y
            }
            else
            {
                if (OnTapped != null && input.IsAreaTapped(PreciseBoundingBox))
                {
                    OnTapped(this);
                    return _stopFurtherInputHandling;
                }
                if (input.IsAreaTouched(PreciseBoundingBox))
                {
                    if (IsTouched == false && OnPressed != null)
                    {
                        OnPressed(this);
                    }
                    IsTouched = true;
                    return OnPressed != null && _stopFurtherInputHandling;
                }
                else
                {
                    if (IsTouched)
                    {
                        IsTouched = false;
                        if (OnReleased != null)
                        {
                            OnReleased(this);
                            return _stopFurtherInputHandling;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Follows the same flow with the areas shifted by offset, except that a touch or release
        /// is claimed whether or not OnPressed or OnReleased has a handler.
        /// </summary>
        public virtual bool HandleInput(XInputState input, Vector2 offset)
        {
            if (PixelPerfect == false)
            {
                #region X&Y
                if (OnTapped != null && input.IsAreaTapped(BoundingBox, offset))
                {
                    OnTapped(this);
                    return _stopFurtherInputHandling;
                }

                if (input.IsAreaTouched(BoundingBox, offset))
                {
                    if (IsTouched == false && OnPressed != null)
                    {
                        OnPressed(this);
                    }
                    IsTouched = true;
                    return _stopFurtherInputHandling;
                }
                else
                {
                    if (IsTouched)
                    {
                        IsTouched = false;
                        if (OnReleased != null)
                        {
                            OnReleased(this);
                        }

                        return _stopFurtherInputHandling;
                    }
                    return false;
                }
                #endregion X&Y
            }
            else
            {
                if (OnTapped != null && input.IsAreaTapped(PreciseBoundingBox, offset))
                {
                    OnTapped(this);
                    return _stopFurtherInputHandling;
                }

                if (input.IsAreaTouched(PreciseBoundingBox, offset))
                {
                    if (IsTouched == false && OnPressed != null)
                    {
                        OnPressed(this);
                    }
                    IsTouched = true;
                    return _stopFurtherInputHandling;
                }
                else
                {
                    if (IsTouched)
                    {
                        IsTouched = false;
                        if (OnReleased != null)
                        {
                            OnReleased(this);
                        }

                        return _stopFurtherInputHandling;
                    }
                    return false;
                }
            }
        }
    }
}
