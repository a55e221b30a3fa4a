/*
 * An animator whose Position follows a curve over the run: the curve is evaluated at the
 * LinearPosition. Without a curve it behaves as the base animator.
 */
using Microsoft.Xna.Framework;

namespace Dalderel.Animation
{
    public abstract class XCurveAnimator : XBaseAnimator
    {
        protected XCurveAnimator()
        {
        }

        protected XCurveAnimator(Curve curve)
        {
            Curve = curve;
        }

        public Curve Curve { get; set; }

        public override float Position
        {
            get { return Curve != null ? Curve.Evaluate(LinearPosition) : base.Position; }
        }
    }
}
