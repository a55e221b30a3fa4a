/*
 * A one-shot countdown that raises OnTick once its interval has elapsed in game time. Setting
 * Active, to either value, reloads RemainingTime from Interval. Update subtracts each frame's
 * elapsed milliseconds and, on reaching zero or below, deactivates the timer before raising
 * OnTick.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;

namespace Dalderel.Events
{
    public class XTimer : IXUpdateable, IXEntity
    {
        public delegate void Tick(XTimer timer);

        public double RemainingTime { get; private set; } // in ms
        public event Tick OnTick;

        double _interval = 1000.0; // in ms

        public double Interval
        {
            get { return _interval; }
            set { _interval = value; }
        }

        public XScene Scene { get; set; }

        #region IXEntity Members

        public int InitializeOderIndex { get; private set; }

        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
        }

        public void Unload()
        {
        }

        #endregion

        #region IXUpdateable Members

        public int UpdateOderIndex { get; set; }
        bool _active = false;
        /// <summary>
        /// Because the setter resets RemainingTime, setting Active to true again, even inside an
        /// OnTick handler, restarts a full interval.
        /// </summary>
        public bool Active { get { return _active; } set { RemainingTime = Interval; _active = value; } }
        public bool ForceUpdate { get; set; }

        public void Update(GameTime gameTime)
        {
            RemainingTime -= gameTime.ElapsedGameTime.TotalMilliseconds;

            if (RemainingTime <= 0)
            {
                // Active is cleared before OnTick, so a handler can reactivate the timer. With a
                // 1000 ms interval and 16 ms frames, the 63rd update brings RemainingTime to -8
                // and fires.
                Active = false;
                if (OnTick != null)
                    OnTick(this);
            }
        }

        #endregion
        public void ClearAllEvents()
        {
            OnTick = null;
        }
    }
}
