/*
 * Catches taps inside a rotated rectangle and reports them through an event, so a region of the
 * screen can swallow tap input and announce it to listeners.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.Input;
using Dalderel.LoadingParameters;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalderel.XFrame.Helper
{
    /// <summary>
    /// Signature of the event raised when a tap lands in the absorber's area; the handler receives
    /// the absorber itself.
    /// </summary>
    public delegate void InputAbsorbed(XFrameInputAbsorber absorber);

    public class XFrameInputAbsorber : IXInputHandler, IXEntity
    {
        private bool _inputActive = true;
        /// <summary>
        /// Only Tap gestures are requested, and because the setter is private this stays Tap.
        /// </summary>
        private GestureType _gesturesNeeded = GestureType.Tap;

        public XFrameInputAbsorber(RotatedRectangle boundingBox)
        {
            BoundingBox = boundingBox;
        }

        public RotatedRectangle BoundingBox { get; set; }
        public XScene Scene { get; set; }
        public int InitializeOderIndex { get; private set; }

        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
        }

        public void Unload()
        {
        }

        public int InputUpdateOderIndex { get; set; }

        public bool InputActive
        {
            get { return _inputActive; }
            set { _inputActive = value; }
        }

        public GestureType GesturesNeeded
        {
            get { return _gesturesNeeded; }
            private set { _gesturesNeeded = value; }
        }

        public bool HandleInput(XInputState input)
        {
            // A tap inside BoundingBox counts as handled and returns true even when no handler is
            // subscribed; any other input returns false so other handlers can take it.
            if (input.IsAreaTapped(BoundingBox))
            {
                if (OnInputAbsorbed != null)
                {
                    OnInputAbsorbed(this);
                }

                return true;
            }

            return false;
        }

        public event InputAbsorbed OnInputAbsorbed;
    }
}
