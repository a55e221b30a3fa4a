/*
 * Frame control that also handles input, optionally at an offset. It can stop further input
 * handling and reports whether pressed, tapped and released handlers exist. It raises each of
 * those events on demand and keeps a touched flag.
 */
using Microsoft.Xna.Framework;
using Dalderel.Core.Interfaces;
using Dalderel.Input;

namespace Dalderel.XFrame.Core
{
    public interface IXFrameInteractiveControl : IXFrameControl, IXInputHandler
    {
        bool HandleInput(XInputState input, Vector2 offset);

        bool StopFurtherInputHandling { get; set; }

        bool OnPressedEventAvailable();
        bool OnTapedEventAvailable();
        bool OnReleasedEventAvailable();

        void RaisePressedEvent();
        void RaiseOnTapedEvent();
        void RaiseOnReleasedEvent();

        event XFrameControlPressed OnPressed;
        event XFrameControlTapped OnTapped;
        event XFrameControlReleased OnReleased;

        bool IsTouched { get; set; }
    }
}
