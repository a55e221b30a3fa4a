/*
 * Abstract base whose subclasses build a DPSF system in Initialize(scene). XParticleSystem later
 * reads ParticleSystem and initializes it. Dispose does nothing.
 */
using System;
using DPSF;
using Dalderel.LoadingParameters;

namespace Dalderel.Core.Particle
{
    public abstract class XParticleSystemLoadingParameters : IXLoadingParameters
    {
        public DefaultSprite3DBillboardParticleSystem ParticleSystem { get; set; }
        public XContentManager ContentManager { get; set; }

        #region IXLoadingParameters Members

        public abstract void Initialize(XScene scene);

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
