/*
 * Animates a camera's vertical field of view, blending StartFovy and EndFovy by the curve
 * animator's Position each time Update runs.
 */
using Microsoft.Xna.Framework;
using Dalderel.Animation;
using Dalderel.Core.Camera;

namespace ProSpeed_Wavecraft.UI
{
    public class FovyAnimator : XCurveAnimator
    {
        public FovyAnimator(
            XSmartCamera camera,
            Curve curve)
            : base(curve)
        {
            Camera = camera;
        }

        public FovyAnimator(
            XSmartCamera camera)
        {
            Camera = camera;
        }
        
        public XSmartCamera Camera { get; set; }

        public float StartFovy { get; set; }

        public float EndFovy { get; set; }

        protected override void Update()
        {
            // Position 0 gives StartFovy and 1 gives EndFovy. For example, 0.8 and 1.2 at 0.5 give
            // 1.0.
            Camera.VerticalFieldOfView = StartFovy * (1.0f - Position) + EndFovy * (Position);
        }
    }
}
