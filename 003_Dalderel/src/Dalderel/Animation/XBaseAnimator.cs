/*
 * Base of the animators: Activate starts a run of AnimationTime, forward or reversed. Each Update
 * moves LinearPosition from 0 to 1 (from 1 to 0 when reversed) by the elapsed time, and Position,
 * LinearPosition raised to AnimationPositionExponent, is what the subclass's Update applies. The run
 * applies its start state at once, its end state exactly, then the animator deactivates and raises
 * OnAnimationEnded.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;

namespace Dalderel.Animation
{
    public abstract class XBaseAnimator : IXAnimator
    {
        private TimeSpan _elapsedTime;
        private float _animationPositionExponent = 1f;
        private TimeSpan _animationTime = TimeSpan.FromSeconds(1);

        public event AnimationEnded OnAnimationEnded;
        public event AnimationStarted OnAnimationStarted;

        public TimeSpan AnimationTime
        {
            get { return _animationTime; }
            set { _animationTime = value; }
        }

        public float AnimationPositionExponent
        {
            get { return _animationPositionExponent; }
            set { _animationPositionExponent = value; }
        }

        public float LinearPosition { get; private set; }

        public virtual float Position
        {
            get { return (float)Math.Pow(LinearPosition, AnimationPositionExponent); }
        }

        public bool Reverse { get; private set; }

        public XScene Scene { get; set; }

        public int InitializeOderIndex { get; private set; }

        public int UpdateOderIndex { get; set; }

        public bool Active { get; set; }

        public bool ForceUpdate { get; set; }

        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            Scene = scene;
        }

        public void Unload()
        {
        }

        public void Activate()
        {
            Activate(false);
        }

        public void Activate(bool reverse)
        {
            Reverse = reverse;
            _elapsedTime = TimeSpan.Zero;
            LinearPosition = reverse ? 1f : 0f;
            Active = true;
            if (OnAnimationStarted != null)
                OnAnimationStarted(this);
            Update();
        }

        public void Update(GameTime gameTime)
        {
            if (!Active)
                return;

            _elapsedTime += gameTime.ElapsedGameTime;
            float progress = AnimationTime > TimeSpan.Zero
                                 ? (float)Math.Min(1.0, _elapsedTime.TotalMilliseconds / AnimationTime.TotalMilliseconds)
                                 : 1f;
            LinearPosition = Reverse ? 1f - progress : progress;
            Update();

            if (progress >= 1f)
            {
                Active = false;
                if (OnAnimationEnded != null)
                    OnAnimationEnded(this);
            }
        }

        /// <summary>
        /// Applies the animation at the current Position.
        /// </summary>
        protected abstract void Update();
    }
}
