/*
 * Describes a snow system through public fields, which callers may change after construction.
 * Initialize reads the fields at that moment and builds an XSnowParticleSystem for scene.Game. Any
 * field changes must therefore happen before Initialize is called.
 */
using Microsoft.Xna.Framework;

namespace Dalderel.Core.Particle.ParticleSystems
{
    public class XSnowParticleSystemLoadingParameters : XParticleSystemLoadingParameters
    {
        public BoundingBox _boundingBox;
        public string _textureName;

        /// <summary>
        /// These defaults apply unless the caller overwrites them before Initialize.
        /// </summary>
        public float _overdueLifeTime = 5f;
        public int _particlesMax = 800;
        public int _particlesPerSecond = 300;
        public int _particlesToAllocate = 300;

        public XSnowParticleSystemLoadingParameters(string textureName, BoundingBox boundingBox)
        {
            _textureName = textureName;
            _boundingBox = boundingBox;
        }

        public override void Initialize(XScene scene)
        {
            ParticleSystem = new XSnowParticleSystem(scene.Game, _textureName, _particlesToAllocate, _particlesMax,
                                                     _particlesPerSecond,
                                                     _boundingBox, _overdueLifeTime);
        }
    }
}
