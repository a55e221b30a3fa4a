/*
 * Moves a transformable between a start and an end world matrix with the animator's Position.
 */
using Microsoft.Xna.Framework;
using Dalderel.Core.Interfaces;

namespace Dalderel.Animation.Listeners
{
    public class XTransformableAnimationListener : IXAnimationListener
    {
        public XTransformableAnimationListener(IXTransformable transformable, Matrix startTransformation, Matrix endTransformation)
        {
            Transformable = transformable;
            StartTransformation = startTransformation;
            EndTransformation = endTransformation;
        }

        public IXAnimator Animator { get; set; }
        public IXTransformable Transformable { get; set; }
        public Matrix StartTransformation { get; set; }
        public Matrix EndTransformation { get; set; }

        public void React()
        {
            // Matrix.Lerp blends each of the sixteen elements on its own, so between different
            // rotations the in-between matrices can shrink or shear rather than turn. Halfway from
            // the identity to a 180° turn about Z, the X and Y axes collapse to zero.
            // Transformable and Animator must both be set.
            Transformable.World = Matrix.Lerp(StartTransformation, EndTransformation, Animator.Position);
        }
    }
}
