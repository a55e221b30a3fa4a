/*
 * Each Update blends StartPosition and EndPosition by the base animator's Position, so Position
 * 0.25 between 0 and 1 gives 0.25. It writes the result to the switch's SliderPosition, so
 * clamping and OnSliderPositionChanged apply at every step.
 */
using Microsoft.Xna.Framework;
using Dalderel.Animation;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.Core;
using Dalderel.Core.Debug;

namespace Dalderel.XFrame.Controls.Interactive
{
    public class XFrameSwitchAnimator : XBaseAnimator
    {
        public XFrameAnimatedSwitch AnimatedInteractiveSwitch { get; set; }

        public float StartPosition { get; set; }
        public float EndPosition { get; set; }

        public XFrameSwitchAnimator(XFrameAnimatedSwitch animatedInteractiveSwitch)
        { 
            AnimatedInteractiveSwitch = animatedInteractiveSwitch; 
        }
        
        protected override void Update()
        {
            AnimatedInteractiveSwitch.SliderPosition = StartPosition * (1.0f - Position) + EndPosition * Position;
        }
    }
}
