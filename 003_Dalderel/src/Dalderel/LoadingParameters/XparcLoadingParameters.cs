/*
 * Carries a single Position value. Initialize and Dispose do nothing, so initializing it needs no
 * scene resources and ContentManager goes unused here.
 */
using Microsoft.Xna.Framework;
using Dalderel.Core;

namespace Dalderel.LoadingParameters
{
    public class XparcLoadingParameters : IXLoadingParameters
    {
        #region Properties
        public Vector3 Position { get; set; }
        #endregion Properties
        #region Abstraction
        public void Dispose()
        {
        }

        public void Initialize(XScene scene)
        {
        }

        public XContentManager ContentManager { get; set; }
        #endregion Abstraction
    }
}
