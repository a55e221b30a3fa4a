/*
 * Particle system that emits a single puff of smoke sprites at the emitter's position.
 * AutoInitialize takes its capacity, rate and burst size from the particle setting, sets up the
 * sprite system with the smoke texture, registers the per-particle initializer and the update
 * events, and turns off automatic emission. After that, particles appear only when Burst sets the
 * emitter's burst count. Each particle starts near the emitter, drifts outward and blends from
 * StartColor to EndColor.
 */
using DPSF;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Xparc;

namespace TallaNia.Elements
{
    public class ExplosionSmoke : XDPSFParticleSystem
    {
        /// <summary>
        /// This default is overwritten by AutoInitialize, which sets 45 for High and 15 for Low.
        /// </summary>
        private int _burstParticles = 15;
        /// <summary>
        /// The end color is white with zero alpha and the start color is opaque white, so each
        /// particle fades out as its color blends toward the end.
        /// </summary>
        private Color _endColor = new Color(255, 255, 255, 0);
        private Color _startColor = new Color(255, 255, 255, 255);

        public ExplosionSmoke()
        {
            DrawOderIndex = 300;
        }
        public Color StartColor
        {
            get { return this._startColor; }
            set { this._startColor = value; }
        }

        public Color EndColor
        {
            get { return this._endColor; }
            set { this._endColor = value; }
        }

        public override void AutoInitialize(GraphicsDevice graphicsDevice, ContentManager content, SpriteBatch spriteBatch)
        {
            int maxNumberOfActiveParticles;
            int particlesPerSecond;
            int maxNumberOfPossibleParticles;

            // High gives 120 particles per second, 120 active and 600 possible, with a burst of
            // 45. Low gives a third of each. Any other setting throws, so callers must create this
            // system only for Low or High.
            switch (Settings.GetSettings().VideoSettings.Particles)
            {
                case ParticleSettings.High:
                    {
                        particlesPerSecond = 120;
                        maxNumberOfActiveParticles = 120;
                        maxNumberOfPossibleParticles = 600;
                        _burstParticles = 45;

                        break;
                    }
                case ParticleSettings.Low:
                    {
                        particlesPerSecond = 40;
                        maxNumberOfActiveParticles = 40;
                        maxNumberOfPossibleParticles = 200;
                        _burstParticles = 15;

                        break;
                    }
                default:
                    {
                        throw new System.Exception("unknown or invalid particle settings");
                    }

            }

            InitializeSpriteParticleSystem(graphicsDevice, content, maxNumberOfActiveParticles,
                                           maxNumberOfPossibleParticles,
                                           "Environment//smoke");
            // Events are loaded after the sprite system is set up, and LoadSmokeEvents clears any
            // existing events before adding its own two.
            LoadSmokeEvents();

            Emitter.ParticlesPerSecond = particlesPerSecond;

            Name = "Explosion Smoke";
            // With automatic emission off, particles are emitted only through Burst.
            this.Emitter.EmitParticlesAutomatically = false;
        }

        public void InitializeParticleSmoke(DefaultSprite3DBillboardParticle particle)
        {
            // Each component is (r - 0.5) * 2, so a draw of 0.75 gives an offset of 0.5 and a draw
            // of 0.25 gives -0.5.
            particle.Position = new Vector3(RandomNumber.NextFloat() - 0.5f, RandomNumber.NextFloat() - 0.5f,
                                            RandomNumber.NextFloat() - 0.5f) * 2;

            particle.Size = (RandomNumber.NextFloat())*3;
            particle.StartColor = this.StartColor;
            particle.EndColor = this.EndColor;
            particle.Color = particle.StartColor;

            // The velocity is set to the offset before the emitter position is added, so particles
            // fly away from the center at a speed that grows with their starting distance.
            particle.Velocity = particle.Position;

            particle.Position += Emitter.PositionData.Position;
            // Each particle lives between 5 and 8 seconds.
            particle.Lifetime = RandomNumber.Between(5f, 8f);
        }

        public void LoadSmokeEvents()
        {
            ParticleInitializationFunction = InitializeParticleSmoke;

            ParticleEvents.RemoveAllEvents();

            ParticleEvents.AddEveryTimeEvent(UpdateParticlePositionUsingVelocity, 500);
            ParticleEvents.AddEveryTimeEvent(UpdateParticleColorUsingLerp, 500);
        }

        public void Burst()
        {
            // This only sets the burst count; callers must set the emitter position first, as
            // ExplosionEffect.Explode does.
            Emitter.BurstParticles = this._burstParticles;
        }
    }
}
