// Plain stand-in for the DPSF sample SnowParticleSystem: flakes appear above the emitter and fall
// slowly, drifting sideways, until their lifetime ends.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DPSF
{
    public class SnowParticleSystem : DefaultSprite3DBillboardParticleSystem
    {
        public SnowParticleSystem(Game game)
            : base(game)
        {
        }

        public override void AutoInitialize(GraphicsDevice graphicsDevice, ContentManager contentManager, SpriteBatch spriteBatch)
        {
            InitializeSpriteParticleSystem(graphicsDevice, contentManager, 1000, 1000, "Snowflake");
            Name = "Snow";
            Emitter.ParticlesPerSecond = 100;
            ParticleInitializationFunction = InitializeParticleSnow;
            ParticleEvents.RemoveAllEvents();
            ParticleEvents.AddEveryTimeEvent(UpdateParticlePositionUsingVelocity);
        }

        private void InitializeParticleSnow(DefaultSprite3DBillboardParticle particle)
        {
            particle.Position = Emitter.PositionData.Position + new Vector3(RandomNumber.Between(-50, 50), 50, RandomNumber.Between(-50, 50));
            particle.Velocity = new Vector3(RandomNumber.Between(-1, 1), RandomNumber.Between(-3, -1), RandomNumber.Between(-1, 1));
            particle.Size = RandomNumber.Between(0.2f, 0.6f);
            particle.Color = Color.White;
            particle.Lifetime = 30;
        }
    }
}
