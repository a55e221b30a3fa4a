/*
 * Places a collectible sphere on the track that gives the player's boat a random reward, then
 * hides it and brings it back after a timer. Build sets up the reactivate timer, an optional glow
 * billboard, the model and the physics sphere, and waits for the scene's OnSceneInitialized to
 * position them. Initialize then gives the model a lit, textured effect. The physics collision
 * callback does the rest: it grants the reward, raises OnBoatEnteredPickup, hides the visuals and
 * starts the timer, whose tick shows them again. Model.Visible doubles as the collected flag
 * shared by the callback and the timer.
 */
using System;
using System.Collections.Generic;
using Dalderel.Entities;
using Microsoft.Xna.Framework;
using Dalderel.Core.Interfaces;
using Dalderel.Core;
using Dalderel.LoadingParameters;
using Microsoft.Xna.Framework.Graphics;
using BEPUphysics.Collidables;
using BEPUphysics.NarrowPhaseSystems.Pairs;
using BEPUphysics.Collidables.MobileCollidables;
using Dalderel.Events;

namespace ProSpeed_Wavecraft.Elements
{
    public class SurprisePickup : BEPUphysics.Entities.Prefabs.Sphere, IXEntityFactory, IXUpdateable
    {
        /// <summary>
        /// Raised for any boat that touches a visible pickup, not only the player's boat, before
        /// the visuals are hidden.
        /// </summary>
        public delegate void BoatEnteredSurprisePickup(SurprisePickup surprisePickup, Boat boat);
        public event BoatEnteredSurprisePickup OnBoatEnteredPickup;

        private bool _active = true;

        private bool _forceUpdate = true;

        /// <summary>
        /// Created only when lens flares are enabled in the video settings, so every use checks it
        /// for null.
        /// </summary>
        public XBillboard Billboard;

        public XModel Model;

        public float TrackPosition { get; set; }

        public XScene Scene { get; set; }

        public int InitializeOderIndex { get; private set; }

        private XTimer _reactivateTimer;

        /// <summary>
        /// The radius 5 sphere starts at the origin; its real position comes from TrackPosition
        /// once the scene is initialized.
        /// </summary>
        public SurprisePickup(float trackPosition)
            : base(Vector3.Zero, 5f)
        {
            TrackPosition = trackPosition;
            // NoSolver keeps contact detection and collision events but drops the collision
            // response, so boats pass through the pickup instead of bouncing off it.
            CollisionInformation.CollisionRules.Personal = BEPUphysics.CollisionRuleManagement.CollisionRule.NoSolver;
            CollisionInformation.Events.InitialCollisionDetected += new BEPUphysics.Collidables.Events.InitialCollisionDetectedEventHandler<EntityCollidable>(EventsInitialCollisionDetected);
        }

        public void Build(XScene scene)
        {
            _reactivateTimer = new XTimer();
            _reactivateTimer.Interval = 10000;
            _reactivateTimer.OnTick += new XTimer.Tick(_reactivateTimer_OnTick);
            // Starts stopped; the collision handler switches it on and its first tick switches it
            // off again, so it works as a one-shot delay.
            _reactivateTimer.Active = false;
            scene.Add(_reactivateTimer);
            if (Settings.GetSettings().VideoSettings.LensFlares)
            {
                Billboard = new XBillboard()
                {
                    DepthStencilState = DepthStencilState.DepthRead,
                    OcclusionTesting = Dalderel.Entities.ScreenSpace.OcclusionTestState.Enabled,
                    DrawOderIndex = 200
                };
                scene.Add(Billboard, new XBillboardLoadingParameters(
                    new Vector3(1f, 1f, 1f),
                    "Environment//Glow18",
                    14f,
                    14f
                    ));
            }
            Model = new XModel()
            {
                DrawOderIndex = 0,
            };
            scene.Add(Model, new XModelLoadingParameters(
                "surprise"
                ));
            // Registering the sphere with the physics space is what lets
            // EventsInitialCollisionDetected fire at all.
            scene.Space.Add(this);
            scene.OnSceneInitialized += new XScene.SceneInitialized(scene_OnSceneInitialized);
        }

        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            // The cast below throws if the scene is not a GameScene.
            var effect = new BasicEffect(scene.Game.GraphicsDevice);
            effect.EnableDefaultLighting();
            effect.TextureEnabled = true;
            effect.Texture = scene.Content.Load<Texture2D>("arrow_map");
            Model.SetEffect(effect);
            ((GameScene)scene).TransformLighting(effect);
        }

        public void Unload()
        {

        }

        public bool Active
        {
            get
            {
                return _active;
            }
            set
            {
                _active = value;
            }
        }

        public int UpdateOderIndex { get; set; }

        public bool ForceUpdate
        {
            get
            {
                return _forceUpdate;
            }
            set
            {
                _forceUpdate = value;
            }
        }

        public void Update(GameTime gameTime)
        {
            // Pre-multiplying spins the model 0.1 radians about its own Y axis on each call, so
            // the spin speed follows the update rate rather than elapsed time.
            Model.World = Matrix.CreateRotationY(0.1f) * Model.World;
            // Absolute cosine stays in 0..1 with a period of pi seconds: at 0 s it is 1 (pure
            // green), near 1.57 s it is 0 (pure red).
            var color = Math.Abs((float)Math.Cos(gameTime.TotalGameTime.TotalSeconds));
            if (Billboard != null)
            {
                Billboard.Effect.DiffuseColor = Vector3.Lerp(new Vector3(1f, 0f, 0f), new Vector3(0f, 1f, 0f), color);
            }
        }

        void scene_OnSceneInitialized(XScene scene)
        {
            // Raises the pickup 3 units above the track point and faces it along the track, using
            // the step from TrackPosition to TrackPosition + 1 as the forward direction.
            WorldTransform = Matrix.CreateWorld((scene as GameScene).GetTrackPosition(TrackPosition) + new Vector3(0f, 3f, 0f), (scene as GameScene).GetTrackPosition(TrackPosition + 1f) - (scene as GameScene).GetTrackPosition(TrackPosition), Vector3.Up);
            Model.World = WorldTransform;
            if (Billboard != null)
            {
                Billboard.Position = Model.World.Translation;
            }
        }

        void _reactivateTimer_OnTick(XTimer timer)
        {
            Model.Visible = true;
            if (Billboard != null)
            {
                Billboard.Visible = true;
            }
            _reactivateTimer.Active = false;
        }

        void EventsInitialCollisionDetected(EntityCollidable sender, Collidable other, CollidablePairHandler pair)
        {
            // A hidden model means the pickup is already collected, so repeat contacts are ignored
            // until the timer restores it.
            if (other.Tag is Boat && Model.Visible)
            {
                var boat = other.Tag as Boat;
                // Only the scene's own boat earns a reward; other boats still trigger the event
                // and hide the pickup.
                if (boat == (Scene as GameScene).Boat)
                {
                    Profile.GetProfile().SurpriseItems++;
                    // Next(4) returns 0 to 3, so exactly one of the four listed rewards is chosen.
                    switch (Game.Random.Next(4))
                    {
                        // Next(-250, 500) gives -250 to 499, so the surprise can also cost XP.
                        case 0:
                            (Scene as GameScene).XP += Game.Random.Next(-250, 500);
                            break;
                        case 1:
                            (Scene as GameScene).Credits += Game.Random.Next(-250, 500);
                            break;
                        // Bonus time is 1 or 2 seconds, because the upper bound of Next is
                        // exclusive, and the flag is true about half the time.
                        case 2:
                            (Scene as GameScene).AwardBonusTime(TimeSpan.FromSeconds(Game.Random.Next(1, 3)), Game.Random.Next(2) == 0);
                            break;
                        case 3:
                            // Next(-1, 2) yields -1, 0 or 1, so nitro changes by -0.25, 0 or
                            // +0.25.
                            boat.Nitro += Game.Random.Next(-1, 2) * 0.25f;
                            break;
                        default:
                            (Scene as GameScene).XP += 500;
                            break;
                    }
                }
                if (OnBoatEnteredPickup != null)
                {
                    OnBoatEnteredPickup(this, boat);
                }
                Model.Visible = false;
                if (Billboard != null)
                {
                    Billboard.Visible = false;
                }
                _reactivateTimer.Active = true;
                // The sound plays at the sphere's position; without a loaded effect the pickup
                // stays silent.
                if ((Scene as GameScene).PickupSoundEffect != null)
                {
                    (Scene as GameScene).AudioManager.PlaySound((Scene as GameScene).PickupSoundEffect.CreateInstance(), false, Position);
                }
            }
        }
    }
}
