/*
 * Makes a text control act as a button that raises tapped, pressed and released events from touch
 * input. Each HandleInput call checks a tap first, then whether the area is touched. IsTouched
 * carries state between calls, so OnPressed fires only on the first touched call and OnReleased
 * only on the first call after the touch leaves. PixelPerfect picks PreciseBoundingBox instead of
 * BoundingBox as the hit area. The return value tells the caller whether to stop passing this
 * input to other controls.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input.Touch;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.Input;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Core;

namespace Dalderel.XFrame.Controls.Interactive
{
    public class XFrameTextButton : XFrameText, IXFrameInteractiveControl
    {
        public int InputUpdateOderIndex { get; set; }

        private bool _inputActive = true;

        public bool InputActive
        {
            get { return _inputActive; }
            set { _inputActive = value; }
        }

        public Microsoft.Xna.Framework.Input.Touch.GestureType GesturesNeeded { get; private set; }

        private bool _stopFurtherInputHandling = true;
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
            if (OnPressed != null) OnPressed(this);
        }

        public void RaiseOnTapedEvent()
        {
            if (OnTapped != null) OnTapped(this);
        }

        public void RaiseOnReleasedEvent()
        {
            if (OnReleased != null) OnReleased(this);

        }

        public event XFrameControlPressed OnPressed;
        public event XFrameControlTapped OnTapped;
        public event XFrameControlReleased OnReleased;

        public XFrameTextButton(string text):base(text)
        {

        }

        public XFrameTextButton(string text, Microsoft.Xna.Framework.Vector2 position)
            : base(text, position)
        {
            
        }

        /// <summary>
        /// GesturesNeeded becomes Tap only if a tap handler is already subscribed when Initialize
        /// runs; a handler added afterwards does not change it.
        /// </summary>
        public override void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            base.Initialize(scene, loadingParameters);


            if (OnTapped != null)
                GesturesNeeded = GestureType.Tap;
        }

        /// <summary>
        /// Tap is tested before touch, so a tap with a subscribed OnTapped returns at once and
        /// neither changes IsTouched nor raises OnPressed in that call.
        /// </summary>
        public virtual bool HandleInput(XInputState input)
        {
            if (!PixelPerfect)
            {
                // Without a tap handler, tap detection is skipped and a tap falls through to the
                // touched and released logic.
                if (OnTapped != null && input.IsAreaTapped(BoundingBox))
                {
                    OnTapped(this);

                    return _stopFurtherInputHandling;
                }

                if (input.IsAreaTouched(BoundingBox))
                {
                    if (!IsTouched)
                    {
                        //Noch nicht als Berührt markiert
                        if (OnPressed != null)
                            OnPressed(this);
                    }

                    IsTouched = true;

                    // Input is claimed while touched only if a press handler exists and stopping
                    // is enabled, so a button without OnPressed lets the touch pass on to later
                    // controls.
                    return OnPressed != null && _stopFurtherInputHandling;
                }
                else
                {
                    // Release is detected as the touched-to-untouched transition; input is claimed
                    // on release only when OnReleased is subscribed, otherwise false is returned.
                    if (IsTouched)
                    {
                        IsTouched = false;

                        if (OnReleased != null)
                        {
                            OnReleased(this);
                            return _stopFurtherInputHandling;
                        }
                        return false;
                    }
                    return false;
                }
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
                    if (!IsTouched)
                    {
                        //Noch nicht als Berührt markiert
                        if (OnPressed != null)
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
                        return false;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Same flow with the offset passed into the area tests, but here a touched or released
        /// button returns StopFurtherInputHandling whether or not a press or release handler is
        /// subscribed.
        /// </summary>
        public virtual bool HandleInput(XInputState input, Microsoft.Xna.Framework.Vector2 offset)
        {
            if (!PixelPerfect)
            {

                if (OnTapped != null && input.IsAreaTapped(BoundingBox, offset))
                {
                    OnTapped(this);

                    return _stopFurtherInputHandling;
                }
                if (input.IsAreaTouched(BoundingBox, offset))
                {
                    if (!IsTouched)
                    {
                        //Noch nicht als Berührt markiert
                        if (OnPressed != null)
                            OnPressed(this);
                    }

                    IsTouched = true;

                    // Unlike the overload without offset, the press handler is not checked before
                    // claiming the input.
                    return _stopFurtherInputHandling;
                }
                if (IsTouched)
                {
                    IsTouched = false;

                    if (OnReleased != null)
                        OnReleased(this);

                    return _stopFurtherInputHandling;
                }
                return false;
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
                    if (!IsTouched)
                    {
                        //Noch nicht als Berührt markiert
                        if (OnPressed != null)
                            OnPressed(this);
                    }

                    IsTouched = true;

                    return _stopFurtherInputHandling;
                }
                if (IsTouched)
                {
                    IsTouched = false;

                    if (OnReleased != null)
                        OnReleased(this);

                    return _stopFurtherInputHandling;
                }
                return false;
            }
        }
    }
}
