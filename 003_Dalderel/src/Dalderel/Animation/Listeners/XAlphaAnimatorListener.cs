/*
 * Fades an effect's Alpha from StartAlpha to EndAlpha with the animator's Position; a null effect
 * is left alone.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Dalderel.Animation.Listeners
{
    public class XAlphaAnimatorListener : IXAnimationListener
    {
        public XAlphaAnimatorListener(BasicEffect effect, float startAlpha, float endAlpha)
        {
            Effect = effect;
            StartAlpha = startAlpha;
            EndAlpha = endAlpha;
        }

        public IXAnimator Animator { get; set; }
        public BasicEffect Effect { get; set; }
        public float StartAlpha { get; set; }
        public float EndAlpha { get; set; }

        public virtual void React()
        {
            if (Effect != null)
                Effect.Alpha = MathHelper.Lerp(StartAlpha, EndAlpha, Animator.Position);
        }
    }
}
