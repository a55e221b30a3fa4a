/*
 * Counts whole seconds of game time and raises an event each second until its tick count runs out.
 * Update subtracts the frame time from a one-second budget. When the budget runs out it is reset
 * and Ticks drops by one; then OnTick fires, or, once Ticks reaches zero, the timer deactivates
 * itself and fires OnLastTick instead.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Dalderel.Core;
using Dalderel.Core.Interfaces;

namespace TallaNia.UI
{
    public class CountDownTimer : IXUpdateable, IXEntity
    {
        private bool _active = true;
        /// <summary>
        /// Milliseconds left in the current second. Any overshoot past zero is dropped on reset: at
        /// 10 ms left, a 26 ms frame makes that second last 1016 ms.
        /// </summary>
        private float _time = 1000;

        public CountDownTimer(int ticks)
        {
            Ticks = ticks;
        }

        /// <summary>
        /// Counts 3, 2, 1 and then ends.
        /// </summary>
        public CountDownTimer()
            : this(4)
        {
        }

        public int Ticks { get; set; }
        #region IXEntity Members

        public XScene Scene { get; set; }

        public int InitializeOderIndex { get; private set; }

        public void Initialize(XScene scene, Dictionary<IXEntity, Dalderel.LoadingParameters.IXLoadingParameters> loadingParameters)
        {
        }

        public void Unload()
        {
        }

        #endregion

        #region IXUpdateable Members

        public int UpdateOderIndex { get; set; }

        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }

        public bool ForceUpdate { get; set; }
        #endregion

        /// <summary>
        /// With the default 4 ticks, OnTick fires after 1, 2 and 3 seconds with Ticks at 3, 2 and
        /// 1, and OnLastTick fires after 4 seconds with Ticks at 0. A start value of 0 or less ends
        /// after the first second.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            _time -= (float) gameTime.ElapsedGameTime.TotalMilliseconds;
            if (_time <= 0)
            {
                _time = 1000;
                --Ticks;
                if (Ticks <= 0)
                {
                    Active = false;
                    if (OnLastTick != null)
                    {
                        OnLastTick(this);
                    }
                    return;
                }
                if (OnTick != null)
                {
                    OnTick(this);
                }
            }
        }

        public event LastTick OnLastTick;
        public event Tick OnTick;
    }
}
