#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;

using BEPUphysics;
using BEPUphysics.Entities;
using BEPUphysics.Materials;

using Microsoft.Devices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

using Dalderel;
using Dalderel.Animation;
using Dalderel.Animation.Animators;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.Camera;
using Dalderel.Core.Camera;
using Dalderel.Entities;
using Dalderel.Entities.ScreenSpace;
using Dalderel.Events;
using Dalderel.Input;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Helper;
using TallaNia.Elements;
using TallaNia.Screens;
using TallaNia.UI;
using TallaNia.UI.Controls;
using Dalderel.XWave;
#endregion

namespace TallaNia
{
    public class GameScene : XScene
    {
        public static readonly Single REGULAR_FOVY = MathHelper.ToRadians(60);
        public static readonly Single NITRO_FOVY = MathHelper.ToRadians(90);

        public const Int32 BACKGROUND_DRAW_ODER_INDEX = -1000;
        public const Int32 WATER_DRAW_ODER_INDEX = -100;
        public const Int32 SOLID_DRAW_ODER_INDEX = 0;
        public const Int32 SOLID_WITH_ALPHA_DRAW_ORDER_INDEX = 100;
        public const Int32 FLARE_DRAW_ORDER_INDEX = 200;
        public const Int32 PARTICLE_DRAW_ODER_INDEX = 300;
        public const Int32 UI_DRAW_ODER_INDEX = 100000;
        public const Int32 TRACK_SAMPLE_ITERATIONS = 3;
        public const Int32 TRACK_SAMPLES_PER_ITERATION = 20;
        public const Single MaxAllowedDistanceFromCenterSquared = 640000f;

        private readonly float GaugeMaxVelocity = 100f;
        private readonly float GaugeNeedleMaxRotation = MathHelper.ToRadians(135);
        private readonly float GaugeNeedleMinRotation = MathHelper.ToRadians(-135);

        private readonly LinkedList<Gate> _gates = new LinkedList<Gate>();

        private readonly Vector3 _lensFlareOffset;
        private readonly XLensFlareRenderer _lensFlareRenderer;

        #region Track Curves

        public readonly Curve _trackCurveX = new Curve();
        public readonly Curve _trackCurveZ = new Curve();

        #endregion

        #region Sfx

        public SoundEffect[] HitSoundEffects;
        public SoundEffect ExplosionSoundEffect;
        public SoundEffect PickupSoundEffect;
        public SoundEffect CheckpointSoundEffect;
        public SoundEffect SplashSoundEffect;

        #endregion
        private readonly Arrow _arrow;
        public Boolean PerfectRace;

        private readonly XModel[] _directionIndicators;
        private readonly Color _nitroColorEmpty = Color.Black * 0.75f;
        private readonly Color _nitroColorFull = Color.OrangeRed;
        private LinkedList<CameraView> _cameraViews;
        private LinkedListNode<CameraView> _currentCameraView;
        private Curve _fovyCurve;
        private Single _fovyCurvePosition;
        public Int32 _largestTrackPosition;
        private Single _pitch;
        private Single _pitchSpringForce;
        private TimeSpan _time;
        private TimeSpan _airtime;
        private Int32 _xp;
        private Single _yaw;
        private Single _yawSpringForce;
        private readonly XSkyBox skybox;
        private readonly CountDownTimer _initialCountDown;
        private readonly CameraFlow _cameraFlow;
        private readonly ExplosionEffect _explosionEffect;
        private readonly XWaveManager _audioManager;

        public XWaveManager AudioManager
        {
            get { return _audioManager; }
        }
        private XFrameTexture _nitroGauge { get; set; }

        #region Controls

        public readonly XRenderTarget _postProcessingRenderer;
        public readonly XFullscreenRect _postProcessingLayer;
        public GameImageButton AccelerateButton { get; private set; }
        public GameImageButton ReverseButton { get; private set; }
        public GameImageButton NitroButton { get; private set; }
        public GameImageButton ResetButton { get; private set; }
        public GameImageButton ViewButton { get; private set; }
        public GameImageButton PauseButton { get; private set; }
        public GameImageButton VelocityGaugeButton { get; private set; }
        public GameImageButton VelocityGaugeNeedleButton { get; private set; }
        public GameLabel Label1 { get; set; }
        public GameLabel Label2 { get; set; }
        public FPSLabel FPSLabel { get; set; }

        #endregion

        #region Game data

        public readonly TrackData Data;
        public readonly XMasterSFXVolumeAnimator MasterSFXVolumeAnimator;

        public Int32 Credits
        {
            get
            {
                return _credits;
            }
            set
            {
                ActionLabel.Show(value - Credits + " $", Color.Yellow, false, 1);
                _credits = value;
            }
        }

        public Int32 XP
        {
            get
            {
                return _xp;
            }
            set
            {
                Single diff = value - _xp;
                if (diff != 0)
                {
                    this.ActionLabel.Show(diff + " XP", diff > 0 ? Color.LimeGreen : ProSpeed_Wavecraft.Game.Theme.HighlightColor, false, 1);
                }
                _xp = value;
            }
        }

        #endregion

        #region Entities

        public readonly List<Boat> Opponents;
        public readonly ActionLabel ActionLabel;
        public readonly Boat Boat;
        public readonly XRenderTargetCube DefaultEnvironmentMapRenderer;
        public readonly Hint Hint;
        public readonly SecondaryHint SecondaryHint;
        public readonly XFrameVirtualThumbsticksControl VirtualThumbsticks;
        public readonly WaterPhysics Water;

        #endregion
        public readonly Boolean Vibrate;
        public TimeSpan TimeLeft;
        public List<Boat> _boats = new List<Boat>();
        private Int32 _learnPatternIndex;
        private XTimer _eliminationTimer;
        private DynamicWaterRenderer DynamicWaterRenderer;
        private Int32 _credits;
        private Boolean _changedViewManually;
        private BoatComparer _boatComparer = new BoatComparer();
        public GameScene(TrackData trackData, BoatData boatData)
            : base(ProSpeed_Wavecraft.Game.GameContent)
        {
            Data = trackData;

            if(Data.GameMode == GameMode.LEARN)
            {
                LearnPatternSet learnData = LearnPatternSet.DeserializeOrSetDefaults();
                for (Int32 i = 0; i < learnData.Patterns.Count; i++)
                {
                    LearnPattern pattern = learnData.Patterns[i];
                    if (pattern.ResultTime <= 0)
                    {
                        Data = Constants.GetAllTracks()[pattern.TrackIndex];
                        Data.GameMode = GameMode.LEARN;
                        boatData = Constants.GetAllBoats()[pattern.BoatIndex];
                        boatData.DeactivateAllUpgrades();
                        _learnPatternIndex = i;
                        break;
                    }
                }
            }
            trackData = Data;
            boatData.ApplyUpgrades();
            SoundEffect.MasterVolume = 0;
            Opponents = new List<Boat>();
            CoveredAlpha = 0.5f;

            TextureFilter textureFilter = Settings.GetSettings().VideoSettings.TextureFilter;
            switch (textureFilter)
            {
                case TextureFilter.Point:
                    {
                        DefaultSamplerState1 = SamplerState.PointWrap;
                        DefaultSamplerState2 = SamplerState.PointWrap;
                    } break;
                case TextureFilter.Linear:
                    {
                        DefaultSamplerState1 = SamplerState.LinearWrap;
                        DefaultSamplerState2 = SamplerState.LinearWrap;
                    } break;
                case TextureFilter.Anisotroph:
                    {
                        DefaultSamplerState1 = SamplerState.AnisotropicWrap;
                        DefaultSamplerState2 = SamplerState.AnisotropicWrap;
                    } break;
            }

            if (ProSpeed_Wavecraft.Game.DEV_MODE)
            {
                Add(new XDevelopementEnvironmentRenderer(new Vector2(20, 240)) { DrawOderIndex = Int32.MaxValue - 50 });
            }

            OnSceneInitialized += new SceneInitialized(Scene_OnSceneInitialized);

            // Add events
            OnScreenFinishedEnabling += new ScreenFinishedEnabling(GameScene_OnScreenFinishedEnabling);
            OnScreenFinishedUncovering += new ScreenFinishedUncovering(GameScene_OnScreenFinishedUncovering);
            OnScreenStartedClosing += new ScreenStartedClosing(GameScene_OnScreenStartedClosing);
            OnScreenStartedCovering += new ScreenStartedCovering(GameScene_OnScreenStartedCovering);
            OnScreenStartedDisabling += new ScreenStartedDisabling(GameScene_OnScreenStartedDisabling);
            OnScreenStartedEnabling += new ScreenStartedEnabling(GameScene_OnScreenStartedEnabling);
            OnScreenStartedUncovering += new ScreenStartedUncovering(GameScene_OnScreenStartedUncovering);
            OnSceneActiveStateChanged += new SceneActiveStateChanged(GameScene_OnSceneActiveStateChanged);

            // Add dimmer
            Add(new XDimmer());

            // Add render state guards
            Add(new XRenderStateGuard() { DrawOderIndex = BACKGROUND_DRAW_ODER_INDEX - 5, BlendState = BlendState.Opaque, DepthStencilState = DepthStencilState.None });
            Add(new XRenderStateGuard() { DrawOderIndex = WATER_DRAW_ODER_INDEX - 5, BlendState = BlendState.AlphaBlend, DepthStencilState = DepthStencilState.Default });
            Add(new XRenderStateGuard() { DrawOderIndex = SOLID_DRAW_ODER_INDEX - 5, BlendState = BlendState.Opaque, DepthStencilState = DepthStencilState.Default });
            Add(new XRenderStateGuard() { DrawOderIndex = SOLID_WITH_ALPHA_DRAW_ORDER_INDEX - 5, BlendState = BlendState.NonPremultiplied, DepthStencilState = DepthStencilState.Default });

            #region Add ActionLabel
            ActionLabel = new ActionLabel();
            this.AddFactory(ActionLabel);

            #endregion

            #region Add Arrow

            _arrow = new Arrow() { DrawOderIndex = 99998 };
            Add(_arrow, new XModelLoadingParameters("arrow"));

            #endregion

            #region Prepare lensflares

            _lensFlareOffset = new Vector3((Single)Math.Sin(MathHelper.ToRadians(Data.SunHeading)), 0, (Single)Math.Cos(MathHelper.ToRadians(Data.SunHeading)));
            _lensFlareOffset += new Vector3(0, (Single)Math.Sin(MathHelper.ToRadians(Data.SunAltitude)), 0);
            _lensFlareOffset.Normalize();
            _lensFlareOffset *= 500;
            if (Settings.GetSettings().VideoSettings.LensFlares)
            {
                Vector3 colorVector3 = new Vector3(1f);
                _lensFlareRenderer = new XLensFlareRenderer()
                {
                    OcclusionTesting = OcclusionTestState.None,
                    DrawOderIndex = PARTICLE_DRAW_ODER_INDEX,
                    Position = new Vector3(0, 15, 0)
                };
                Add(_lensFlareRenderer, new XLensflareRendererLoadingParameters(new List<XLensFlareLoadingParameters>
	                    {
	                        new XLensFlareLoadingParameters
	                        {
	                            Color = Color.FromNonPremultiplied((Int32)(colorVector3.X * 255), (Int32)(colorVector3.Y * 255), (Int32)(colorVector3.Z * 255), 255),
	                            Width = 64,
	                            Height = 64,
	                            Position = 0.25f,
	                            TextureName = "Environment//Flare03"
	                        },
	                        new XLensFlareLoadingParameters
	                        {
	                            Color = Color.FromNonPremultiplied((Int32)(colorVector3.X * 255), (Int32)(colorVector3.Y * 255), (Int32)(colorVector3.Z * 255), 255),
	                            Width = 128,
	                            Height = 128,
	                            Position = 0.35f,
	                            TextureName = "Environment//Flare02"
	                        },
	                        new XLensFlareLoadingParameters
	                        {
	                            Color = Color.FromNonPremultiplied((Int32)(colorVector3.X * 255), (Int32)(colorVector3.Y * 255), (Int32)(colorVector3.Z * 255), 255),
	                            Width = 64,
	                            Height = 64,
	                            Position = 0.45f,
	                            TextureName = "Environment//Flare03"
	                        },
	                        new XLensFlareLoadingParameters
	                        {
	                            Color = Color.FromNonPremultiplied((Int32)(colorVector3.X * 255), (Int32)(colorVector3.Y * 255), (Int32)(colorVector3.Z * 255), 255),
	                            Width = 256,
	                            Height = 256,
	                            Position = 0.55f,
	                            TextureName = "Environment//Flare02"
	                        },
	                        new XLensFlareLoadingParameters
	                        {
	                            Color = Color.FromNonPremultiplied((Int32)(colorVector3.X * 255), (Int32)(colorVector3.Y * 255), (Int32)(colorVector3.Z * 255), 255),
	                            Width = 64,
	                            Height = 64,
	                            Position = 0.65f,
	                            TextureName = "Environment//Flare03"
	                        },
	                        new XLensFlareLoadingParameters
	                        {
	                            Color = Color.FromNonPremultiplied((Int32)(colorVector3.X * 255), (Int32)(colorVector3.Y * 255), (Int32)(colorVector3.Z * 255), 255),
	                            Width = 128,
	                            Height = 128,
	                            Position = 0.7f,
	                            TextureName = "Environment//Flare03"
	                        },
	                        new XLensFlareLoadingParameters
	                        {
	                            Color = Color.FromNonPremultiplied((Int32)(colorVector3.X * 255), (Int32)(colorVector3.Y * 255), (Int32)(colorVector3.Z * 255), 255),
	                            Width = 48,
	                            Height = 48,
	                            Position = 0.75f,
	                            TextureName = "Environment//Flare03"
	                        },
	                    }
                ));
            }

            #endregion

            #region Add Explosion effect

            _explosionEffect = new ExplosionEffect();
            Add(_explosionEffect);

            #endregion

            #region Add Background Water

            Water = new WaterPhysics();
            AddFactory(Water);

            Int32 desiredVertexCount = 50;
            Single desiredWaveScale = 4f;
            WaterDetail waterDetail = Settings.GetSettings().VideoSettings.WaterDetails;
            switch (waterDetail)
            {
                case WaterDetail.VeryLow:
                    {
                        desiredVertexCount = 5;
                        desiredWaveScale = 40;
                    } break;
                case WaterDetail.Low:
                    {
                        desiredVertexCount = 25;
                        desiredWaveScale = 8;
                    } break;
                case WaterDetail.Medium:
                    {
                        desiredVertexCount = 50;
                        desiredWaveScale = 4;
                    } break;
                case WaterDetail.High:
                    {
                        desiredVertexCount = 100;
                        desiredWaveScale = 2;
                    } break;
            }
            DynamicWaterRenderer = new DynamicWaterRenderer(desiredVertexCount) { DrawOderIndex = WATER_DRAW_ODER_INDEX };
            DynamicWaterRenderer.World = Matrix.CreateScale(1, 0.75f, 1);
            Add(DynamicWaterRenderer, new DynamicWaterRendererLoadingParameters
            {
                Scale = desiredWaveScale,
                TextureScale = 40,
                SunPosition = Vector3.Normalize(_lensFlareOffset),
                TrackData = Data
            });

            #endregion

            #region Create track

            _trackCurveX.PostLoop = CurveLoopType.Cycle;
            _trackCurveZ.PostLoop = CurveLoopType.Cycle;

            foreach (TrackKey key in trackData.TrackKeys)
            {
                AddCurveKey(key.Position2D, key.Position1D);
            }
            _trackCurveX.ComputeTangents(CurveTangent.Smooth);
            _trackCurveZ.ComputeTangents(CurveTangent.Smooth);

            #endregion

            #region Add gates
            foreach (Single gatePosition in trackData.GatePositions)
            {
                Single trackPosition = gatePosition;
                AddGate(trackPosition);
            }
            #endregion

            #region Add entities on the track

            #region Ramps

            foreach (Single jumperPosition in trackData.JumperPositions)
            {
                Single trackPosition = jumperPosition;
                Jumper jumper = new Jumper(trackPosition);
                Add(jumper);
            }
            #endregion

            #region Nitro pickups

            foreach (Single nitroPosition in trackData.NitroPositions)
            {
                Single trackPosition = nitroPosition;
                NitroPickup pickup = new NitroPickup(trackPosition);
                Add(pickup);
            }
            #endregion

            #region Mines

            foreach (Single minePosition in trackData.MinePositions)
            {
                Single trackPosition = minePosition;
                Mine mine = new Mine(trackPosition);
                Add(mine);
            }
            #endregion

            #region Time pickups
            foreach (Single timePosition in trackData.TimePositions)
            {
                Single trackPosition = timePosition;
                TimePickup pickup = new TimePickup(trackPosition);
                Add(pickup);
            }
            #endregion

            #region XP pickups
            foreach (Single xpPosition in trackData.XPPositions)
            {
                Single trackPosition = xpPosition;
                XPPickup pickup = new XPPickup(trackPosition);
                Add(pickup);
            }
            #endregion

            #region Credit pickups
            foreach (Single creditPosition in trackData.CreditPositions)
            {
                Single trackPosition = creditPosition;
                CreditPickup pickup = new CreditPickup(trackPosition);
                Add(pickup);
            }
            #endregion

            #region Surprise pickups
            foreach (Single surprisePosition in trackData.SurprisePositions)
            {
                Single trackPosition = surprisePosition;
                SurprisePickup pickup = new SurprisePickup(trackPosition);
                Add(pickup);
            }
            #endregion

            #endregion

            #region Boats
            Data.OpponentCount = (Data.GameMode == GameMode.RACE || Data.GameMode == GameMode.ELIMINATION) ? 3 : 0;

            Vector3 boatDirection = GetTrackPosition(1) - GetTrackPosition(0);
            boatDirection.Normalize();
            Vector3 boatPosition = GetTrackPosition(0) + new Vector3(0, 1, 0);
            boatPosition += boatDirection * -20 * (Data.OpponentCount + 1);
            boatData.InitialWorld = Matrix.CreateWorld(boatPosition, boatDirection, Vector3.Up);
            IDriver driver;
            if (!Settings.GetSettings().ControlSettings.UseAccelerometer)
            {
                driver = new HumanVirtualThumbstickDriver(this);
            }
            else
            {
                driver = new HumanAccelerometerDriver(this);
            }
            if (Data.GameMode == GameMode.BENCHMARK)
            {
                driver = new AiDriver10(this);
            }
            else if(Data.GameMode == GameMode.LEARN)
            {
                var settings = LearnPatternSet.DeserializeOrSetDefaults();
                LearnPattern learnPattern = settings.Patterns[_learnPatternIndex];
                if (learnPattern.ResultTime <= 0)
                {
                    driver = new AiDriver10(this)
                                 {
                                     MaxSpeed = learnPattern.MaxSpeed,
                                     MinSpeed = learnPattern.MinSpeed,
                                     StallTime = learnPattern.StallTime,
                                     SteeringAggressivity = learnPattern.SteeringAggressivity
                                 };
                }
            }
            Boat = new Boat(boatData, driver, false);
            Boat.OnBoatSurfaceContactCreated += new BoatSurfaceContactCreated(Boat_OnBoatSurfaceContactCreated);
            Add(Boat);

            for (Int32 i = 0; i < Data.OpponentCount; i++)
            {
                BoatData otherBoatData = Constants.GetAllBoats()[i];
                boatDirection = GetTrackPosition(1) - GetTrackPosition(0);
                boatDirection.Normalize();
                boatPosition = GetTrackPosition(0) + new Vector3(0, 1, 0);
                boatPosition += boatDirection * -20 * (i + 1);
                otherBoatData.InitialWorld = Matrix.CreateWorld(boatPosition, boatDirection, Vector3.Up);
                otherBoatData.DeactivateAllUpgrades();
                otherBoatData.SkinIndex = ProSpeed_Wavecraft.Game.Random.Next(otherBoatData.SkinItemIDs.Length);
                if (otherBoatData.ItemID == boatData.ItemID)
                {
                    otherBoatData.SkinIndex = boatData.SkinIndex;
                }
                otherBoatData.ApplyUpgrades();
                Boat otherBoat = new Boat(otherBoatData, AIFactory.GetDriver(this, trackData, otherBoatData, i), true);
                Opponents.Add(otherBoat);
                Add(otherBoat);
            }
            #endregion

            #region Add Hint
            SecondaryHint = new SecondaryHint(null);
            Add(SecondaryHint);
            Hint = new Hint(null);
            Add(Hint);
            #endregion

            #region Add camera

            Camera = new XSmartCamera
            {
                VerticalFieldOfView = REGULAR_FOVY
            };
            ((XSmartCamera)Camera).Damping = 500;
            Add(Camera);

            #endregion

            #region Nitro

            _nitroGauge = new XFrameTexture(
                                new Vector2(400f, 40f),
                                new Vector2(800f, 80f))
                              {
                                  Color = _nitroColorEmpty,
                                  DrawOderIndex = 99999,
                              };
            Add(_nitroGauge, new XTextureLoadingParameters("UI//nitrogauge"));

            #endregion

            #region Add Gamepad Controls
            AccelerateButton = new GameImageButton(
                new Vector2(740, 420),
                new Vector2(800, 480))
            {
                DefaultColor = Color.FromNonPremultiplied(255, 255, 255, (int)(255 * Settings.GetSettings().UISettings.Transparency)),
                DrawOderIndex = UI_DRAW_ODER_INDEX
            };
            Add(AccelerateButton, new XTextureLoadingParameters("UI//forward"));
            if (boatData.ReverseThrust)
            {
                ReverseButton = new GameImageButton(
                    new Vector2(642, 420),
                    new Vector2(642, 480))
                {
                    DefaultColor = Color.FromNonPremultiplied(255, 255, 255, (int) (255*Settings.GetSettings().UISettings.Transparency)),
                    DrawOderIndex = UI_DRAW_ODER_INDEX
                };
                Add(ReverseButton, new XTextureLoadingParameters("UI//backward"));
            }
            NitroButton = new GameImageButton(
                new Vector2(740, 322),
                new Vector2(800, 322))
            {
                DefaultColor = Color.FromNonPremultiplied(255, 255, 255, (int)(255 * Settings.GetSettings().UISettings.Transparency)),
                DrawOderIndex = UI_DRAW_ODER_INDEX
            };
            Add(NitroButton, new XTextureLoadingParameters("UI//nitro"));
            ViewButton = new GameImageButton(
                new Vector2(120, 40),
                new Vector2(120, 0))
            {
                DefaultColor = Color.FromNonPremultiplied(255, 255, 255, (int)(255 * Settings.GetSettings().UISettings.Transparency)),
                DrawOderIndex = UI_DRAW_ODER_INDEX
            };
            ViewButton.OnTapped += new XFrameControlTapped(ViewButton_OnButtonTaped);
            Add(ViewButton, new XTextureLoadingParameters("UI//camera"));
            PauseButton = new GameImageButton(
                new Vector2(40, 40),
                new Vector2(40, 0))
            {
                DefaultColor = Color.FromNonPremultiplied(255, 255, 255, (int)(255 * Settings.GetSettings().UISettings.Transparency)),
                DrawOderIndex = UI_DRAW_ODER_INDEX
            };
            PauseButton.OnTapped += new XFrameControlTapped(PauseButton_OnButtonTaped);
            Add(PauseButton, new XTextureLoadingParameters("UI//pause"));
            ResetButton = new GameImageButton(
                new Vector2(760, 40),
                new Vector2(760, 0))
            {
                DefaultColor = Color.FromNonPremultiplied(255, 255, 255, (int)(255 * Settings.GetSettings().UISettings.Transparency)),
                DrawOderIndex = UI_DRAW_ODER_INDEX
            };
            ResetButton.OnTapped += new XFrameControlTapped(ResetButton_OnButtonTaped);
            Add(ResetButton, new XTextureLoadingParameters("UI//reset"));
            VelocityGaugeButton = new GameImageButton(
                new Vector2(680, 40),
                new Vector2(680, 0))
            {
                InputActive = false,
                DefaultColor = Color.FromNonPremultiplied(255, 255, 255, (int)(255 * Settings.GetSettings().UISettings.Transparency)),
                DrawOderIndex = UI_DRAW_ODER_INDEX
            };
            Add(VelocityGaugeButton, new XTextureLoadingParameters("UI//gauge_base"));
            VelocityGaugeNeedleButton = new GameImageButton(
                new Vector2(680, 40),
                new Vector2(680, 0))
            {
                InputActive = false,
                DefaultColor = Color.FromNonPremultiplied(255, 255, 255, (int)(255 * Settings.GetSettings().UISettings.Transparency)),
                DrawOderIndex = UI_DRAW_ODER_INDEX + 1
            };
            Add(VelocityGaugeNeedleButton, new XTextureLoadingParameters("UI//gauge_needle"));
            Label1 = new GameLabel("00:00",
                                    new Vector2(10, 100),
                                    new Vector2(0, 100))
            {
                DrawOderIndex = UI_DRAW_ODER_INDEX,
                Color = Color.White * 0.5f,
                Alignment = XFrameAlignment.Left
            };
            Add(Label1, new XSpriteBatchTextLoadingParameters("UI//MiniFont"));
            if (Data.GameMode == GameMode.ELIMINATION)
            {
                _eliminationTimer = new XTimer() { Interval = 30000 };
                Add(_eliminationTimer);
            }
            if (Data.GameMode == GameMode.RACE || Data.GameMode == GameMode.ELIMINATION)
            {
                Label2 = new GameLabel("-", new Vector2(790, 100), new Vector2(800, 100))
                {
                    DrawOderIndex = UI_DRAW_ODER_INDEX,
                    Color = Color.White * 0.5f,
                    Alignment = XFrameAlignment.Right
                };
                Add(Label2, new XSpriteBatchTextLoadingParameters("UI//MiniFont"));
            }
            else if (Data.GameMode == GameMode.LEARN)
            {
                Int32 patternNumber = 1;
                var learnDat = LearnPatternSet.DeserializeOrSetDefaults();
                foreach (LearnPattern pattern in learnDat.Patterns)
                {
                    if(pattern.ResultTime <= 0)
                    {
                        continue;
                    }
                    patternNumber++;
                }
                Label2 = new GameLabel("simulation " + patternNumber + " of " + LearnPatternSet.DeserializeOrSetDefaults().Patterns.Count, new Vector2(790, 100), new Vector2(800, 100)) { DrawOderIndex = UI_DRAW_ODER_INDEX, Color = Color.White * 0.5f, Alignment = XFrameAlignment.Right };
                Add(Label2, new XSpriteBatchTextLoadingParameters("UI//MiniFont"));
            }
            if (Data.GameMode == GameMode.BENCHMARK)
            {
                FPSLabel = new FPSLabel(new Vector2(10, 463), new Vector2(0, 463))
                {
                    DrawOderIndex = UI_DRAW_ODER_INDEX,
                    Color = Color.White * 0.5f,
                    Alignment = XFrameAlignment.Left
                };
                Add(FPSLabel, new XSpriteBatchTextLoadingParameters("UI//MiniFont"));
            }
            if (!Settings.GetSettings().ControlSettings.UseAccelerometer)
            {
                VirtualThumbsticks = new XFrameVirtualThumbsticksControl
                                         {
                                             DrawOderIndex = UI_DRAW_ODER_INDEX,
                                             RightThumbstickActive = false,
                                             LeftThumbstickArea =
                                                 new Rectangle(0, 80, 400, 400),
                                             InputUpdateOderIndex = 1000
                                         };
                Add(VirtualThumbsticks, new XTextureLoadingParameters("UI//RightThumbstick", "UI//LeftThumbstick", "UI//ThumbstickCenter"));
            }
            #endregion

            #region Add Skybox
            Int32 skyBoxLev = 0;
            Int32 reflectionEnvMapSize = 64;
            TextureQuality textureQuality = Settings.GetSettings().VideoSettings.TextureQuality;
            switch (textureQuality)
            {
                case TextureQuality.High:
                    {
                        skyBoxLev = 0;
                        reflectionEnvMapSize = 512;
                    } break;
                case TextureQuality.Medium:
                    {
                        skyBoxLev = 1;
                        reflectionEnvMapSize = 128;
                    } break;
                case TextureQuality.Low:
                    {
                        skyBoxLev = 2;
                        reflectionEnvMapSize = 32;
                    } break;
            }
            skybox = new XSkyBox() { DrawOderIndex = BACKGROUND_DRAW_ODER_INDEX };
            Add(skybox,
                 new XSkyBoxLoadingParameters(
                     Data.SkyBoxTextureNameZNegative,
                     Data.SkyBoxTextureNameZPositive,
                     Data.SkyBoxTextureNameXNegative,
                     Data.SkyBoxTextureNameXPositive,
                     Data.SkyBoxTextureNameYPositive,
                     Data.SkyBoxTextureNameYNegative)
                 {
                     LevelOfDetail = skyBoxLev,
                     Offset = new Vector3(0, trackData.SkyOffset, 0)
                 });
            #endregion

            #region Add render targets for reflections
            if (Settings.GetSettings().VideoSettings.Reflections)
            {
                DefaultEnvironmentMapRenderer = new XSingleUseRenderTargetCube(new Vector3(0, 2, 0)) { DrawOrderIndex = SOLID_DRAW_ODER_INDEX - 10 };
                DefaultEnvironmentMapRenderer.Add(skybox);
                Add(DefaultEnvironmentMapRenderer, new XRenderTargetCubeLoadingParameters(reflectionEnvMapSize));
            }

            if (Settings.GetSettings().VideoSettings.PostProcessing)
            {
                _postProcessingRenderer = new XRenderTarget() { Color = Color.Black, DrawOrderIndex = SOLID_DRAW_ODER_INDEX + 1 };
                Add(_postProcessingRenderer, new XRenderTargetLoadingParameters(FLARE_DRAW_ORDER_INDEX - 80));

                _postProcessingLayer = new XFullscreenRect() { DrawOderIndex = UI_DRAW_ODER_INDEX - 1000 };
                Add(_postProcessingLayer);

                _postProcessingRenderer.Add(new XRenderStateGuard { DrawOderIndex = BACKGROUND_DRAW_ODER_INDEX - 5 });
            }
            #endregion

            #region Direction indicators
            _directionIndicators = new XModel[64];
            for (Int32 i = 0; i < _directionIndicators.Length; i++)
            {
                _directionIndicators[i] = new XModel { DrawOderIndex = SOLID_DRAW_ODER_INDEX };
                Add(_directionIndicators[i], new XModelLoadingParameters("direction_indicator"));
            }
            #endregion

            #region Load Audio Data
            _audioManager = new XWaveManager();
            Add(_audioManager, new XWaveManagerLoadingParameters()
            {
                MasterVolume = Settings.GetSettings().AudioSettings.SFXVolume,
                DistanceScale = 10
            });

            MasterSFXVolumeAnimator =
                new XMasterSFXVolumeAnimator(0, Settings.GetSettings().AudioSettings.SFXVolume) 
                    { AnimationPositionExponent = 1f, AnimationTime = TransitionOnTime };
            Add(MasterSFXVolumeAnimator);
            #endregion

            // Finish line
            Add(new Finish(), new XModelLoadingParameters(
                                  "finish",
                                  Matrix.CreateWorld(GetTrackPosition(0), GetTrackPosition(1) - GetTrackPosition(0), Vector3.Up)
                                  ));

            #region Add countdown

            _initialCountDown = new CountDownTimer { Active = false, ForceUpdate = false };
            _initialCountDown.OnLastTick += new LastTick(timer_OnLastTick);
            _initialCountDown.OnTick += new Tick(timer_OnTick);
            Add(_initialCountDown);
            #endregion

            #region Add flow

            _cameraFlow = new CameraFlow();
            _cameraFlow.OnTapped += new CameraFlow.Tapped(flow_OnTapped);
            Add(_cameraFlow);

            #endregion

            if (Data.GameMode == GameMode.LEARN)
            {
                XTimer timer = new XTimer {Interval = 1000};
                timer.OnTick += new XTimer.Tick(timer_OnTick);
                timer.Active = true;
                Add(timer);
            }
        }

        private void timer_OnTick(XTimer timer)
        {
            if(_cameraFlow != null)
            {
                _cameraFlow.SimulateTap();
            }
        }

        public override void Load()
        {
            base.Load();
            if (Settings.GetSettings().AudioSettings.SFXVolume > 0)
            {
                HitSoundEffects = new[]
                                      {
                                           Content.Load<SoundEffect>(Constants.SFX_HIT_1),
                                           Content.Load<SoundEffect>(Constants.SFX_HIT_2),
                                           Content.Load<SoundEffect>(Constants.SFX_HIT_3),
                                           Content.Load<SoundEffect>(Constants.SFX_HIT_4),
                                           Content.Load<SoundEffect>(Constants.SFX_HIT_5),
                                           Content.Load<SoundEffect>(Constants.SFX_HIT_6),
                                      };

                ExplosionSoundEffect = Content.Load<SoundEffect>(Constants.SFX_EXPLOSION_1);
                CheckpointSoundEffect = Content.Load<SoundEffect>(Constants.SFX_CHECKPOINT_1);
                PickupSoundEffect = Content.Load<SoundEffect>(Constants.SFX_PICKUP_1);
                SplashSoundEffect = Content.Load<SoundEffect>(Constants.SFX_SPLASH);
            }
        }

        public override void Unload()
        {
            Game.Activated -= new EventHandler<EventArgs>(Game_Activated);
            base.Unload();
        }

        private void Scene_OnSceneInitialized(XScene scene)
        {
            if ((scene.Game as Game).AdDuplexActive)
            {
                (scene.Game as Game).CreateAd();
            }
            (scene.Game as Game).SetAdPosition(160, 0);

            foreach (IXEntity item in GetAllEntities())
            {
                if (item is Boat)
                {
                    _boats.Add(item as Boat);
                }
            }

            NitroButton.Visible = false;

            ActionLabel.SetDrawOrderIndex(UI_DRAW_ODER_INDEX);

            _fovyCurve = Content.Load<Curve>("fovy");
            _fovyCurvePosition = 0;

            if (_postProcessingRenderer != null)
            {
                foreach (IXDrawable item in GetAllDrawables())
                {
                    if (item.DrawOderIndex == SOLID_DRAW_ODER_INDEX || item.DrawOderIndex == SOLID_WITH_ALPHA_DRAW_ORDER_INDEX)
                    {
                        _postProcessingRenderer.Add(item);
                    }
                }
                _postProcessingLayer.Texture = (Texture2D)_postProcessingRenderer.RenderTarget;
            }

            _gates.First.Value.OnBoatEnteredCheckPoint += new BoatEnteredCheckPoint(Value_OnBoatEnteredCheckPoint);

            Game.Activated += new EventHandler<EventArgs>(Game_Activated);

            for (Int32 i = 0; i < _directionIndicators.Length; i++)
            {
                BasicEffect effect = new BasicEffect(scene.Game.GraphicsDevice);
                effect.DiffuseColor = new Vector3(1, 0, 0);
                effect.LightingEnabled = false;
                effect.TextureEnabled = true;
                effect.Texture = scene.Content.Load<Texture2D>("environment//direction_indicator");
                effect.Alpha = (Single)i / _directionIndicators.Length;
                effect.Alpha *= 3;
                effect.Alpha = MathHelper.Clamp(effect.Alpha, 0, 1);
                _directionIndicators[i].SetEffect(effect);
            }

            foreach (CurveKey key in _trackCurveX.Keys)
            {
                _largestTrackPosition = (Int32)Math.Max(_largestTrackPosition, key.Position);
            }

            VelocityGaugeButton.InputActive = false;
            VelocityGaugeNeedleButton.InputActive = false;

            _cameraViews = new LinkedList<CameraView>();
            foreach (CameraView view in Boat.Data.Views)
            {
                _cameraViews.AddLast(view);
            }
            ((XSmartCamera)Camera).ChaseEntity = Boat;
            _currentCameraView = _cameraViews.First;

            if (Profile.GetProfile().PreferedCameraViewIndex <= _cameraViews.Count - 1)
            {
                LinkedListNode<CameraView> node = _cameraViews.First;
                for (Int32 i = 0; i < Profile.GetProfile().PreferedCameraViewIndex; i++)
                {
                    if (node.Next == null)
                    {
                        break;
                    }
                    node = node.Next;
                }
                _currentCameraView = node;
            }
            SavePreferedCanmeraViewIndex();
            SetCameraView(_currentCameraView.Value);

            Boat.TargetGate = _gates.First;
            UpdateCurrentGate();
            foreach (Boat opponent in Opponents)
            {
                opponent.TargetGate = _gates.First;
            }
        }

        private void flow_OnTapped(CameraFlow flow)
        {
            _initialCountDown.Active = true;
            flow.Active = false;
            flow.InputActive = false;
            flow.Visible = false;
            SetCameraView(_currentCameraView.Value);
            if (FPSLabel != null)
            {
                FPSLabel.Reset();
                if (VirtualThumbsticks != null)
                {
                    VirtualThumbsticks.Visible = false;
                }
                InputState.Active = false;
            }
            if (_eliminationTimer != null)
            {
                _eliminationTimer.Active = true;
            }
        }

        private void Boat_OnBoatSurfaceContactCreated(Boat boat, TimeSpan airTime, Single distance)
        {
            if (boat.InputActive && boat == Boat)
            {
                this.XP += (Int32)distance * 5;
                this.Credits += (Int32)airTime.TotalMilliseconds / 5;
                _airtime += airTime;
                ActionLabel.Show(Strings.AIRBORNE + " " + airTime.ToString(Constants.TimeFormatter), Color.White, false, 1);
                if (Vibrate)
                {
                    VibrateController.Default.Start(Constants.VIBRATE_TIME);
                }
            }

            if (SplashSoundEffect != null && !SplashSoundEffect.IsDisposed)
            {
                AudioManager.PlaySound(
                        SplashSoundEffect.CreateInstance(),
                        false,
                        boat.Position);
            }
        }

        public void AwardBonusTime(TimeSpan time, Boolean add)
        {
            if (add)
            {
                _time += time;
                ActionLabel.Show("+" + time.ToString(Constants.TimeFormatter), ProSpeed_Wavecraft.Game.Theme.HighlightColor, false, 1);
                return;
            }
            _time -= time;
            ActionLabel.Show("-" + time.ToString(Constants.TimeFormatter), Color.LimeGreen, false, 1);
        }

        private void timer_OnTick(CountDownTimer timer)
        {
            ActionLabel.Show(timer.Ticks.ToString(), Color.White, true, 3);

            if (CheckpointSoundEffect != null && !CheckpointSoundEffect.IsDisposed)
            {
                SoundEffectInstance effect = CheckpointSoundEffect.CreateInstance();
                effect.Pitch = 1;
                effect.Play();
            }
        }

        private void timer_OnLastTick(CountDownTimer timer)
        {
            Boat.InputActive = true;
            foreach (Boat opponent in Opponents)
            {
                opponent.InputActive = true;
            }
            ActionLabel.Show(Strings.GO, Color.Yellow, true, 5);
            if (Vibrate)
            {
                VibrateController.Default.Start(Constants.VIBRATE_TIME);
            }

            if (CheckpointSoundEffect != null && !CheckpointSoundEffect.IsDisposed)
            {
                CheckpointSoundEffect.Play();
            }
        }

        private void GameScene_OnSceneActiveStateChanged(XScene scene)
        {
            if (Active)
            {
                PauseButton.StartAppearAnimation();
                ViewButton.StartAppearAnimation();
                VelocityGaugeButton.StartAppearAnimation();
                VelocityGaugeNeedleButton.StartAppearAnimation();
                ResetButton.StartAppearAnimation();
                AccelerateButton.StartAppearAnimation();
                if (ReverseButton != null)
                {
                    ReverseButton.StartAppearAnimation();
                }
                Label1.StartAppearAnimation();
                if (Label2 != null)
                {
                    Label2.StartAppearAnimation();
                }
                if (FPSLabel != null)
                {
                    FPSLabel.StartAppearAnimation();
                }

                if (Boat.Nitro > 0)
                {
                    NitroButton.StartAppearAnimation();
                }
                _arrow.StartAppearAnimation();
                MasterSFXVolumeAnimator.Activate();
            }
            else
            {
                PauseButton.StartDisappearAnimation();
                ViewButton.StartDisappearAnimation();
                VelocityGaugeButton.StartDisappearAnimation();
                VelocityGaugeNeedleButton.StartDisappearAnimation();
                ResetButton.StartDisappearAnimation();
                AccelerateButton.StartDisappearAnimation();
                if (ReverseButton != null)
                {
                    ReverseButton.StartDisappearAnimation();
                }
                NitroButton.StartDisappearAnimation();
                Label1.StartDisappearAnimation();
                if (Label2 != null)
                {
                    Label2.StartDisappearAnimation();
                }
                if (FPSLabel != null)
                {
                    FPSLabel.StartDisappearAnimation();
                }
                _arrow.StartDisappearAnimation();
                MasterSFXVolumeAnimator.Activate(false);
            }
        }

        private void ViewButton_OnButtonTaped(IXFrameInteractiveControl sender)
        {
            _changedViewManually = true;
            _currentCameraView = _currentCameraView.Next ?? _cameraViews.First;
            SavePreferedCanmeraViewIndex();
            SetCameraView(_currentCameraView.Value);
            if (Vibrate)
            {
                VibrateController.Default.Start(Constants.VIBRATE_TIME);
            }
        }

        private void SavePreferedCanmeraViewIndex()
        {
            LinkedListNode<CameraView> node = _cameraViews.First;
            Int32 index = 0;

            for (Int32 i = 0; i < _cameraViews.Count; i++)
            {
                if (node == _currentCameraView)
                {
                    index = i;
                    break;
                }
                if (node.Next == null)
                {
                    break;
                }
                node = node.Next;
            }

            Profile.GetProfile().PreferedCameraViewIndex = index;
        }

        public void SetCameraView(CameraView view)
        {
            XSmartCameraMode lastMode = ((XSmartCamera)Camera).Mode;
            ((XSmartCamera)Camera).Up = Vector3.Up;
            ((XSmartCamera)Camera).DesiredPositionOffset = view.CameraPositionOffset;
            ((XSmartCamera)Camera).LookAtOffset = view.CameraLookAtOffset;
            ((XSmartCamera)Camera).Damping = view.CameraDamping;
            ((XSmartCamera)Camera).Mode = view.Fixed ? XSmartCameraMode.LookAtAndPosition : XSmartCameraMode.LookAt;

            if (lastMode != ((XSmartCamera)Camera).Mode)
            {
                ((XSmartCamera)Camera).SetDesiredPositionDirectly();
            }
        }

        private void PauseButton_OnButtonTaped(IXFrameInteractiveControl sender)
        {
            Game.AddScreen(new PauseScreen(Content, this));
            if (Vibrate)
            {
                VibrateController.Default.Start(Constants.VIBRATE_TIME);
            }
        }

        private void GameScene_OnScreenStartedUncovering(XGameScreen screen)
        {
            Active = true;
        }

        private void GameScene_OnScreenStartedEnabling(XGameScreen screen)
        {
            Active = false;
        }

        private void GameScene_OnScreenStartedDisabling(XGameScreen screen)
        {
            Active = false;
        }

        private void GameScene_OnScreenStartedCovering(XGameScreen screen)
        {
            Active = false;
        }

        private void GameScene_OnScreenStartedClosing(XGameScreen screen)
        {
            Active = false;
        }

        private void GameScene_OnScreenFinishedUncovering(XGameScreen screen)
        {
            Active = true;
        }

        private void GameScene_OnScreenFinishedEnabling(XGameScreen screen)
        {
            Active = true;
        }

        private void ResetButton_OnButtonTaped(IXFrameInteractiveControl sender)
        {
            ResetBoat(Boat);
            if (Vibrate)
            {
                VibrateController.Default.Start(Constants.VIBRATE_TIME);
            }
        }

        #region Boat handling
        public void ResetBoat(Boat boat)
        {
            LinkedListNode<Gate> previousGate = boat.TargetGate.Previous ?? _gates.Last;
            if (previousGate != null)
            {

                boat.Autoreset = true;
                boat.Force = 0;
                boat.LinearMomentum = Vector3.Zero;
                boat.LinearVelocity = Vector3.Zero;
                boat.AngularMomentum = Vector3.Zero;
                boat.AngularVelocity = Vector3.Zero;
                boat.WorldTransform = Matrix.CreateWorld(
                    GetTrackPosition(previousGate.Value.TrackPosition) + new Vector3(0, 1.75f, 0),
                    Vector3.Normalize(GetTrackPosition(previousGate.Value.TrackPosition + 1) - GetTrackPosition(previousGate.Value.TrackPosition)),
                    Vector3.Up);
                Space.Update();
                boat.LinearMomentum = Vector3.Zero;
                boat.LinearVelocity = Vector3.Zero;
                boat.AngularMomentum = Vector3.Zero;
                boat.AngularVelocity = Vector3.Zero;
                boat.WorldTransform = Matrix.CreateWorld(
                    GetTrackPosition(previousGate.Value.TrackPosition) + new Vector3(0, 1.75f, 0),
                    Vector3.Normalize(GetTrackPosition(previousGate.Value.TrackPosition + 1) - GetTrackPosition(previousGate.Value.TrackPosition)),
                    Vector3.Up);
                if (boat == Boat)
                {
                    XP += Constants.XP_BOAT_RESETED;
                }
            }
        }
        #endregion

        #region Track handling

        protected void AddGate(Single trackPosition)
        {
            Gate gate = new Gate { Index = _gates.Count, TrackPosition = trackPosition };
            _gates.AddLast(gate);
            gate.OnBoatEnteredCheckPoint += new BoatEnteredCheckPoint(gate_OnBoatEnteredCheckPoint);
            Add(gate, new GateLoadingParameters(
                                  Matrix.CreateWorld(GetTrackPosition(trackPosition), Vector3.Normalize(GetTrackPosition(trackPosition + 0.1f) - GetTrackPosition(trackPosition)), Vector3.Up)));
        }

        private void gate_OnBoatEnteredCheckPoint(Gate gate, Boat boat)
        {
            if (boat == Boat && Boat.InputActive)
            {
                XP += Constants.XP_GATE_PASSED;
            }

            boat.TargetGate = (boat.TargetGate.Next ?? _gates.First);

            if (Boat == boat)
            {
                UpdateCurrentGate();
                if (CheckpointSoundEffect != null && !CheckpointSoundEffect.IsDisposed)
                {
                    CheckpointSoundEffect.Play();
                }
            }
        }

        private void UpdateCurrentGate()
        {
            Hint.Activate(Boat.TargetGate.Value);
            if (Boat.TargetGate.Next != null)
            {
                SecondaryHint.Activate(Boat.TargetGate.Next.Value);
            }
            else
            {
                SecondaryHint.Activate(_gates.First.Value);
            }
        }

        private void Value_OnBoatEnteredCheckPoint(Gate gate, Boat boat)
        {
            boat.Driver.Lap = boat.Driver.Lap + 1;
            if (boat.Driver.Lap >= Data.LapCount + 1 && Active)
            {
                if (Boat == boat)
                {
                    ForceSpaceUpdate = true;
                    Boat.ForceUpdate = true;
                    Boat.Driver = new AiDriver10(this);
                    ActionLabel.Visible = false;
                    _cameraFlow.Active = true;
                    _cameraFlow.InputActive = false;
                    _cameraFlow.Visible = false;
                    _cameraFlow.SetTicks(3000);
                    foreach (Boat otherBoat in Opponents)
                    {
                        otherBoat.ForceUpdate = true;
                    }
                    if (VirtualThumbsticks != null)
                    {
                        VirtualThumbsticks.Visible = false;
                    }
                    foreach (IXUpdateable updateable in GetAllUpdateables())
                    {
                        updateable.ForceUpdate = true;
                    }
                    switch (Data.GameMode)
                    {
                        case GameMode.BENCHMARK:
                            {
                                InputState.Active = true;
                                Game.AddScreen(new BenchmarkResultScreen(FPSLabel.MinFPS, FPSLabel.MaxFPS, ((UInt32)(_time.TotalMilliseconds + 3000)) / FPSLabel.Samples, FPSLabel.Samples));
                            } break;
                        case GameMode.CLASSIC:
                            {
                                Game.AddScreen(new ResultScreen(Boat.Data, Data, _time, (UInt32)Math.Max(0, XP), (UInt32)Math.Max(0, Credits), _airtime, PerfectRace, this));
                            } break;
                        case GameMode.RACE:
                            {
                                Game.AddScreen(new ResultScreen(Boat.Data, Data, _time, (UInt32)Math.Max(0, XP), (UInt32)Math.Max(0, Credits), _airtime, PerfectRace, this));
                            } break;
                        case GameMode.ELIMINATION:
                            {
                                Game.AddScreen(new ResultScreen(Boat.Data, Data, _time, (UInt32)Math.Max(0, XP), (UInt32)Math.Max(0, Credits), _airtime, PerfectRace, this));
                            } break;
                        case GameMode.LEARN:
                            {
                                var settings = LearnPatternSet.DeserializeOrSetDefaults();
                                LearnPattern learnPattern = settings.Patterns[_learnPatternIndex];
                                learnPattern.ResultTime = _time.TotalMilliseconds;
                                settings.Patterns[_learnPatternIndex] = learnPattern;
                                settings.Serialize();
                                LoadingScreen.Load(Game, true, new InstanceParameters { Type = typeof(GameScene), Parameters = new Object[] { Data, Boat.Data } });
                            }break;
                        default:
                            throw new Exception();
                    }
                }
                else if (!boat.Driver.RaceOver && Data.GameMode != GameMode.ELIMINATION)
                {
                    boat.Driver.RaceOver = true;
                    boat.Driver.Time = _time;
                }
            }
        }
        #endregion

        private void Game_Activated(object sender, EventArgs e)
        {
            if (Active)
            {
                Game.AddScreen(new PauseScreen(Content, this));
            }
        }

        protected void AddCurveKey(Vector2 value, Single position)
        {
            value *= 0.5f;
            _trackCurveX.Keys.Add(new CurveKey(position, value.X) { Continuity = CurveContinuity.Smooth });
            _trackCurveZ.Keys.Add(new CurveKey(position, value.Y) { Continuity = CurveContinuity.Smooth });
        }

        public Vector3 GetTrackPosition(Single position)
        {
            return new Vector3(_trackCurveX.Evaluate(position), 0, _trackCurveZ.Evaluate(position));
        }

        public override void HandleInput(XInputState input)
        {
            if (InputState.IsButtonPressed(Buttons.Back))
            {
                Game.AddScreen(new PauseScreen(Content, this));
                if (Vibrate)
                {
                    VibrateController.Default.Start(Constants.VIBRATE_TIME);
                }
            }

            base.HandleInput(input);
        }

        public override void Update(GameTime gameTime)
        {
            if (Active && Boat.InputActive)
            {
                _time += gameTime.ElapsedGameTime;
                if (Data.GameMode != GameMode.ELIMINATION)
                {
                    Label1.Text = _time.ToString(Constants.TimeFormatter) + " " + Strings.lap + " " + Boat.Driver.Lap + "/" + Data.LapCount;
                }
                else
                {
                    Label1.Text = string.Format("{0} {1}", Strings.elimination_in, (Int32)_eliminationTimer.RemainingTime / 1000);
                }

                if (Boat.Nitro > 0 && Boat.Driver.IsUsingNitro())
                {
                    _fovyCurvePosition += (Single)gameTime.ElapsedGameTime.TotalMilliseconds / 2500;
                }
                else
                {
                    _fovyCurvePosition -= (Single)gameTime.ElapsedGameTime.TotalMilliseconds / 3500;
                }
                _fovyCurvePosition = MathHelper.Clamp(_fovyCurvePosition, 0, 1);
                if (Boat.NitroSoundEmitter != null)
                {
                    Boat.NitroSoundEmitter.SoundEffectInstance.Volume = _fovyCurvePosition;
                    Boat.NitroSoundEmitter.SoundEffectInstance.Pitch = _fovyCurvePosition;
                }

                Camera.VerticalFieldOfView = REGULAR_FOVY * (1 - _fovyCurvePosition) + NITRO_FOVY * _fovyCurvePosition;
            }

            if (_lensFlareRenderer != null)
            {
                _lensFlareRenderer.Position = Boat.Position + _lensFlareOffset;
            }

            Vector2 cameraPosition = new Vector2(Camera.Position.X, Camera.Position.Z);
            Vector2 cameraDirection = new Vector2(Camera.Forward.X, Camera.Forward.Z);
            cameraDirection.Normalize();
            DynamicWaterRenderer.Offset = cameraPosition + cameraDirection * 50;
            DynamicWaterRenderer.Offset /= DynamicWaterRenderer.DistanceBetweenDetailedVertices;
            DynamicWaterRenderer.Offset = new Vector2((Int32)Math.Round(DynamicWaterRenderer.Offset.X), (Int32)Math.Round(DynamicWaterRenderer.Offset.Y));
            DynamicWaterRenderer.Offset *= DynamicWaterRenderer.DistanceBetweenDetailedVertices;
            Single trackPosition = (Single)Math.Round(Boat.TrackPosition, 0);
            for (Int32 i = 0; i < _directionIndicators.Length; i++)
            {
                Vector3 position = GetTrackPosition(trackPosition + (0.5f) * i);
                Vector3 nextPosition = GetTrackPosition(trackPosition + (0.5f) * (i + 1));
                _directionIndicators[i].World = Matrix.CreateWorld(position + new Vector3(0, 0.25f, 0), Vector3.Normalize(nextPosition - position), Vector3.Up);
            }

            Single velocity = MathHelper.Clamp(Boat.LinearVelocity.Length(), 0, GaugeMaxVelocity) / GaugeMaxVelocity;
            VelocityGaugeNeedleButton.Rotation = GaugeNeedleMinRotation * (1 - velocity) + GaugeNeedleMaxRotation * velocity;
            Boat.UpdateWaterSoundEffectInstance(velocity);

            Vector3 direction = Vector3.Normalize(Camera.Position - Hint.Transformable.World.Translation);
            _arrow.World = Matrix.CreateWorld(Vector3.Zero, direction, Vector3.Up);

            if (_boats.Count  > 1)
            {
                _boats.Sort(_boatComparer);
                Label2.Text = string.Format("pos. {0}/{1}", _boats.BinarySearch(Boat, _boatComparer) + 1, _boats.Count);
            }

            base.Update(gameTime);
        }

        public void Explode(Vector3 position)
        {
            _explosionEffect.Explode(position);
            if (ExplosionSoundEffect != null && !ExplosionSoundEffect.IsDisposed)
            {
                AudioManager.PlaySound(ExplosionSoundEffect.CreateInstance(), false, position);
            }
        }

        public void TransformLighting(BasicEffect effect)
        {
            Vector3 light0 = effect.DirectionalLight0.Direction;
            light0.Normalize();
            Vector3 light1 = effect.DirectionalLight1.Direction;
            light1.Normalize();
            Vector3 light2 = effect.DirectionalLight2.Direction;
            light2.Normalize();
            Vector3 diff1 = effect.DirectionalLight1.Direction - effect.DirectionalLight0.Direction;
            Vector3 diff2 = effect.DirectionalLight2.Direction - effect.DirectionalLight0.Direction;
            Vector3 rotatedLamp = new Vector3((Single)Math.Sin(MathHelper.ToRadians(Data.SunHeading)), 0, (Single)Math.Cos(MathHelper.ToRadians(Data.SunHeading)));
            rotatedLamp += new Vector3(0, (Single)Math.Sin(MathHelper.ToRadians(Data.SunAltitude)), 0);
            rotatedLamp.Normalize();
            rotatedLamp *= -1;
            effect.DirectionalLight0.Direction = rotatedLamp;
            effect.DirectionalLight1.Direction = rotatedLamp - diff1;
            effect.DirectionalLight2.Direction = rotatedLamp - diff2;
            effect.AmbientLightColor = Data.AmbientColor;
        }

        public void TransformLighting(EnvironmentMapEffect effect)
        {
            Vector3 light0 = effect.DirectionalLight0.Direction;
            light0.Normalize();
            Vector3 light1 = effect.DirectionalLight1.Direction;
            light1.Normalize();
            Vector3 light2 = effect.DirectionalLight2.Direction;
            light2.Normalize();
            Vector3 diff1 = effect.DirectionalLight1.Direction - effect.DirectionalLight0.Direction;
            Vector3 diff2 = effect.DirectionalLight2.Direction - effect.DirectionalLight0.Direction;
            Vector3 rotatedLamp = new Vector3((Single)Math.Sin(MathHelper.ToRadians(Data.SunHeading)), 0, (Single)Math.Cos(MathHelper.ToRadians(Data.SunHeading)));
            rotatedLamp += new Vector3(0, (Single)Math.Sin(MathHelper.ToRadians(Data.SunAltitude)), 0);
            rotatedLamp.Normalize();
            rotatedLamp *= -1;
            effect.DirectionalLight0.Direction = rotatedLamp;
            effect.DirectionalLight1.Direction = rotatedLamp - diff1;
            effect.DirectionalLight2.Direction = rotatedLamp - diff2;
            effect.AmbientLightColor = Data.AmbientColor;
        }

        public void UpdateNitro(float nitro)
        {
            _nitroGauge.Color = Color.Lerp(_nitroColorEmpty, _nitroColorFull, nitro);
        }
    }
}
