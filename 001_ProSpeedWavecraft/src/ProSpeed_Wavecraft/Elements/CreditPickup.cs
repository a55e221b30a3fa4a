/*
 * Places a collectible credit on the track as a trigger sphere of radius 5, with a spinning model
 * and, when lens flares are enabled, a glow billboard. Build adds the visuals, a reactivation
 * timer and the sphere to the scene and its physics space. It defers placement until the scene has
 * initialized, so that the track can be sampled. When a boat first touches the sphere while the
 * model is visible, the player's boat earns credits, OnBoatEnteredPickup is raised for any boat,
 * and the pickup hides until the timer shows it again.
 */
using System;
using BEPUphysics.Collidables;
using BEPUphysics.Collidables.Events;
using BEPUphysics.Collidables.MobileCollidables;
using BEPUphysics.CollisionRuleManagement;
using BEPUphysics.Constraints;
using BEPUphysics.Entities;
using BEPUphysics.Entities.Prefabs;
using BEPUphysics.MathExtensions;
using BEPUphysics.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.Entities;
using Dalderel.Entities.ScreenSpace;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;
using Dalderel.Events;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;

namespace ProSpeed_Wavecraft.Elements
{
    public class CreditPickup : Sphere, IXEntityFactory, IXUpdateable
    {
        public delegate void BoatEnteredCreditPickup(CreditPickup creditPickup, Boat boat);

        public event BoatEnteredCreditPickup OnBoatEnteredPickup;

        public float TrackPosition { get; set; }

        public XBillboard Billboard;
        public XModel Model;

        private XTimer _reactivateTimer;

        public CreditPickup(float trackPosition)
            : base(Vector3.Zero, 5)
        {
            TrackPosition = trackPosition;
            // NoSolver lets the sphere report contacts without pushing boats away, so it acts as a
            // trigger.
            CollisionInformation.CollisionRules.Personal = CollisionRule.NoSolver;
            CollisionInformation.Events.InitialCollisionDetected += EventsInitialCollisionDetected;
        }

        public void Build(XScene scene)
        {
            _reactivateTimer = new XTimer();
            // The timer starts inactive and is switched on only by a pickup. Its tick restores
            // visibility and switches the timer off again, so each collection gets one tick.
            _reactivateTimer.Interval = 10000;
            _reactivateTimer.OnTick += _reactivateTimer_OnTick;
            _reactivateTimer.Active = false;
            scene.Add(_reactivateTimer);

            if (Settings.GetSettings().VideoSettings.LensFlares)
            {
                Billboard = new XBillboard
                {
                    DepthStencilState = DepthStencilState.DepthRead,
                    OcclusionTesting = OcclusionTestState.NoCheck,
                    DrawOderIndex = 200
                };
                scene.Add(Billboard, new XBillboardLoadingParameters(new Vector3(1f, 1f, 0f), "Environment//Glow18", 14f, 14f));
            }


            Model = new XModel
            {

                DrawOderIndex = 0
            };
            scene.Add(Model, new XModelLoadingParameters("credit"));
            scene.Space.Add(this);
            // Placement waits for the scene's initialized event because it samples the track
            // through GameScene.
            scene.OnSceneInitialized += scene_OnSceneInitialized;
        }

        void scene_OnSceneInitialized(XScene scene)
        {
            // The matrix sits 3 units above the track point at TrackPosition and faces toward the
            // point one unit further along. The same matrix places both the physics sphere and the
            // model.
            WorldTransform = Matrix.CreateWorld(((GameScene)scene).GetTrackPosition(TrackPosition) + new Vector3(0, 3, 0), ((GameScene)scene).GetTrackPosition(TrackPosition + 1) - ((GameScene)scene).GetTrackPosition(TrackPosition), Vector3.Up);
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

        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            var basicEffect = new BasicEffect(scene.Game.GraphicsDevice);
            basicEffect.EnableDefaultLighting();
            basicEffect.TextureEnabled = true;
            basicEffect.Texture = scene.Content.Load<Texture2D>("arrow_map");
            Model.SetEffect(basicEffect);
            ((GameScene)scene).TransformLighting(basicEffect);
        }

        public int InitializeOderIndex { get; private set; }
        public void Unload()
        {
        }

        public int UpdateOderIndex { get; set; }
        public bool Active { get { return _active; } set { _active = value; } }
        public bool ForceUpdate { get { return _forceUpdate; } set { _forceUpdate = value; } }

        private bool _active = true;

        private bool _forceUpdate = true;

        public XScene Scene { get; set; }

        private void EventsInitialCollisionDetected(EntityCollidable sender, Collidable other, BEPUphysics.NarrowPhaseSystems.Pairs.CollidablePairHandler pair)
        {
            // Visibility doubles as the availability flag, so touches during the hidden period are
            // ignored.
            if (other.Tag is Boat && Model.Visible)
            {

                Boat boat = other.Tag as Boat;
                // Only the scene's own boat adds a credit item to the profile and 250 to the
                // scene's credits. Other boats still hide the pickup and raise the event.
                if (boat == ((GameScene)Scene).Boat)
                {
                    Profile.GetProfile().CreditItems += 1;
                    ((GameScene)Scene).Credits += 250;
                }

                if (OnBoatEnteredPickup != null)
                    OnBoatEnteredPickup(this, boat);
                Model.Visible = false;
                if (Billboard != null)
                {
                    Billboard.Visible = false;
                }
                _reactivateTimer.Active = true;
                // The sound plays only if the effect is loaded and not disposed, and it is
                // positioned at the sphere.
                if (((GameScene)Scene).PickupSoundEffect != null && !((GameScene)Scene).PickupSoundEffect.IsDisposed)
                    ((GameScene)Scene).AudioManager.PlaySound(((GameScene)Scene).PickupSoundEffect.CreateInstance(), false, Position);
            }
        }
        
        public void Update(GameTime gameTime)
        {

            // Putting the rotation on the left spins the model about its own vertical axis at its
            // current spot. It turns 0.1 radian per call rather than per unit of time.
            Model.World = Matrix.CreateRotationY(0.1f) * Model.World;

        }
    }
}
