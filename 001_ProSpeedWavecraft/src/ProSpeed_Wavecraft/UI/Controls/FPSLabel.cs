/*
 * Shows the current frame rate as label text. Draw computes the rate from each frame's elapsed
 * game time and tracks minimum, maximum and a sample count. Update only copies the latest rate
 * into Text. Reset runs in the constructor so the min and max start at values that the first
 * measurement replaces.
 */
using System;
using Microsoft.Xna.Framework;
using Dalderel.Core.Interfaces;

namespace ProSpeed_Wavecraft.UI.Controls
{
    public class FPSLabel : GameLabel, IXUpdateable
    {
        private double _fps;
        private double _maxFPS;
        private double _minFPS;
        private uint _samples;

        public int UpdateOderIndex { get; set; }

        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }

        public bool ForceUpdate
        {
            get { return _forceUpdate; }
            set { _forceUpdate = value; }
        }

        #region IXUpdateable Members

        /// <summary>
        /// These fields back the Active and ForceUpdate properties; both start true.
        /// </summary>
        private bool _active = true;
        private bool _forceUpdate = true;

        #endregion

        public FPSLabel(Vector2 appearedPosition, Vector2 disappearedPosition) : base("FPS: 0", appearedPosition, disappearedPosition)
        {
            Reset();
        }

        #region IXUpdateable Members

        /// <summary>
        /// The rate is truncated, not rounded, so 59.8 is shown as "FPS: 59".
        /// </summary>
        public void Update(GameTime gameTime)
        {
            Text = "FPS: " + (int) _fps;
        }

        #endregion

        public override void Draw(GameTime gameTime)
        {
            // A sample is counted even when the elapsed time is zero, so Samples can exceed the
            // number of frames that produced a rate.
            _samples++;
            if (gameTime.ElapsedGameTime.TotalMilliseconds > 0)
            {
                // At 16.667 ms per frame this gives about 60; a zero interval is skipped to avoid
                // dividing by zero.
                _fps = 1000d/gameTime.ElapsedGameTime.TotalMilliseconds;
                _maxFPS = Math.Max(_maxFPS, _fps);
                _minFPS = Math.Min(_minFPS, _fps);
            }
            base.Draw(gameTime);
        }

        public double FPS
        {
            get { return _fps; }
            set { _fps = value; }
        }

        public double MaxFPS
        {
            get { return _maxFPS; }
            set { _maxFPS = value; }
        }

        public double MinFPS
        {
            get { return _minFPS; }
            set { _minFPS = value; }
        }

        public uint Samples
        {
            get { return _samples; }
            set { _samples = value; }
        }

        /// <summary>
        /// MinFPS starts at double.MaxValue and MaxFPS at double.MinValue, so both read as extremes
        /// until Draw measures a frame. FPS itself is not cleared.
        /// </summary>
        public void Reset()
        {
            MinFPS = double.MaxValue;
            MaxFPS = double.MinValue;
            Samples = 0;
        }
    }
}
