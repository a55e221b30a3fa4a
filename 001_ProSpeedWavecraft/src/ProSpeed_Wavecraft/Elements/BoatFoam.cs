/*
 * Sets up a sprite particle emitter of foam bubbles, sized by the video particle setting and the
 * game mode. AutoInitialize picks the particle counts, builds the sprite system with the bubbles
 * texture and switches on automatic emission at the chosen rate. InitializeParticle then places
 * each new particle around the emitter position with random spin and drift and a life of three to
 * four seconds.
 */
using DPSF;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.Input;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;
using Dalderel.Xparc;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input.Touch;
using ProSpeed_Wavecraft;
using Dalderel.Animation;
using Dalderel.Events;
using System;
using Microsoft.Xna.Framework.Audio;

namespace ProSpeed_Wavecraft.Elements
{
    public partial class BoatFoam : XDPSFParticleSystem
    {
        private Color _endColor = new Color(0, 255, 0, 0);
        private Color _startColor = new Color(255, 255, 255, 255);

        public BoatFoam()
        {
            DrawOderIndex = 300;
        }

        public override void AutoInitialize(GraphicsDevice graphicsDevice, ContentManager content, SpriteBatch spriteBatch)
        {
            ForceUpdate = false;
            int maximumParticles, initialParticles, particlesPerSecond;
            GameScene scene = Scene as GameScene;
            // Race mode runs a third of the particles that other modes use at the same setting.
            // Integer division truncates, so High in a race gives 26 per second and 133 particles,
            // and Low in a race gives 13 per second and 66.
            switch (Settings.GetSettings().VideoSettings.Particles)
            {
                case ParticleSettings.High:
                    if (scene.Data.GameMode == GameMode.RACE)
                    {
                        particlesPerSecond = 80 / 3;
                        initialParticles = 400 / 3;
                        maximumParticles = 400 / 3;
                    }
                    else
                    {
                        particlesPerSecond = 80;
                        initialParticles = 400;
                        maximumParticles = 400;
                    }
                    break;
                case ParticleSettings.Low:
                    if (scene.Data.GameMode == GameMode.RACE)
                    {
                        particlesPerSecond = 40 / 3;
                        initialParticles = 200 / 3;
                        maximumParticles = 200 / 3;
                    }
                    else
                    {
                        particlesPerSecond = 80 / 3;
                        initialParticles = 400 / 3;
                        maximumParticles = 400 / 3;
                    }
                    break;
                // Any setting other than High or Low stops initialization with an exception.
                default:
                    throw new Exception("unknown or invalid particle settings");
            }
            InitializeSpriteParticleSystem(graphicsDevice, content, initialParticles, maximumParticles, @"Environment//bubbles");
            LoadEvents();
            Emitter.ParticlesPerSecond = particlesPerSecond;
            Name = "Foam";
            Emitter.EmitParticlesAutomatically = true;
        }

        public void InitializeParticle(DPSF.DefaultSprite3DBillboardParticle particle)
        {
            // Subtracting 0.5 from each random draw centres the horizontal jitter on the emitter
            // and leaves the height unchanged.
            particle.Position = Emitter.PositionData.Position + new Vector3(RandomNumber.NextFloat() - 0.5f, 0, RandomNumber.NextFloat() - 0.5f);
            particle.RotationalVelocity = 3 * (RandomNumber.NextFloat() - 0.5f);
            particle.Color = particle.StartColor;
            // Height grows from 1 to 3 while width shrinks from 3 to 1, so a bubble starts flat
            // and wide and ends narrow and tall.
            particle.StartHeight = 1;
            particle.EndHeight = 3;
            particle.StartWidth = 3;
            particle.EndWidth = 1;
            // The random integers are divided by 5, so sideways drift spans roughly -2 to 2 and
            // drift along z roughly -2 to 0, with no vertical motion.
            particle.Velocity = new Vector3(RandomNumber.Next(-10, 10) / 5f, 0, RandomNumber.Next(-10, 0) / 5f);
            particle.Lifetime = RandomNumber.Between(3f, 4f);
        }
    }
}
