/*
 * Loading parameters that supply an XNA Model.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Dalderel.LoadingParameters
{
    internal interface IXModelLoadingParameters : IXLoadingParameters
    {
        Model GetModel();
    }
}
