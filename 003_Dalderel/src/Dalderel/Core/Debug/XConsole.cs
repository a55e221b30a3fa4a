/*
 * Collects colored debug lines in a shared, size-capped buffer and draws them at the top left of
 * the screen until no new line has arrived for a set time. XConsole has one lazily created
 * instance: WriteLine raises OnLineAvailable and then appends to Buffer. XConsoleDrawer subscribes
 * when it is constructed and restarts its timer on each line. On timeout it hides and empties the
 * buffer.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Dalderel.Core.Debug
{
    public class XConsole
    {
        private static XConsole _consoleInstance;

        public delegate void LineAvailableEvent(XConsoleLine line);

        public event LineAvailableEvent OnLineAvailable;

        internal readonly List<XConsoleLine> Buffer = new List<XConsoleLine>();

        public void WriteLine(string text, Color color)
        {
            var line = new XConsoleLine()
            {
                Color = color,
                Content = text
            };

            // Listeners see the line before it is buffered; the drawer uses this to restart its
            // timeout.
            if (OnLineAvailable != null)
                OnLineAvailable(line);

            Buffer.Add(line);

            // Drops the oldest line once the cap is passed, so with 25 the 26th write removes the
            // first. Only one line goes per write, so lowering BUFFER_SIZE shrinks the buffer one
            // line per later write.
            if (Buffer.Count > BUFFER_SIZE)
                Buffer.RemoveAt(0);
        }

        // the console instance
        private XConsole()
        {
        }

        /// <summary>
        /// Created on first request; every caller shares the same buffer and event.
        /// </summary>
        public static XConsole GetConsoleInstance()
        {
            if (_consoleInstance == null)
                _consoleInstance = new XConsole();
            return _consoleInstance;
        }

        // predefined buffer size
        public int BUFFER_SIZE = 25;
    }


    public class XConsoleDrawer
    {
        /// <summary>
        /// Milliseconds without a new line before the console hides and clears; -1 turns the
        /// timeout off.
        /// </summary>
        public double TIME_OUT = 5000;

        private bool _visible = true;
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        internal XConsoleDrawer(XGame game)
        {
            XConsole.GetConsoleInstance().OnLineAvailable += new XConsole.LineAvailableEvent(XConsoleDrawer_OnLineAvailable);
            Game = game;
        }

        private double _timeoutCounter;
        void XConsoleDrawer_OnLineAvailable(XConsoleLine line)
        {
            _timeoutCounter = 0;
            Visible = true;
        }

        public XGame Game
        {
            get;
            private set;
        }


        public void Draw(GameTime gameTime)
        {
            _timeoutCounter += gameTime.ElapsedGameTime.TotalMilliseconds;
            // After a timeout this branch runs every frame and clears whatever is still buffered;
            // since Draw does not read Visible, clearing is what empties the screen.
            if (_timeoutCounter >= TIME_OUT && TIME_OUT != -1)
            {
                Visible = false;
                XConsole.GetConsoleInstance().Buffer.Clear();
            }

            Game.SpriteBatch.Begin();

            for (int i = 0; i < XConsole.GetConsoleInstance().Buffer.Count; i++)
            {

                XConsoleLine line = XConsole.GetConsoleInstance().Buffer[i];

                // Each line sits one font line-spacing below the last, starting at y = 0.
                int offset = i * Game.Font.LineSpacing;

                Game.SpriteBatch.DrawString(Game.Font,
                    line.Content,
                   new Vector2(0f, offset),
                    line.Color);

            }

            Game.SpriteBatch.End();
        }
    }

    public struct XConsoleLine
    {
        public string Content { get; set; }
        public Color Color { get; set; }
    }
}
