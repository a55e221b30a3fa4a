/*
 * Turns touches into a horizontal slider value and reports when a drag starts and ends.
 * HandleInput starts a drag only on a fresh press inside BoundingBox and remembers that touch's
 * Id. On later calls it follows only that Id, setting SliderPosition from its X position, and ends
 * the drag once the Id is gone from the touch collection. The pressed, tapped and released members
 * exist for the interactive-control contract, but dragging never raises them.
 */
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.Input;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Core;

namespace Dalderel.XFrame.Controls.Interactive
{
    /// <summary>
    /// Drawing and the SliderPosition, LeftSliderPosition and RightSliderPosition members come from
    /// XFrameProgressIndicator; this class only adds touch tracking on top.
    /// </summary>
    public class XFrameSlider : XFrameProgressIndicator, IXFrameInteractiveControl
    {
        #region Events

        public event XFrameSliderDraggingStarted OnDraggingStarted;
        public event XFrameSliderDraggingFinished OnDraggingFinished;

        #endregion

        public int InputUpdateOderIndex { get; set; }

        /// <summary>
        /// Kept per slider instance, so each slider tracks its own touch Id; -1 while no drag is
        /// under way.
        /// </summary>
        private int _touchId = -1;//-1 Means no dragging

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

        /// <summary>
        /// These three checks only report whether a handler is subscribed, so callers can tell
        /// which events the control would raise.
        /// </summary>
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

        /// <summary>
        /// Raising is left to outside callers; nothing in this class's input handling calls these
        /// methods.
        /// </summary>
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

        public bool Dragging { get; private set; }

        public XFrameSlider(){}

        public XFrameSlider(Microsoft.Xna.Framework.Vector2 position):base(position){}

        public XFrameSlider(Microsoft.Xna.Framework.Vector2 position, Microsoft.Xna.Framework.Vector2 size):base(position, size){}

        /// <summary>
        /// Returns StopFurtherInputHandling whenever a drag starts, continues or ends, and false
        /// only when idle and no touch begins a drag. A touch counts only in the Pressed state, so
        /// a finger that slides in from outside never starts a drag.
        /// </summary>
        public bool HandleInput(Input.XInputState input)
        {
            if (!Dragging)
            {
                foreach (var t in input.CurrentTouchCollection)
                {
                    if (BoundingBox.Contains((int) t.Position.X, (int) t.Position.Y) &&
                        t.State == Microsoft.Xna.Framework.Input.Touch.TouchLocationState.Pressed)
                    {
                        Dragging = true;
                        _touchId = t.Id;
                        // Maps touch X linearly between the two end positions, for example Left.X
                        // 100, Right.X 300 and touch X 250 give (250-100)/200 = 0.75. The value is
                        // not clamped here.
                        SliderPosition = (t.Position.X - LeftSliderPosition.X)/
                                         (RightSliderPosition.X - LeftSliderPosition.X);

                        if (OnDraggingStarted != null) OnDraggingStarted(this);

                        return StopFurtherInputHandling;
                    }
                }
            }
            else
            {
                foreach (var t in input.CurrentTouchCollection)
                {
                    if (t.Id == _touchId)
                    {
                        SliderPosition = (t.Position.X - LeftSliderPosition.X)/
                                         (RightSliderPosition.X - LeftSliderPosition.X);

                        return StopFurtherInputHandling;
                    }
                }

                // The tracked Id is missing from the current collection, so the finger is gone:
                // drag state is cleared before OnDraggingFinished runs, so handlers already see
                // Dragging false.
                Dragging = false;
                _touchId = -1;
                if (OnDraggingFinished != null) OnDraggingFinished(this);

                return StopFurtherInputHandling;
            }

            return false;
        }


        /// <summary>
        /// The offset is added to the touch point both for the hit test against BoundingBox and
        /// for computing the slider value.
        /// </summary>
        public bool HandleInput(Input.XInputState input, Microsoft.Xna.Framework.Vector2 offset)
        {
            if (!Dragging)
            {
                foreach (var t in input.CurrentTouchCollection)
                {
                    if (BoundingBox.Contains((int)(t.Position.X + offset.X), (int)(t.Position.Y+offset.Y)) &&
                        t.State == Microsoft.Xna.Framework.Input.Touch.TouchLocationState.Pressed)
                    {
                        Dragging = true;
                        _touchId = t.Id;
                        SliderPosition = (t.Position.X + offset.X - LeftSliderPosition.X) /
                                         (RightSliderPosition.X - LeftSliderPosition.X);

                        if (OnDraggingStarted != null) OnDraggingStarted(this);

                        return StopFurtherInputHandling;
                    }
                }
            }
            else
            {
                foreach (var t in input.CurrentTouchCollection)
                {
                    if (t.Id == _touchId)
                    {
                        SliderPosition = (t.Position.X + offset.X - LeftSliderPosition.X) /
                                         (RightSliderPosition.X - LeftSliderPosition.X);

                        return StopFurtherInputHandling;
                    }
                }

                Dragging = false;
                _touchId = -1;
                if (OnDraggingFinished != null) OnDraggingFinished(this);

                return StopFurtherInputHandling;
            }

            return false;
        }
    }
}
