// MonoGame's DesktopGL platform leaves TouchPanel.EnableMouseTouchPoint unused: Update hands the left
// mouse button to the touch panel as the touch panel's own mouse events, so the mouse is the
// phone's finger (touch points and gestures follow EnableMouseTouchPoint and EnableMouseGestures).
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Stubs
{
    public static class MouseTouchPoint
    {
        private const int TouchId = 1;

        private static readonly MethodInfo AddEvent = typeof(TouchPanel).GetMethod(
            "AddEvent", BindingFlags.NonPublic | BindingFlags.Static, null,
            new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2), typeof(bool) }, null);

        private static bool _pressed;
        private static Vector2 _position;

        /// <summary>
        /// Called once a frame, before the touch panel is read.
        /// </summary>
        public static void Update()
        {
            var mouse = Mouse.GetState();
            var position = new Vector2(mouse.X, mouse.Y);
            bool pressed = mouse.LeftButton == ButtonState.Pressed;
            if (pressed && !_pressed)
                Send(TouchLocationState.Pressed, position);
            else if (pressed && position != _position)
                Send(TouchLocationState.Moved, position);
            else if (!pressed && _pressed)
                Send(TouchLocationState.Released, _position);
            _pressed = pressed;
            _position = position;
        }

        private static void Send(TouchLocationState state, Vector2 position)
        {
            AddEvent.Invoke(null, new object[] { TouchId, state, position, true });
        }
    }
}
