/*
 * A screen-control animator whose Position follows a curve over the run instead of the exponent.
 */
using Microsoft.Xna.Framework;
using Dalderel.XFrame.Core;

namespace Dalderel.Animation.Animators
{
    public class XFrameControlCurveAnimator : XFrameControlAnimator
    {
        public XFrameControlCurveAnimator(IXFrameControl control, Curve curve)
            : base(control)
        {
            Curve = curve;
        }

        public Curve Curve { get; set; }

        public override float Position
        {
            get { return Curve.Evaluate(LinearPosition); }
        }
    }
}
