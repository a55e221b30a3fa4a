/*
 * Entity contract for input handling with an order index, an active flag and the touch gestures it
 * needs.
 */
using Microsoft.Xna.Framework.Input.Touch;
using Dalderel.Input;

namespace Dalderel.Core.Interfaces
{
    public interface IXInputHandler : IXEntity
    {
        int InputUpdateOderIndex { get; set; }
        bool InputActive { get; set; }
        GestureType GesturesNeeded { get; }

        bool HandleInput(XInputState input);
    }
}
