/*
 * Physics sphere of radius 4 placed along the track that explodes when something touches it. The
 * constructor sets the NoSolver rule, so contacts raise events but nothing is pushed back by the
 * sphere itself. Build creates a 30-second re-arm timer, an optional glow billboard, and the
 * model, adds the sphere to the physics space and subscribes to scene initialization, which is
 * where the mine is positioned. On contact while armed, it counts the hit, pushes the nearby
 * dynamic entities, updates the race state, raises OnBoatEnteredMine, asks the scene to explode,
 * and hides itself until the timer re-arms it.
 */
using System;
using System.Collections.Generic;
using BEPUphysics;
using BEPUphysics.BroadPhaseSystems;
using BEPUphysics.Collidables;
using BEPUphysics.Collidables.Events;
using BEPUphysics.Collidables.MobileCollidables;
using BEPUphysics.CollisionRuleManagement;
using BEPUphysics.CollisionTests;
using BEPUphysics.Entities.Prefabs;
using BEPUphysics.NarrowPhaseSystems.Pairs;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Dalderel;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.Entities;
using Dalderel.Events;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;

namespace TallaNia.Elements
{
    internal class Mine : Sphere, IXEntityFactory, IXEntity
    {
        public delegate void BoatEnteredMine(Mine mine, Boat boat);
        /// <summary>
        /// Raised only when the touching collidable's Tag is a Boat.
        /// </summary>
        public event BoatEnteredMine OnBoatEnteredMine;
        
        public XBillboard Billboard;
        public XModel Model;

        /// <summary>
        /// Fires 30000 ms after an explosion and shows the mine again.
        /// </summary>
        private XTimer _reactivateTimer;

        public float TrackPosition
        {
            get;
            set;
        }

        public GameScene GameScene
        {
            get;
            set;
        }

        public XScene Scene
        {
            get;
            set;
        }

        public int InitializeOderIndex
        {
            get;
            private set;
        }

        public Mine( float trackPosition)
            : base(Vector3.Zero, 4f)
        {
            TrackPosition = trackPosition;
            // NoSolver lets the pair be detected without any contact constraints being solved, so
            // boats pass through the sphere while ContactCreated still fires.
            CollisionInformation.CollisionRules.Personal = CollisionRule.NoSolver;
            CollisionInformation.Events.ContactCreated += EventsContactCreated;
        }

        public void Build( XScene scene)
        {
            _reactivateTimer = new XTimer();
            _reactivateTimer.Interval = 30000;
            _reactivateTimer.OnTick += _reactivateTimer_OnTick;
            // The timer stays inactive until the mine explodes.
            _reactivateTimer.Active = false;

            scene.Add(_reactivateTimer);

            // The billboard exists only when lens flares are on; every later use checks for null.
            if (Settings.GetSettings().VideoSettings.LensFlares)
            {
                this.Billboard = new XBillboard()
                                     {
                                         DepthStencilState = DepthStencilState.DepthRead,
                                         OcclusionTesting = Dalderel.Entities.ScreenSpace.OcclusionTestState.Disabled,
                                         DrawOderIndex = 200
                                     };

                scene.Add(this.Billboard, new XBillboardLoadingParameters(new Vector3(0.25f), "Environment//Glow18", 14f, 14f));
            }

            this.Model = new XModel() { DrawOderIndex = 0 };
            scene.Add(this.Model, new XModelLoadingParameters("mine"));

            // Adding the sphere to the physics space is what lets its contact events fire.
            scene.Space.Add(this);

            // The mine is placed from the track in scene_OnSceneInitialized, once the scene has
            // finished initializing.
            scene.OnSceneInitialized += scene_OnSceneInitialized;
        }

        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            // The GameScene is stored here because the contact handler later reads its Boat and
            // calls its Explode.
            GameScene = scene as GameScene;
            BasicEffect effect = new BasicEffect( GameScene.Game.GraphicsDevice);
            effect.EnableDefaultLighting();
            effect.TextureEnabled = true;
            effect.Texture = scene.Content.Load<Texture2D>("rust");
            Model.SetEffect(effect);
            (scene as GameScene).TransformLighting(effect);
        }

        public void Unload()
        {
        }

        /// <summary>
        /// One static list is shared by all mines as the target of the query, and it is cleared at
        /// the end of each explosion.
        /// </summary>
        private static readonly List<BroadPhaseEntry> AffectedEntries = new List<BroadPhaseEntry>();

        private void EventsContactCreated(EntityCollidable sender, Collidable other, CollidablePairHandler pair, ContactData contact)
        {
            // Model visibility acts as the armed flag: contacts during the 30-second hidden period
            // do nothing.
            if ( Model.Visible)
            {
                ++Profile.GetProfile().MineItems;

                // Gathers the broad-phase entries whose bounds overlap a sphere of
                // EXPLOSION_RADIUS around the mine's center.
                Scene.Space.BroadPhase.QueryAccelerator.GetEntries(new BoundingSphere(WorldTransform.Translation, Constants.EXPLOSION_RADIUS), AffectedEntries);
                foreach (var entry in AffectedEntries)
                {
                    if (entry is EntityCollidable)
                    {
                        var entity = (entry as EntityCollidable).Entity;

                        // Static and kinematic entries are skipped; only dynamic entities are
                        // pushed.
                        if (entity.IsDynamic)
                        {
                            var direction = entity.Position - WorldTransform.Translation;
                            var directionLengthSquared = direction.LengthSquared();

                            // A near-zero squared distance means the entity sits at the mine's
                            // center, where direction cannot be normalized; that case goes to the
                            // final else.
                            if (directionLengthSquared > 0.0000001f)
                            {
                                var directionLength = (float) Math.Sqrt(directionLengthSquared);
                                direction.Normalize();
                                RayCastResult rayCastResult;
                                // The filter accepts only this entry, so the ray from the mine's
                                // position reports where it meets this entity's shape.
                                Scene.Space.RayCast(new Ray(Position, direction), x => x == entry, out rayCastResult);

                                if (rayCastResult.HitObject != null)
                                {
                                    var maywayDirection = entity.Position - rayCastResult.HitData.Location;
                                    maywayDirection.Normalize();
                                    maywayDirection *= 0.01f;

                                    // The unit direction is tilted upward by adding (0,1,0) and
                                    // scaled by MAG/d². For an entity 2 units away along +x, this
                                    // gives (1,1,0) * MAG / 4.
                                    var impulseLocation = (direction + new Vector3(0, 1, 0)) *
                                    (Constants.EXPLOSION_MAGNITUDE / directionLengthSquared); // relative to entity center point; so 0,0,0 i enity center

                                    // For some reason the chassiBox is resetted
                                    // after an explosion occurs.
                                    if (entity is Boat)
                                    {
                                        (entity as Boat).Autoreset = false;
                                    }
                                    // BEPU's ApplyImpulse takes the point first and the impulse
                                    // second, so the 0.01-length vector is the point and the
                                    // tilted vector is the impulse.
                                    entity.ApplyImpulse(maywayDirection, impulseLocation);
                                    // Because direction is a unit vector, this adds momentum of
                                    // size MAG/d³ along it; at 2 units that is MAG/8.
                                    entity.LinearMomentum += direction * (Constants.EXPLOSION_MAGNITUDE / (directionLengthSquared*directionLength));
                                }
                                else
                                {
                                    // When the ray misses, a random 0.01-length vector replaces
                                    // the one derived from the hit point, and the rest matches the
                                    // hit branch.
                                    var maywayDirection = new Vector3(Game.Random.Next(), Game.Random.Next(), Game.Random.Next());
                                    maywayDirection.Normalize();
                                    maywayDirection *= 0.01f;

                                    var impulseLocation = (direction + new Vector3(0, 1, 0)) *
                                    (Constants.EXPLOSION_MAGNITUDE / directionLengthSquared); // relative to entity center point; so 0,0,0 i enity center

                                    // For some reason the chassiBox is resetted
                                    // after an explosion occurs.
                                    if (entity is Boat)
                                    {
                                        (entity as Boat).Autoreset = false;
                                    }
                                    entity.ApplyImpulse(maywayDirection, impulseLocation);
                                    entity.LinearMomentum += direction * (Constants.EXPLOSION_MAGNITUDE / (directionLengthSquared*directionLength));
                                    
                                }
                            }
                            else
                            {

                                // With no usable direction, both vectors are built from random
                                // components plus the up offset, and no extra linear momentum is
                                // added.
                                var maywayDirection = new Vector3(Game.Random.Next(),Game.Random.Next(),Game.Random.Next());
                                maywayDirection.Normalize();
                                maywayDirection *= 0.01f;

                                var impulseLocation = (
                                    new Vector3(
                                    Game.Random.Next(),
                                    Game.Random.Next(),
                                    Game.Random.Next())
                                    + new Vector3(0, 1, 0)) *
                                    (Constants.EXPLOSION_MAGNITUDE / directionLengthSquared); // relative to entity center point; so 0,0,0 i enity center

                                // For some reason the chassiBox is resetted
                                // after an explosion occurs.
                                if (entity is Boat)
                                {
                                    (entity as Boat).Autoreset = false;
                                }
                                entity.ApplyImpulse(maywayDirection, impulseLocation );

                            }                       
                           
                        }
                    }
                }
                // Any mine touched by the scene's own boat ends a perfect race.
                if (other is EntityCollidable && (other as EntityCollidable).Entity == GameScene.Boat)
                    GameScene.PerfectRace = false;

                // Only subscribed handlers are called, and only for collidables tagged with a
                // Boat.
                if (OnBoatEnteredMine != null && other.Tag is Boat)
                {
                    OnBoatEnteredMine(this, other.Tag as Boat);
                }
                
                // The mine's center is handed to the scene's Explode.
                GameScene.Explode(WorldTransform.Translation);
                // Hiding the model disarms the mine, and starting the timer schedules its return.
                Model.Visible = false;
                if( Billboard != null)
                    Billboard.Visible = false;
                _reactivateTimer.Active = true;

                // The shared list is emptied so that the next mine's query does not see these
                // entries.
                AffectedEntries.Clear();
            }
        }

        private void scene_OnSceneInitialized(XScene scene)
        {
            // The mine sits at the track point for TrackPosition and faces toward the point one
            // unit further along the track. For TrackPosition 10, its forward vector is
            // GetTrackPosition(11) - GetTrackPosition(10).
            WorldTransform = Matrix.CreateWorld((scene as GameScene).GetTrackPosition(TrackPosition) + new Vector3(0, 0, 0), (scene as GameScene).GetTrackPosition(TrackPosition + 1) - (scene as GameScene).GetTrackPosition(TrackPosition), Vector3.Up);
            Model.World = WorldTransform;
            if (Billboard != null)
            {
                // The glow is centered on the model.
                Billboard.Position = Model.World.Translation;
            }
        }

        private void _reactivateTimer_OnTick(XTimer timer)
        {
            Model.Visible = true;
            if( Billboard != null)
                Billboard.Visible = true;
            // The timer is stopped after one tick, so each explosion re-arms the mine exactly
            // once.
            _reactivateTimer.Active = false;
        }
    }
}
