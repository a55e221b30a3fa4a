/*
 * Simulates one racing boat as a physics box whose thrust, steering, effects and track position
 * are updated each frame. The constructor sets up the body and driver. Build adds the model,
 * optional foam and an optional opponent label, and subscribes to scene initialization. Initialize
 * binds the GameScene, loads sounds and initializes the driver. The scene-initialized handler
 * picks the skin effect last, because it needs both Model from Build and GameScene from
 * Initialize. Update works out water contact from height, raises landing and takeoff events,
 * resets stray boats, turns driver input into momentum, and refines TrackPosition, which
 * BoatComparer uses to rank boats.
 */
using System.Collections.Generic;
using BEPUphysics.Entities.Prefabs;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.Entities.BePu;
using Dalderel.LoadingParameters;
using ProSpeed_Wavecraft.Elements.AI;
using Dalderel.XFrame.Helper;
using Dalderel.XWave;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Dalderel;
using Microsoft.Devices;

namespace ProSpeed_Wavecraft.Elements
{
    public class Boat : Box, IXEntityFactory, IXUpdateable, IXTransformable, IXEntity, IXMoveable
    {
        /// <summary>
        /// Game time at the last takeoff; on landing, Update subtracts it from the current time to
        /// give the airtime passed to OnBoatSurfaceContactCreated.
        /// </summary>
        private System.TimeSpan _jumpStartTime = System.TimeSpan.Zero;

        /// <summary>
        /// Position at the last takeoff, used on landing to report the straight-line distance
        /// covered while airborne.
        /// </summary>
        private Vector3 _jumpStartTranslation = Vector3.Zero;

        public SoundEffect EngineSoundEffect;
        public XWaveTransformableSoundEmitter EngineSoundEmitter;
        public BoatFoam Foam;
        /// <summary>
        /// Accumulated thrust, kept between 0 and MaxForce * MaxForceMultiplicator except just
        /// after a nitro boost; it also scales steering yaw and sets the engine pitch.
        /// </summary>
        public float Force;
        public bool IsOpponent { get; private set; }

        public BoatModel Model;
        private EnvironmentMapEffect _environmentMapEffect;
        public SoundEffect NitroSoundEffect;
        public XWaveTransformableSoundEmitter NitroSoundEmitter;
        public SoundEffect WaterSoundEffect;
        public XWaveTransformableSoundEmitter WaterSoundEmitter;
        public XFrameTextLabel TextLabel { get; set; }
        /// <summary>
        /// Node in the gate list for the next gate to pass; BoatComparer reads its Value.Index to
        /// rank boats within a lap.
        /// </summary>
        public LinkedListNode<Gate> TargetGate { get; set; }
        /// <summary>
        /// Set back to true on every water landing; while true and in water, a capsized boat is
        /// reset in Update.
        /// </summary>
        private bool _autoreset = true; public bool Autoreset { get { return _autoreset; } set { _autoreset = value; } }
        private IDriver _driver;
        /// <summary>
        /// The setter writes the boat back into the driver, so the value must not be null; the
        /// driver is initialized here only if GameScene is already known, otherwise Initialize does
        /// it.
        /// </summary>
        public IDriver Driver
        {
            get
            {
                return _driver;
            }
            set
            {
                _driver = value;
                _driver.Boat = this;
                if (GameScene != null)
                    _driver.Initialize(GameScene);
            }
        }
        public BoatData Data { get; set; }

        public bool IsInWater { get; set; }
        public GameScene GameScene { get; set; }

        public Matrix World
        {
            get
            {
                return WorldTransform;
            }
            set
            {
                WorldTransform = value;
            }
        }

        public bool InputActive { get; set; }
        /// <summary>
        /// Stored clamped to [0, 1], so 1.3 is kept as 1. For the player's boat only, crossing from
        /// empty to positive shows the nitro button (if the scene is active), and crossing from
        /// positive to empty hides it and may vibrate. The clamped value is also passed to the
        /// scene display. Opponents only store the value.
        /// </summary>
        private float _nitro; public float Nitro { get { return _nitro; } set { if (!IsOpponent) { if (_nitro <= 0 && value > 0) { if (Scene.Active) GameScene.NitroButton.StartAppearAnimation(); } else if (_nitro > 0 && value <= 0) { GameScene.NitroButton.StartDisappearAnimation(); if (GameScene.Vibrate) VibrateController.Default.Start(Constants.VIBRATE_TIME); } GameScene.UpdateNitro(MathHelper.Clamp(value, 0, 1)); } _nitro = MathHelper.Clamp(value, 0, 1); } }

        #region IXEntityFactory Members
        public XScene Scene { get; set; }
        public event BoatSurfaceContactCreated OnBoatSurfaceContactCreated;
        public event BoatSurfaceContactLost OnBoatSurfaceContactLost;

        public int InitializeOderIndex { get; private set; }
        #endregion
        #region IXUpdateable Members
        public int UpdateOderIndex { get; set; }
        private bool _active = true; public bool Active { get { return _active; } set { _active = value; } }
        #endregion

        #region IXMoveable Members

        /// <summary>
        /// Read-only view of the physics body's linear velocity.
        /// </summary>
        public Vector3 Velocity
        {
            get
            {
                return LinearVelocity;
            }
        }

        #endregion

        public bool ForceUpdate { get; set; }
        /// <summary>
        /// Curve parameter of the track point nearest the boat in the XZ plane, rewritten by
        /// SampleTrack each frame and used as the final tiebreak in BoatComparer.
        /// </summary>
        public float TrackPosition;

        /// <summary>
        /// The box takes its size and mass from the data and starts at the initial translation;
        /// friction is cut to 15% so the hull slides. GameScene is still null here, so the Driver
        /// setter defers driver initialization.
        /// </summary>
        public Boat(BoatData data, IDriver driver, bool isOpponent)
            : base(data.InitialWorld.Translation, data.Width, data.Height, data.Length, data.Weight)
        {
            IsOpponent = isOpponent;
            Material.KineticFriction *= 0.15f;
            Material.StaticFriction *= 0.15f;
            Data = data;
            Driver = driver;
        }

        /// <summary>
        /// Foam is created only when particles are enabled, so Update null-checks it. Opponent
        /// labels are stacked by the boat's index in the scene's boat list: index 2 gives an offset
        /// of 200, and a boat not found in the list uses 0. The scene must be a GameScene for the
        /// label to be built.
        /// </summary>
        public void Build(XScene scene)
        {
            Model = new BoatModel() { DrawOderIndex = 0 };
            scene.Add(Model, new XBePuModelLoadingParameters(Data.ModelName, Data.InitialWorld, this));
            if (Settings.GetSettings().VideoSettings.Particles != ParticleSettings.Off)
            {
                Foam = new BoatFoam();
                scene.Add(Foam);
            }
            if (IsOpponent && Settings.GetSettings().UISettings.LabelOpponents)
            {
                int xIndex = 0;
                for (var i = 0; i < (scene as GameScene)._boats.Count; i++)
                {
                    if ((scene as GameScene)._boats[i] == this)
                    {
                        xIndex = i;
                        break;
                    }
                }
                TextLabel = new XFrameTextLabel(Driver.Name, Vector3.Zero) { DrawOderIndex = 100000, Color = Game.Theme.HighlightColor, Offset = new Vector2(0, xIndex * 100) };
                scene.Add(TextLabel, new XSpriteBatchTextLoadingParameters("welmevia//menufont"));
            }
            scene.OnSceneInitialized += scene_OnSceneInitialized;
        }

        /// <summary>
        /// Tags the physics entry with this boat so contacts can be traced back to it, and clears
        /// any velocity. Sounds load only when SFX volume is above 0, so the emitters may stay
        /// null. The nitro loop starts muted.
        /// </summary>
        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            Entry.Tag = this;
            LinearVelocity = Vector3.Zero;
            AngularVelocity = Vector3.Zero;
            GameScene = scene as GameScene;
            if (Settings.GetSettings().AudioSettings.SFXVolume > 0)
            {
                EngineSoundEffect = scene.Content.Load<SoundEffect>(Data.EngineSound);
                EngineSoundEmitter = (scene as GameScene).AudioManager.PlaySound(EngineSoundEffect.CreateInstance(), true, this);
                NitroSoundEffect = scene.Content.Load<SoundEffect>(Constants.SFX_NITRO);
                NitroSoundEmitter = (scene as GameScene).AudioManager.PlaySound(NitroSoundEffect.CreateInstance(), true, this);
                NitroSoundEmitter.SoundEffectInstance.Volume = 0;
            }
            if (Driver != null)
                Driver.Initialize(GameScene);
        }

        /// <summary>
        /// Coarse-to-fine search: 20 evenly spaced samples between start and end, keep the one
        /// nearest the boat by squared distance, then recurse on one step either side of it. Update
        /// passes iterationStep 2, which gives three passes; with a largest position of 1000 the
        /// step goes 50, then 5, then 0.5. Negative samples wrap, so -5 becomes 995.
        /// </summary>
        private void SampleTrack(float start, float end, Vector2 boatPosition, int iterationStep)
        {
            float minDistance = float.MaxValue;
            var stepWidth = (end - start) / 20f;
            float trackPosition = 0;
            for (var i = 0; i < 20; i++)
            {
                var currentDiscretePosition = start + stepWidth * i;
                if (currentDiscretePosition < 0) currentDiscretePosition += GameScene._largestTrackPosition;
                var trackVector = new Vector2(GameScene._trackCurveX.Evaluate(currentDiscretePosition), GameScene._trackCurveZ.Evaluate(currentDiscretePosition));
                var distanceVec = Vector2.DistanceSquared(trackVector, boatPosition);
                if (distanceVec < minDistance)
                {
                    minDistance = distanceVec;
                    trackPosition = currentDiscretePosition;
                }
            }
            if (iterationStep == 0)
            {
                TrackPosition = trackPosition;
            }
            else
            {
                SampleTrack(trackPosition - stepWidth, trackPosition + stepWidth, boatPosition, iterationStep - 1);
            }
        }

        public void Unload()
        {
        }

        /// <summary>
        /// A boat counts as in water when its height is at most 1.5; comparing this with the
        /// previous IsInWater detects landings and takeoffs once per transition.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            bool isWater;
            isWater = World.Translation.Y <= 1.5f;

            // Check if there is a surface contact or lost
            if (isWater && !IsInWater) // Surface contact
            {
                Autoreset = true;
                // Reports the airtime and the takeoff-to-landing distance recorded at the last
                // takeoff.
                if (OnBoatSurfaceContactCreated != null) OnBoatSurfaceContactCreated(this, gameTime.TotalGameTime - _jumpStartTime, (Position - _jumpStartTranslation).Length());
            }
            else if (!isWater && IsInWater) // Surface contact lost
            {
                _jumpStartTime = gameTime.TotalGameTime;
                _jumpStartTranslation = Position;
                if (OnBoatSurfaceContactLost != null) OnBoatSurfaceContactLost(this);
            }
            IsInWater = isWater;
            // Autoreset and IsInWater must both hold, so a boat upside down in mid-air is left
            // alone until it lands.
            if (Autoreset && IsInWater)
            {
                if (WorldTransform.Up.Y < Constants.BOAT_UPSIDE_DOWN_THRESHOLD)
                {
                    GameScene.ResetBoat(this);
                }
            }
            // Update particle emitter
            if (Foam != null)
            {
                // Places foam at the stern, half the hull length behind the centre and 0.35 up,
                // moving with the hull.
                Foam.Emitter.PositionData.Position = WorldTransform.Translation + WorldTransform.Backward * Length * 0.5f + WorldTransform.Up * 0.35f;
                Foam.Emitter.PositionData.Velocity = LinearVelocity;
            }
            if (InputActive)
            {
                // The branches are in priority order: accelerate wins over nitro, then reverse;
                // with no input, Force decays. Force rises by ForceAcceleration per second, so 200
                // over a 0.016 s frame adds 3.2 before the clamp.
                if (Driver.IsAccelerating())
                {
                    Force += Data.ForceAcceleration * (float)gameTime.ElapsedGameTime.TotalSeconds;
                    Force = MathHelper.Clamp(Force, 0, Data.MaxForce * Data.MaxForceMultiplicator);
                    if (IsInWater)
                    {
                        // Thrust applies only between heights -5 and 1.5, the second limit coming
                        // from IsInWater.
                        if (World.Translation.Y >= -5)
                        {
                            LinearMomentum += OrientationMatrix.Forward * Force * (float)gameTime.ElapsedGameTime.TotalSeconds;
                        }
                    }
                }
                else if (Driver.IsUsingNitro() && Nitro > 0)
                {
                    Force += Data.ForceAcceleration * (float)gameTime.ElapsedGameTime.TotalSeconds;
                    Force = MathHelper.Clamp(Force, 0, Data.MaxForce * Data.MaxForceMultiplicator);
                    // The boost is applied after the clamp, so Force can exceed the cap within a
                    // frame. With a cap of 1000 and efficiency 1, each nitro frame clamps to 1000
                    // and then multiplies to 1500.
                    Force *= 1.5f * Data.NitroEfficiencyMultiplicator;
                    // Drains 0.1 per second times durability, so a full tank lasts 10 s at
                    // durability 1 and 18.75 s at durability 1/1.875.
                    Nitro -= (float)gameTime.ElapsedGameTime.TotalSeconds * 0.1f * Data.NitroDurabilityMultiplicator;
                    if (IsInWater)
                    {
                        if (World.Translation.Y >= -5)
                        {
                            LinearMomentum += OrientationMatrix.Forward * Force * (float)gameTime.ElapsedGameTime.TotalSeconds;
                        }
                    }
                }
                else if (Driver.IsReverseAccelerating())
                {
                    Force += Data.ForceAcceleration * (float)gameTime.ElapsedGameTime.TotalSeconds;
                    Force = MathHelper.Clamp(Force, 0, Data.MaxForce * Data.MaxForceMultiplicator);
                    if (IsInWater)
                    {
                        if (World.Translation.Y >= -5)
                        {
                            // Reverse pushes backward with 65% of the current Force.
                            LinearMomentum += OrientationMatrix.Forward * Force * -0.65f * (float)gameTime.ElapsedGameTime.TotalSeconds;
                        }
                    }
                }
                else
                {
                    Force -= Data.ForceDeacceleration * (float)gameTime.ElapsedGameTime.TotalSeconds;
                    Force = MathHelper.Clamp(Force, 0, Data.MaxForce * Data.MaxForceMultiplicator);
                }

                if (isWater)
                {
                    // Yaw scales with Force, so a boat at zero Force cannot turn; roll about
                    // Backward uses ArtificialDeviation and does not depend on Force.
                    AngularMomentum += OrientationMatrix.Up * -Driver.GetSteeringOffset() *
                                       (float)gameTime.ElapsedGameTime.TotalSeconds * Data.Agility * Force;
                    AngularMomentum += OrientationMatrix.Backward * -Driver.GetSteeringOffset() *
                                       (float)gameTime.ElapsedGameTime.TotalSeconds * Data.Agility * Data.ArtificialDeviation;
                }
                else if (Data.AirControl)
                {
                    // In the air with AirControl, yaw is unchanged and roll is doubled.
                    AngularMomentum += OrientationMatrix.Up * -Driver.GetSteeringOffset() *
                                       (float)gameTime.ElapsedGameTime.TotalSeconds * Data.Agility * Force;
                    AngularMomentum += OrientationMatrix.Backward * -Driver.GetSteeringOffset() *
                                       (float)gameTime.ElapsedGameTime.TotalSeconds * Data.Agility * Data.ArtificialDeviation * 2;
                }
            }
            if (EngineSoundEmitter != null && !EngineSoundEmitter.SoundEffectInstance.IsDisposed)
            {
                // Maps the Force ratio 0..1 to pitch -1..1, so half the cap gives pitch 0.
                EngineSoundEmitter.SoundEffectInstance.Pitch = MathHelper.Clamp(Force / (Data.MaxForce * Data.MaxForceMultiplicator) * 2 - 1, -1.0f, 1.0f);
            }
            // Resets boats 800 or more units from the origin, comparing squared lengths to avoid a
            // square root.
            if (Position.LengthSquared() >= 800 * 800)
            {
                GameScene.ResetBoat(this);
            }
            if (TextLabel != null)
            {
                TextLabel.Position = Position + new Vector3(0, 3, 0);
            }
            // Searches the whole track every frame, from 0 to the largest track position.
            SampleTrack(0, GameScene._largestTrackPosition, new Vector2(Position.X, Position.Z), 2);
        }

        /// <summary>
        /// Maps a 0..1 velocity to pitch -1..1, so 0.75 gives 0.5.
        /// </summary>
        public void UpdateWaterSoundEffectInstance(float relativeVelocity)
        {
            if (WaterSoundEmitter != null)
            {
                WaterSoundEmitter.SoundEffectInstance.Pitch = MathHelper.Clamp(relativeVelocity * 2 - 1, -1.0f, 1.0f);
            }
        }

        /// <summary>
        /// Needs some nitro but does not use any. In water, a positive input adds an upward impulse
        /// of 500; in the air, a negative input adds the same impulse downward.
        /// </summary>
        public void JumpOrDive(float normalized)
        {
            if (Nitro <= 0) return;
            if (IsInWater)
            {
                if (normalized > 0)
                {
                    LinearMomentum += Vector3.Up * 500;
                }
            }
            else
            {
                if (normalized < 0)
                {
                    LinearMomentum -= Vector3.Up * 500;
                }
            }
        }

        /// <summary>
        /// Works only while airborne with nitro left; roll grows with t, Agility and
        /// ArtificialDeviation.
        /// </summary>
        public void Roll(float t)
        {
            if (Nitro <= 0 || IsInWater) return;
            AngularMomentum += OrientationMatrix.Backward * t * 100 * Data.Agility * Data.ArtificialDeviation;
        }

        /// <summary>
        /// Runs on scene initialization, after Initialize has set GameScene. Texture quality picks
        /// a texture level: High uses the full texture, Medium level 1, Low level 2. The boat gets
        /// a lit BasicEffect when the scene has no environment map renderer, and otherwise an
        /// EnvironmentMapEffect using the renderer's cube target.
        /// </summary>
        private void scene_OnSceneInitialized(XScene scene)
        {
            var skinQuality = 0;
            switch (Settings.GetSettings().VideoSettings.TextureQuality)
            {
                case TextureQuality.High:
                    skinQuality = 0;
                    break;
                case TextureQuality.Low:
                    skinQuality = 2;
                    break;
                case TextureQuality.Medium:
                    skinQuality = 1;
                    break;
            }
            if (GameScene.DefaultEnvironmentMapRenderer == null)
            {
                var basicEffect = new BasicEffect(scene.Game.GraphicsDevice);
                basicEffect.EnableDefaultLighting();
                basicEffect.PreferPerPixelLighting = Settings.GetSettings().VideoSettings.PerPixelLighting;
                basicEffect.Texture = skinQuality == 0 ? scene.Content.Load<Texture2D>(Data.SkinNames[Data.SkinIndex]) : scene.Content.Load<Texture2D>(Data.SkinNames[Data.SkinIndex]).GetLevel(scene.Game.GraphicsDevice, true, skinQuality);
                basicEffect.TextureEnabled = true;
                basicEffect.SpecularPower = Data.SpecularExponent;
                Model.Model.SetEffect(basicEffect);
                (scene as GameScene).TransformLighting(basicEffect);
            }
            else
            {
                _environmentMapEffect = new EnvironmentMapEffect(scene.Game.GraphicsDevice);
                _environmentMapEffect.EnableDefaultLighting();
                _environmentMapEffect.Texture = skinQuality == 0 ? scene.Content.Load<Texture2D>(Data.SkinNames[Data.SkinIndex]) : scene.Content.Load<Texture2D>(Data.SkinNames[Data.SkinIndex]).GetLevel(scene.Game.GraphicsDevice, true, skinQuality);
                _environmentMapEffect.EnvironmentMap = (TextureCube)GameScene.DefaultEnvironmentMapRenderer.RenderTarget;
                _environmentMapEffect.FresnelFactor = Data.FresnelFactor;
                _environmentMapEffect.EnvironmentMapAmount = Data.EnvironmentMapAmount;
                Model.Model.SetEffect(_environmentMapEffect);
                (scene as GameScene).TransformLighting(_environmentMapEffect);
            }
        }
    }

    #region BoatComparer



    /// <summary>
    /// Sorts leading boats first: higher lap, then a further gate, then a larger TrackPosition. A
    /// target gate index of 0 is mapped to int.MaxValue, so within a lap a boat heading for gate 0
    /// outranks one heading for any other gate.
    /// </summary>
    internal class BoatComparer : IComparer<Boat>
    {
        #region IComparer<Boat> Members

        public int Compare(Boat x, Boat y)
        {
            var xTargetIndex = x.TargetGate.Value.Index;
            var yTargetIndex = y.TargetGate.Value.Index;
            if (xTargetIndex == 0) xTargetIndex = int.MaxValue;
            if (yTargetIndex == 0) yTargetIndex = int.MaxValue;
            if (y.Driver.Lap != x.Driver.Lap)
            {
                // y minus x gives descending order: x on lap 3 and y on lap 2 returns -1, putting
                // x first.
                return y.Driver.Lap - x.Driver.Lap;
            }
            if (y.TargetGate.Value.Index != x.TargetGate.Value.Index)
            {
                return yTargetIndex - xTargetIndex;
            }
            return y.TrackPosition.CompareTo(x.TrackPosition);
        }

        #endregion
    }

    #endregion
}
