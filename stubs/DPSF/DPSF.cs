// Plain stand-in for the DPSF particle library (not served by any registry): keeps the particles,
// emits them per ParticlesPerSecond and BurstParticles, runs the game's initialization function
// and every-time events on them and removes the dead ones. Drawing does nothing (renderer).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DPSF
{
    public class DefaultSprite3DBillboardParticle
    {
        public Vector3 Position { get; set; }
        public Vector3 Velocity { get; set; }
        public Vector3 Acceleration { get; set; }
        public float Rotation { get; set; }
        public float RotationalVelocity { get; set; }
        public float Size { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public float StartWidth { get; set; }
        public float EndWidth { get; set; }
        public float StartHeight { get; set; }
        public float EndHeight { get; set; }
        public float Lifetime { get; set; }
        public float ElapsedTime { get; set; }
        public Color Color { get; set; }
        public Color StartColor { get; set; } = Color.White;
        public Color EndColor { get; set; } = Color.White;

        /// <summary>
        /// The share of its lifetime the particle has lived, 0 for particles that never die.
        /// </summary>
        public float NormalizedElapsedTime { get { return Lifetime > 0 ? MathHelper.Clamp(ElapsedTime / Lifetime, 0, 1) : 0; } }
    }

    public class DefaultTexturedQuadParticle
    {
    }

    public struct DefaultTexturedQuadParticleVertex
    {
    }

    public class PositionData
    {
        public Vector3 Position { get; set; }
        public Vector3 Velocity { get; set; }
    }

    public class ParticleEmitter
    {
        public ParticleEmitter()
        {
            PositionData = new PositionData();
            EmitParticlesAutomatically = true;
        }

        public PositionData PositionData { get; private set; }
        public int ParticlesPerSecond { get; set; }
        public bool EmitParticlesAutomatically { get; set; }
        public int BurstParticles { get; set; }
    }

    public class RandomNumbers : Random
    {
        public float NextFloat()
        {
            return (float)NextDouble();
        }

        public float Between(float minimum, float maximum)
        {
            return minimum + NextFloat() * (maximum - minimum);
        }
    }

    public class ParticleEvents<TParticle>
    {
        private readonly List<(Action<TParticle, float> Function, int Order)> _everyTimeEvents = new List<(Action<TParticle, float>, int)>();

        public void RemoveAllEvents()
        {
            _everyTimeEvents.Clear();
        }

        public void AddEveryTimeEvent(Action<TParticle, float> function, int executionOrder = 0)
        {
            _everyTimeEvents.Add((function, executionOrder));
        }

        internal void Run(TParticle particle, float elapsedTimeInSeconds)
        {
            foreach (var item in _everyTimeEvents.OrderBy(e => e.Order))
                item.Function(particle, elapsedTimeInSeconds);
        }
    }

    public static class DPSFHelper
    {
        public static Color LerpColor(Color color1, Color color2, float amount)
        {
            return Color.Lerp(color1, color2, amount);
        }
    }

    public class DefaultSprite3DBillboardParticleSystem
    {
        private readonly List<DefaultSprite3DBillboardParticle> _particles = new List<DefaultSprite3DBillboardParticle>();
        private int _maximumParticles;
        private float _particlesToEmit;

        public DefaultSprite3DBillboardParticleSystem(Game game)
        {
            Visible = true;
            World = Matrix.Identity;
            Emitter = new ParticleEmitter();
            RandomNumber = new RandomNumbers();
            ParticleEvents = new ParticleEvents<DefaultSprite3DBillboardParticle>();
        }

        public bool Visible { get; set; }
        public string Name { get; set; }
        public Matrix World { get; private set; }
        public Vector3 CameraPosition { get; set; }
        public ParticleEmitter Emitter { get; private set; }
        public RandomNumbers RandomNumber { get; private set; }
        public Action<DefaultSprite3DBillboardParticle> ParticleInitializationFunction { get; set; }
        public ParticleEvents<DefaultSprite3DBillboardParticle> ParticleEvents { get; private set; }

        public virtual void AutoInitialize(GraphicsDevice graphicsDevice, ContentManager contentManager, SpriteBatch spriteBatch)
        {
        }

        /// <summary>
        /// The texture asset name, the graphics device and the content manager are ignored, since
        /// nothing is drawn, while DPSF loads the named texture here; only the larger of the two
        /// counts is kept, as the cap on live particles.
        /// </summary>
        public void InitializeSpriteParticleSystem(GraphicsDevice graphicsDevice, ContentManager contentManager,
                                                   int numberOfParticlesToAllocate, int maxNumberOfParticlesToAllocate,
                                                   string textureAssetName)
        {
            _particles.Clear();
            _maximumParticles = Math.Max(numberOfParticlesToAllocate, maxNumberOfParticlesToAllocate);
        }

        public void SetCameraPosition(Vector3 cameraPosition)
        {
            CameraPosition = cameraPosition;
        }

        /// <summary>
        /// View and projection are ignored, while DPSF keeps them for drawing.
        /// </summary>
        public void SetWorldViewProjectionMatrices(Matrix world, Matrix view, Matrix projection)
        {
            World = world;
        }

        public void Update(float elapsedTimeInSeconds)
        {
            UpdateForced(elapsedTimeInSeconds);
        }

        public void UpdateForced(float elapsedTimeInSeconds)
        {
            if (Emitter.EmitParticlesAutomatically)
                _particlesToEmit += Emitter.ParticlesPerSecond * elapsedTimeInSeconds;
            _particlesToEmit += Emitter.BurstParticles;
            Emitter.BurstParticles = 0;
            while (_particlesToEmit >= 1)
            {
                _particlesToEmit--;
                if (_particles.Count >= _maximumParticles) continue;
                var particle = new DefaultSprite3DBillboardParticle { Position = Emitter.PositionData.Position };
                if (ParticleInitializationFunction != null) ParticleInitializationFunction(particle);
                _particles.Add(particle);
            }
            foreach (var particle in _particles)
            {
                particle.ElapsedTime += elapsedTimeInSeconds;
                ParticleEvents.Run(particle, elapsedTimeInSeconds);
            }
            _particles.RemoveAll(p => p.Lifetime > 0 && p.ElapsedTime >= p.Lifetime);
        }

        public void Draw()
        {
        }

        public void DrawForced()
        {
        }

        public void Destroy()
        {
            _particles.Clear();
        }

        protected void UpdateParticlePositionUsingVelocity(DefaultSprite3DBillboardParticle particle, float elapsedTimeInSeconds)
        {
            particle.Position += particle.Velocity * elapsedTimeInSeconds;
        }

        protected void UpdateParticlePositionAndVelocityUsingAcceleration(DefaultSprite3DBillboardParticle particle, float elapsedTimeInSeconds)
        {
            particle.Velocity += particle.Acceleration * elapsedTimeInSeconds;
            particle.Position += particle.Velocity * elapsedTimeInSeconds;
        }

        protected void UpdateParticleColorUsingLerp(DefaultSprite3DBillboardParticle particle, float elapsedTimeInSeconds)
        {
            particle.Color = Color.Lerp(particle.StartColor, particle.EndColor, particle.NormalizedElapsedTime);
        }
    }

    /// <summary>
    /// Empty in this stub, unlike the DPSF class, which has the update, emitter and drawing members
    /// of the other particle systems.
    /// </summary>
    public class DPSFDefaultTexturedQuadParticleSystem<TParticle, TVertex>
    {
        public DPSFDefaultTexturedQuadParticleSystem(Game game)
        {
        }
    }
}
