/*
 * Loading parameters that supply a transformation matrix.
 */
using Microsoft.Xna.Framework;

namespace Dalderel.LoadingParameters
{
    internal interface IXTransformableLoadingParameters : IXLoadingParameters
    {
        Matrix GetTransformation();
    }
}
