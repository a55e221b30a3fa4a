// Plain stand-in for the phone host's part in each frame: the left mouse button reaches the touch
// panel as the finger (MonoGame's DesktopGL platform leaves TouchPanel.EnableMouseTouchPoint unused,
// so it is handed over as the touch panel's own mouse events, which follow EnableMouseTouchPoint and
// EnableMouseGestures), and the answers of the system dialogs reach the game on its own thread,
// those that come over the network after a delay in the game's own time.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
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

        private static readonly PropertyInfo GameInstance = typeof(Game).GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Static);
        private static readonly FieldInfo GameTimeField = typeof(Game).GetField("_gameTime", BindingFlags.NonPublic | BindingFlags.Instance);

        private static readonly ConcurrentQueue<Action> Answers = new ConcurrentQueue<Action>();
        private static readonly List<KeyValuePair<TimeSpan, Action>> Later = new List<KeyValuePair<TimeSpan, Action>>();

        private static int _gameThread;
        private static bool _pressed;
        private static Vector2 _position;

        /// <summary>
        /// Called by the game once a frame, before it reads the touch panel.
        /// </summary>
        public static void Update()
        {
            _gameThread = Environment.CurrentManagedThreadId;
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

            lock (Later)
            {
                var now = Now;
                foreach (var due in Later.FindAll(later => later.Key <= now))
                    Answers.Enqueue(due.Value);
                Later.RemoveAll(later => later.Key <= now);
            }

            Action answer;
            while (Answers.TryDequeue(out answer))
                answer();
        }

        /// <summary>The game's own time: how long its updates have run.</summary>
        private static TimeSpan Now
        {
            get { return ((GameTime)GameTimeField.GetValue(GameInstance.GetValue(null))).TotalGameTime; }
        }

        /// <summary>
        /// Hands a dialog's answer to the game's thread.
        /// </summary>
        internal static void Answer(Action answer)
        {
            Answers.Enqueue(answer);
        }

        /// <summary>
        /// Runs the work on the game's thread and waits for its result.
        /// </summary>
        internal static T OnGameThread<T>(Func<T> work)
        {
            if (Environment.CurrentManagedThreadId == _gameThread)
                return work();
            T result = default(T);
            ExceptionDispatchInfo failure = null;
            using (var done = new System.Threading.ManualResetEventSlim())
            {
                Answer(() =>
                {
                    try { result = work(); }
                    catch (Exception e) { failure = ExceptionDispatchInfo.Capture(e); }
                    done.Set();
                });
                done.Wait();
            }
            if (failure != null)
                failure.Throw();
            return result;
        }

        /// <summary>
        /// Hands an answer to the game's thread once the game has run on for the delay.
        /// </summary>
        internal static void Answer(Action answer, TimeSpan delay)
        {
            lock (Later)
                Later.Add(new KeyValuePair<TimeSpan, Action>(Now + delay, answer));
        }

        private static void Touch(TouchLocationState state, Vector2 position)
        {
            AddEvent.Invoke(null, new object[] { TouchId, state, position, true });
        }
    }
}
