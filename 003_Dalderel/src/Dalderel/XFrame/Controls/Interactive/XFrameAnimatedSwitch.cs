/*
 * Makes the switch glide its marker to the new end over 0.3 seconds instead of jumping there.
 * Build creates an XFrameSwitchAnimator and adds it to the scene. Initialize subscribes to
 * OnSwitchTriggering, which suppresses the base switch's snap. Build must have run before State
 * changes after Initialize, because the handler uses Animator.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Dalderel.Core.Interfaces;
using Dalderel.Core;
using System.Collections.Generic;
using Dalderel.LoadingParameters;

namespace Dalderel.XFrame.Controls.Interactive
{
    public class XFrameAnimatedSwitch : XFrameSwitch, IXEntityFactory
    {
        public XFrameSwitchAnimator Animator { get; protected set; }
        
        public XFrameAnimatedSwitch(bool state) : base(state) { }
        public XFrameAnimatedSwitch(Vector2 position, bool state) : base(position, state) { }
        public XFrameAnimatedSwitch(Vector2 position, Vector2 size, bool state) : base(position, size, state) { }

        public override void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            base.Initialize(scene, loadingParameters);
            this.OnSwitchTriggering += new XFrameSwitchTriggering(XFrameAnimatedSwitch_OnSwitchTriggering);
        }

        void XFrameAnimatedSwitch_OnSwitchTriggering(XFrameSwitch sender)
        {
            // Starting from the current marker position lets a toggle mid-glide reverse smoothly,
            // e.g. from 0.4 back to 0.
            Animator.StartPosition = SliderPosition;
            Animator.EndPosition = (State == true ? 1 : 0);
            Animator.AnimationTime = TimeSpan.FromSeconds(0.3f);
            Animator.Activate();
        }

        public virtual void Build(XScene scene)
        {
            this.Animator = new XFrameSwitchAnimator(this) { ForceUpdate = true };
            scene.Add(Animator);
        }
    }
}
