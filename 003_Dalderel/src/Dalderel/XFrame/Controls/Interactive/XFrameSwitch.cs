/*
 * Turns the progress indicator into an on/off switch whose marker sits at 0 when off and at 1 when
 * on, toggled by a tap. HandleInput reports taps, presses and releases through OnTapped, OnPressed
 * and OnReleased, and its return value tells the caller whether to stop passing the input on.
 * Initialize subscribes a handler to OnTapped that flips State. The State setter then raises
 * OnSwitchTriggering, or snaps the marker when nothing listens, and then raises OnSwitchTriggered.
 * IsTouched carries a press across calls, so a release is reported on the first call after the
 * touch leaves the area.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Dalderel.Core.Interfaces;
using Dalderel.Input;
using Dalderel.Animation;
using System.Collections.Generic;
using Dalderel.LoadingParameters;
using Dalderel.Core;
using Dalderel.XFrame.Core;

namespace Dalderel.XFrame.Controls.Interactive
{
    public class XFrameSwitch : XFrameProgressIndicator, IXFrameInteractiveControl
    {
        /// <summary>
        /// Returned by HandleInput after it raises an event, to tell the caller whether the input
        /// is consumed; defaults to true.
        /// </summary>
        bool _stopFurtherInputHandling = true;
        bool _inputActive = true;

        public delegate void XFrameSwitchTriggered(XFrameSwitch sender);
        public event XFrameSwitchTriggered OnSwitchTriggered;

        public delegate void XFrameSwitchTriggering(XFrameSwitch sender);
        public event XFrameSwitchTriggering OnSwitchTriggering;

        bool _state;
        public bool State
        {
            get { return _state; }
            set
            {
                // The new value is stored before either event, so handlers read it. A subscriber
                // to OnSwitchTriggering takes over moving the marker, so the instant snap happens
                // only when there is none.
                _state = value;
                if (OnSwitchTriggering != null)
                    OnSwitchTriggering(this);
                else
                    SliderPosition = State ? 1 : 0;
                if (OnSwitchTriggered != null)
                    OnSwitchTriggered(this);
            }
        }

        public GestureType GesturesNeeded
        {
            // Taps are the only gesture type the switch asks for; presses and releases come from
            // touch state.
            get { return GestureType.Tap; }
        }

        public bool StopFurtherInputHandling
        {
            get { return _stopFurtherInputHandling; }
            set { _stopFurtherInputHandling = value; }
        }

        public bool IsTouched { get; set; }

        public bool OnPressedEventAvailable()
        {
            return OnPressed != null;
        }

        public bool OnTapedEventAvailable()
        {
            return OnTapped != null;
        }

        public bool OnReleasedEventAvailable()
        {
            return OnReleased != null;
        }

        public void RaisePressedEvent()
        {
            if (OnPressed != null)
                OnPressed(this);
        }

        public void RaiseOnTapedEvent()
        {
            if (OnTapped != null)
                OnTapped(this);
        }

        public void RaiseOnReleasedEvent()
        {
            if (OnReleased != null)
                OnReleased(this);
        }

        public event XFrameControlPressed OnPressed;
        public event XFrameControlTapped OnTapped;
        public event XFrameControlReleased OnReleased;

        /// <summary>
        /// The field is set directly, so no switch event fires during construction. The end points
        /// are not computed yet, so this only stores the fraction; Initialize's UpdateSlider later
        /// places the marker at it.
        /// </summary>
        public XFrameSwitch(bool state)
        {
            _state = state;
            SliderPosition = State ? 1 : 0;
        }

        public XFrameSwitch(Vector2 position, bool state)
            : base(position)
        {
            _state = state;
            SliderPosition = State ? 1 : 0;
        }

        public XFrameSwitch(Vector2 position, Vector2 size, bool state)
            : base(position, size)
        {
            _state = state;
            SliderPosition = State ? 1 : 0;
        }

        /// <summary>
        /// Changes State without raising OnSwitchTriggering or OnSwitchTriggered;
        /// OnSliderPositionChanged still fires.
        /// </summary>
        protected void SetStateWithoutEvents(bool state)
        {
            _state = state;
            SliderPosition = State ? 1 : 0;
        }

        public int InputUpdateOderIndex { get; set; }

        public bool InputActive
        {
            get
            {
                return _inputActive;
            }
            set
            {
                _inputActive = value;
            }
        }

        public override  void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
 	         base.Initialize(scene, loadingParameters);
             // After this, OnTapped is never null, so the tap branch of HandleInput is live and
             // each tap flips State.
             OnTapped += new XFrameControlTapped(XFrameSwitch_OnTapped);
        }

        void XFrameSwitch_OnTapped(IXFrameInteractiveControl sender)
        {
            State = !State;
        }

        /// <summary>
        /// A tap is checked first and returns at once, so the press tracking below does not run for
        /// it. While the area is touched, OnPressed fires only on the first call, and the input is
        /// consumed only if OnPressed has a subscriber. Once the touch leaves, OnReleased fires
        /// once, and without a subscriber the release is not consumed.
        /// </summary>
        public virtual bool HandleInput(XInputState input)
        {
            // PixelPerfect selects the precise bounding box; the two branches are otherwise
            // identical.
            if (PixelPerfect)
            {
                if (this.OnTapped != null && input.IsAreaTapped(this.PreciseBoundingBox))
                {
                    OnTapped((this));
                    return StopFurtherInputHandling;
                }

                if (input.IsAreaTouched(PreciseBoundingBox))
                {
                    if (!IsTouched && OnPressed != null)
                        OnPressed((this));

                    IsTouched = true;
                    return (OnPressed != null) && StopFurtherInputHandling;
                }
                else if (IsTouched)
                {
                    IsTouched = false;
                    if (OnReleased != null)
                    {
                        OnReleased((this));
                        return StopFurtherInputHandling;
                    }
                    return false;
                }
                return false;
            }
            else
            {
                if (this.OnTapped != null && input.IsAreaTapped(this.BoundingBox))
                {
                    OnTapped((this));
                    return StopFurtherInputHandling;
                }

                if (input.IsAreaTouched(BoundingBox))
                {
                    if (!IsTouched && OnPressed != null)
                        OnPressed((this));

                    IsTouched = true;
                    return (OnPressed != null) && StopFurtherInputHandling;
                }
                else if (IsTouched)
                {
                    IsTouched = false;
                    if (OnReleased != null)
                    {
                        OnReleased((this));
                        return StopFurtherInputHandling;
                    }
                    return false;
                }

                return false;
            }
        }

        /// <summary>
        /// Same as HandleInput(input) with the hit areas shifted by offset. The difference is that
        /// a touch or a release returns StopFurtherInputHandling whether or not OnPressed or
        /// OnReleased has a subscriber.
        /// </summary>
        public virtual bool HandleInput(XInputState input, Vector2 offset)
        {
            if (PixelPerfect)
            {
                if (OnTapped != null && input.IsAreaTapped(PreciseBoundingBox, offset))
                {
                    OnTapped((this));
                    return StopFurtherInputHandling;
                }

                if (input.IsAreaTouched(PreciseBoundingBox, offset))
                {
                    if (!IsTouched && OnPressed != null)
                        OnPressed((this));

                    IsTouched = true;
                    return StopFurtherInputHandling;
                }
                else if (IsTouched)
                {
                    IsTouched = false;
                    if (OnReleased != null)
                        OnReleased((this));
                    return StopFurtherInputHandling;
                }

                return false;
            }
            else
            {
                if (OnTapped != null && input.IsAreaTapped(BoundingBox, offset))
                {
                    OnTapped((this));
                    return StopFurtherInputHandling;
                }

                if (input.IsAreaTouched(BoundingBox, offset))
                {
                    if (!IsTouched && OnPressed != null)
                        OnPressed((this));
                    
                    IsTouched = true;
                    return StopFurtherInputHandling;
                }
                else if (IsTouched)
                {
                    IsTouched = false;
                    if (OnReleased != null)
                        OnReleased((this));
                    return StopFurtherInputHandling;
                }

                return false;
            }
        }
    }
}
