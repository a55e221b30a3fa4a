/*
 * Fades an effect's Alpha and blends its DiffuseColor between a start and an end colour with the
 * animator's Position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Dalderel.Animation.Listeners
{
    public class XAlphaColorAnimatorListener : XAlphaAnimatorListener
    {
        public XAlphaColorAnimatorListener(BasicEffect effect, float startAlpha, float endAlpha, Vector3 startColor, Vector3 endColor)
            : base(effect, startAlpha, endAlpha)
        {
            StartColor = startColor;
            EndColor = endColor;
        }

        public Vector3 StartColor { get; set; }
        public Vector3 EndColor { get; set; }

        public override void React()
        {
            base.React();
            if (Effect != null)
                Effect.DiffuseColor = Vector3.Lerp(StartColor, EndColor, Animator.Position);
        }
    }
}
