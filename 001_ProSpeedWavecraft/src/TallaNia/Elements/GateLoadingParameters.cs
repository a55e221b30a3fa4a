/*
 * Carries the world matrix that Gate.Initialize applies when it finds this type as the gate's
 * loading entry; its other members do nothing.
 */
using Microsoft.Xna.Framework;
using Dalderel;
using Dalderel.Core;
using Dalderel.LoadingParameters;
namespace TallaNia.Elements
{
    /// <summary>
    /// Loads the world of an gate entity.
    /// </summary>
    public class GateLoadingParameters : IXLoadingParameters
    {
        public GateLoadingParameters(Matrix world)
        {
            World = world;
        }
        public Matrix World { get; set; }
        public void Dispose() { }

        public void Initialize(XScene scene) { }

        public XContentManager ContentManager { get; set; }
    }
}
