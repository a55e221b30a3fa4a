// MonoGame's DesktopGL platform leaves TouchPanel.EnableMouseTouchPoint unused: this component hands
// the left mouse button to the touch panel each frame, as the touch panel's own mouse events, so the
// mouse is the phone's finger (touch points and gestures follow EnableMouseTouchPoint and
// EnableMouseGestures).
using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Stubs
{
    public class MouseTouchPoint : GameComponent
    {
        private const int TouchId = 1;

        private static readonly MethodInfo AddEvent = typeof(TouchPanel).GetMethod(
            "AddEvent", BindingFlags.NonPublic | BindingFlags.Static, null,
            new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2), typeof(bool) }, null);

        private bool _pressed;
        private Vector2 _position;

        public MouseTouchPoint(Game game)
            : base(game)
        {
        }

        public override void Update(GameTime gameTime)
        {
            var mouse = Mouse.GetState();
            var position = new Vector2(mouse.X, mouse.Y);
            bool pressed = mouse.LeftButton == ButtonState.Pressed && Game.IsActive;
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
