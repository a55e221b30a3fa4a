using System;
using System.Collections.Generic;
using BEPUphysics.CollisionRuleManagement;
using BEPUphysics.Entities.Prefabs;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.Events;
using Dalderel.Entities;
using Dalderel.Entities.ScreenSpace;
using Dalderel.LoadingParameters;
using BP = BEPUphysics;

namespace TallaNia.Elements
{
    /// <summary>
    /// A spray nitro pickup
    /// </summary>
    public class NitroPickup : Sphere, IXEntityFactory, IXUpdateable
    {
        #region Fields
        private bool _active = true;
        private bool _forceUpdate = true;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the track position.
        /// </summary>
        /// <value>The track position.</value>
        public float TrackPosition { get; set; }

        /// <summary>
        /// <see cref="XBillboard"/> of the pickup
        /// </summary>
        public XBillboard Billboard;

        /// <summary>
        /// Gets or sets the spray model.
        /// </summary>
        /// <value>The model.</value>
        public XModel Model;

        /// <summary>
        /// Timer that after 10 seconds reactivates the pickup 
        /// </summary>
        private XTimer _reactivateTimer;
        #endregion

        #region BoatEnteredSpray
        /// <summary>
        /// Delegate that is called if a boat entered the spray
        /// </summary>
        /// <param name="spray"></param>
        /// <param name="boat"></param>
        public delegate void BoatEnteredSpray(NitroPickup spray, Boat boat);
        
        /// <summary>
        /// Fires if a boat hits this spray pickup
        /// </summary>
        public event BoatEnteredSpray OnBoatEnteredSpray;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="NitroPickup"/> class.
        /// </summary>
        /// <param name="trackPosition">The track position.</param>
        public NitroPickup(float trackPosition)
            : base(Vector3.Zero, 5)
        {
            TrackPosition = trackPosition;

            CollisionInformation.CollisionRules.Personal = CollisionRule.NoSolver;
            CollisionInformation.Events.InitialCollisionDetected +=
                new BEPUphysics.Collidables.Events.InitialCollisionDetectedEventHandler<
                    BEPUphysics.Collidables.MobileCollidables.EntityCollidable>(EventsInitialCollisionDetected);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Builds the specified scene.
        /// </summary>
        /// <param name="scene">The scene.</param>
        public void Build(XScene scene)
        {
            _reactivateTimer = new XTimer();
            _reactivateTimer.Interval = 10000;
            _reactivateTimer.OnTick += new XTimer.Tick(_reactivateTimer_OnTick);
            _reactivateTimer.Active = false;
            scene.Add(_reactivateTimer);

            if (Settings.GetSettings().VideoSettings.LensFlares)
            {
                Billboard = new XBillboard()
                {
                    DepthStencilState = DepthStencilState.DepthRead,
                    OcclusionTesting = OcclusionTestState.Disabled,
                    DrawOderIndex = 200
                };
                scene.Add(Billboard,
                          new XBillboardLoadingParameters(new Vector3(1, 0, 0), "Environment//Glow18", 14, 14));

            }


            Model = new XModel() { DrawOderIndex = 0 };
            scene.Add(Model,
                      new XModelLoadingParameters("spray"));


            scene.Space.Add(this);
            scene.OnSceneInitialized += new XScene.SceneInitialized(scene_OnSceneInitialized);
        }
        


        /// <summary>
        /// Gets or sets the index of the update oder.
        /// </summary>
        /// <value>The index of the update oder.</value>
        public int UpdateOderIndex { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IXUpdateable"/> is active.
        /// </summary>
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
        /// <summary>
        /// Gets or sets a value indicating whether this instance is forced to update even if 
        /// it is not visible.
        /// </summary>
        /// <value><c>true</c> if this instance is forced to update; otherwise, <c>false</c>.</value>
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

        /// <summary>
        /// Gets the scene.
        /// </summary>
        public XScene Scene { get; set; }

        public int InitializeOderIndex { get; private set; }

        /// <summary>
        /// Initializes the specified scene.
        /// </summary>
        /// <param name="scene">The scene.</param>
        /// <param name="loadingParameters">The loading parameters.</param>
        public void Initialize(XScene scene, System.Collections.Generic.Dictionary<IXEntity, Dalderel.LoadingParameters.IXLoadingParameters> loadingParameters)
        {
            //Set effect of spray model
            BasicEffect effect = new BasicEffect(scene.Game.GraphicsDevice);
            effect.EnableDefaultLighting();
            effect.TextureEnabled = true;
            effect.Texture = scene.Content.Load<Texture2D>("spray_map");
            effect.PreferPerPixelLighting = Settings.GetSettings().VideoSettings.PerPixelLighting;
            Model.SetEffect(effect);
            (scene as GameScene).TransformLighting(effect);
        }

        /// <summary>
        /// Unloads this instance.
        /// </summary>

        public void Unload()
        {
        }

        /// <summary>
        /// Updates this instance.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public void Update(GameTime gameTime)
        {
            //Rotate
            Model.World = Matrix.CreateRotationY(.1f) * Model.World;
        }
        #endregion

        #region EventHandling
        /// <summary>
        /// Handles the initialization of the scene.
        /// </summary>
        /// <param name="scene">The scene.</param>
        private void scene_OnSceneInitialized(XScene scene)
        {
            WorldTransform = Matrix.CreateWorld((scene as GameScene).GetTrackPosition(TrackPosition) + new Vector3(0f, 3f, 0f),
                (scene as GameScene).GetTrackPosition(TrackPosition + 1) - (scene as GameScene).GetTrackPosition(TrackPosition),
                Vector3.Up);
            Model.World = WorldTransform;

            if(Billboard != null)
                Billboard.Position = Model.World.Translation;
        }

        /// <summary>
        /// Handles the OnTick event of the _reactivateTimer control.
        /// </summary>
        /// <param name="timer">The timer.</param>
        void _reactivateTimer_OnTick(XTimer timer)
        {
            Model.Visible = true;
            if (Billboard != null)
                Billboard.Visible = true;
            _reactivateTimer.Active = false;
        }

        /// <summary>
        /// Handles collision detection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="other"></param>
        /// <param name="pair"></param>
        void EventsInitialCollisionDetected(BEPUphysics.Collidables.MobileCollidables.EntityCollidable sender, BEPUphysics.Collidables.Collidable other, BEPUphysics.NarrowPhaseSystems.Pairs.CollidablePairHandler pair)
        {
            //A boat, and are we active ?
            if (other.Tag is Boat
                && Model.Visible)
            {
                Boat boat = other.Tag as Boat;
                boat.Nitro = boat.Nitro + .5f;

                if (boat == (Scene as GameScene).Boat)
                {
                    Profile.GetProfile().NitroItems++;
                }

                //Fire event
                if (OnBoatEnteredSpray != null)
                {
                    OnBoatEnteredSpray(this, boat);
                }

                //Deactivate
                Model.Visible = false;

                if (Billboard != null)
                {
                    Billboard.Visible = false;
                }

                //Wait 10 seconds
                _reactivateTimer.Active = true;

                //Play sound
                if ((Scene as GameScene).PickupSoundEffect != null
                    && !(Scene as GameScene).PickupSoundEffect.IsDisposed)
                {
                    (Scene as GameScene).AudioManager.PlaySound((
                        Scene as GameScene).PickupSoundEffect.CreateInstance(),
                        false,
                        Position);
                }
            }
        }
        #endregion
    }
}
