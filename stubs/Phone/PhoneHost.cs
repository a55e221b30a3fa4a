// Plain stand-in for the phone host's part in each frame: the left mouse button reaches the touch
// panel as the finger (MonoGame's DesktopGL platform leaves TouchPanel.EnableMouseTouchPoint unused,
// so it is handed over as the touch panel's own mouse events, which follow EnableMouseTouchPoint and
// EnableMouseGestures), and the answers of the system dialogs reach the game on its own thread.
using System;
using System.Collections.Concurrent;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Stubs
{
    public static class PhoneHost
    {
        private const int TouchId = 1;

        private static readonly MethodInfo AddEvent = typeof(TouchPanel).GetMethod(
            "AddEvent", BindingFlags.NonPublic | BindingFlags.Static, null,
            new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2), typeof(bool) }, null);

        private static readonly ConcurrentQueue<Action> Answers = new ConcurrentQueue<Action>();

        private static bool _pressed;
        private static Vector2 _position;

        /// <summary>
        /// Called by the game once a frame, before it reads the touch panel.
        /// </summary>
        public static void Update()
        {
            var mouse = Mouse.GetState();
            var position = new Vector2(mouse.X, mouse.Y);
            bool pressed = mouse.LeftButton == ButtonState.Pressed;
            if (pressed && !_pressed)
                Touch(TouchLocationState.Pressed, position);
            else if (pressed && position != _position)
                Touch(TouchLocationState.Moved, position);
            else if (!pressed && _pressed)
                Touch(TouchLocationState.Released, _position);
            _pressed = pressed;
            _position = position;

            Action answer;
            while (Answers.TryDequeue(out answer))
                answer();
        }

        /// <summary>
        /// Hands a dialog's answer to the game's thread.
        /// </summary>
        internal static void Answer(Action answer)
        {
            Answers.Enqueue(answer);
        }

        private static void Touch(TouchLocationState state, Vector2 position)
        {
            AddEvent.Invoke(null, new object[] { TouchId, state, position, true });
        }
    }
}
