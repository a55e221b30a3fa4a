/*
 * Runs a DPSF billboard sprite system as snow inside a box. AutoInitialize allocates the sprites,
 * then LoadSnowEvents installs InitializeParticleSnow as the spawn routine and registers two
 * per-frame events, and then the emitter rate is set. Acceleration stays zero, so each particle
 * drifts at the constant velocity it spawned with. Any particle that leaves the box has its
 * Lifetime set to the overdue value.
 */
using DPSF;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core.Debug;

namespace Dalderel.Core.Particle.ParticleSystems
{
    internal class XSnowParticleSystem : DefaultSprite3DBillboardParticleSystem
    {
        private readonly BoundingBox _boundingBox;
        private readonly string _textureName;
        private readonly float _overdueLifeTime = 5f;
        private readonly int _particlesMax = 800;
        private readonly int _particlesPerSecond = 300;

        private readonly int _particlesToAllocate = 300;

        public XSnowParticleSystem(XGame game, string textureName, int particlesToAllocate, int particlesMax,
                                   int particlesPerSecond,
                                   BoundingBox boundingBox, float overdueLifeTime)
            : base(game)
        {
            _textureName = textureName;
            _particlesToAllocate = particlesToAllocate;
            _particlesMax = particlesMax;
            _particlesPerSecond = particlesPerSecond;
            _boundingBox = boundingBox;
            _overdueLifeTime = overdueLifeTime;
        }


        public override void AutoInitialize(GraphicsDevice graphicsDevice, ContentManager content, SpriteBatch spriteBatch)
        {
            InitializeSpriteParticleSystem(graphicsDevice, content, _particlesToAllocate, _particlesMax, _textureName);
            LoadSnowEvents();

            Emitter.ParticlesPerSecond = _particlesPerSecond;

            Name = "Snow";
        }

        /// <summary>
        /// Size is RandomNumber.Next(2, 5) divided by 9, so a 3 gives about 0.33. Alpha is lerped
        /// between 48 and 201. Each velocity component is Next(-10, 10) divided by 8, so a -8 gives
        /// -1.
        /// </summary>
        public void InitializeParticleSnow(DefaultSprite3DBillboardParticle cParticle)
        {
            // Find the new Position 
            Vector3 v3NewPosition = Emitter.PositionData.Position;
            // Y is an absolute height taken from the box's Y range, but X and Z add a random
            // offset from the box ranges to the emitter position. The bounds are truncated to int
            // first, so a Min.Y of -0.7 becomes 0.
            v3NewPosition.Y = RandomNumber.Next((int)_boundingBox.Min.Y, (int)_boundingBox.Max.Y);
            v3NewPosition.X = v3NewPosition.X + RandomNumber.Next((int)_boundingBox.Min.X, (int)_boundingBox.Max.X);
            v3NewPosition.Z = v3NewPosition.Z + RandomNumber.Next((int)_boundingBox.Min.Z, (int)_boundingBox.Max.Z);

            // Reset the particle's Lifetime
            cParticle.Lifetime = 0f;

            // Set the particle's new position
            cParticle.Position = v3NewPosition;

            // Set the particle's Size
            cParticle.Size = RandomNumber.Next(2, 5) / 9f;

            // Set the particle's Color
            cParticle.Color = DPSFHelper.LerpColor(
                new Color(255, 255, 255, 48),
                new Color(255, 255, 255, 201),
                RandomNumber.NextFloat());

            // Set the particle's Velocity
            cParticle.Velocity = new Vector3(
                RandomNumber.Next(-10, 10) / 8f,
                RandomNumber.Next(-10, 10) / 8f,
                RandomNumber.Next(-10, 10) / 8f);


            // Set the particle's Acceleration
            cParticle.Acceleration = Vector3.Zero;
        }

        public void LoadSnowEvents()
        {
            ParticleInitializationFunction = InitializeParticleSnow;
            // Clearing the events first means a repeated call does not register them twice.
            ParticleEvents.RemoveAllEvents();
            // The order values 500 and 1000 run the movement step before the box check on each
            // update.
            ParticleEvents.AddEveryTimeEvent(UpdateParticlePositionAndVelocityUsingAcceleration, 500);

            ParticleEvents.AddEveryTimeEvent(UpdateParticleDieOnceGroundIsHit, 1000);
        }

        protected void UpdateParticleDieOnceGroundIsHit(DefaultSprite3DBillboardParticle cParticle,
                                                        float fElapsedTimeInSeconds)
        {
            // The box is tested in world coordinates. Only a particle fully outside it (Disjoint)
            // is marked overdue; a particle that touches or lies inside the box is left alone.
            if (_boundingBox.Contains(cParticle.Position) != ContainmentType.Disjoint) return;

            cParticle.Lifetime = _overdueLifeTime;
        }
    }
}
