/*
 * Detects boats passing through a checkpoint gate and adds two bumper cones, one on each side of
 * it. The gate itself is a 30×40×1 box that reports contacts but does not block anything. Build
 * must run first because it creates the cones and the model, and the World setter moves both of
 * them. Initialize then sets World from the loading parameters, applies a textured effect and adds
 * the box to the physics space. A boat that hits the box raises OnBoatEnteredCheckPoint if this
 * gate is that boat's target. A boat that hits a cone ends the perfect race, may vibrate the
 * device and plays a random hit sound.
 */
using System;
using System.Collections.Generic;
using BEPUphysics;
using BEPUphysics.CollisionRuleManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.Entities;
using Dalderel.LoadingParameters;
using Microsoft.Xna.Framework.GamerServices;
using BEPUphysics.Entities.Prefabs;
using BP = BEPUphysics;

namespace TallaNia.Elements
{
    /// <summary>
    /// A gate that needs to be passed to count checkpoints.
    /// </summary>
    public class Gate : Box, IXTransformable, IXEntityFactory
    {
        #region Properties
        /// <summary>
        /// The two bumpers stay null until Build runs. The World setter puts them 15 units left and
        /// right of the gate centre.
        /// </summary>
        public Cone Cone1;
        public Cone Cone2;

        /// <summary>
        /// Gets or sets the index of the checkpoint
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// Track position
        /// </summary>
        public float TrackPosition { get; set; }
        /// <summary>
        /// Model
        /// </summary>
        public XModel Model;
        /// <summary>
        /// Initialize fills this by casting the scene, so it is null when the scene is not a
        /// GameScene.
        /// </summary>
        public GameScene GameScene { get; set; }
        public XScene Scene { get; set; }
        public int InitializeOderIndex { get; private set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Creates a gate / checkpoint
        /// </summary>
        public Gate()
            : base(Vector3.Zero, 30, 40, 1)
        {
            // NoSolver keeps contact detection and its events but gives no collision response, so
            // boats pass through the box.
            CollisionInformation.CollisionRules.Personal = CollisionRule.NoSolver;
            // The handler only fires once the box is in a space, and Initialize is where it gets
            // added.
            CollisionInformation.Events.InitialCollisionDetected +=
                new BEPUphysics.Collidables.Events.InitialCollisionDetectedEventHandler<BEPUphysics.Collidables.MobileCollidables.EntityCollidable>(Events_InitialCollisionDetected);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Builds this instance.
        /// </summary>
        /// <param name="scene">The scene.</param>
        public void Build(XScene scene)
        {
            //Add cone bumpers
            Cone1 = new Cone(new Vector3(-15, 10, 0), 15, 2);
            // These start positions only last until World is assigned; the setter then replaces
            // each cone's transform.
            Cone2 = new Cone(new Vector3(15, 10, 0), 15, 2);
            // Doubling the bounciness and quartering the friction make boats glance off. For
            // example, a friction of 0.8 becomes 0.2.
            Cone1.Material.Bounciness *= 2;
            Cone1.Material.KineticFriction *= .25f;
            Cone1.Material.StaticFriction *= .25f;
            Cone2.Material.Bounciness *= 2;
            Cone2.Material.KineticFriction *= .25f;
            Cone2.Material.StaticFriction *= .25f;

            // Both cones share one handler, which ignores the sender, so either cone has the same
            // effect.
            Cone1.CollisionInformation.Events.InitialCollisionDetected +=
                new BEPUphysics.Collidables.Events.InitialCollisionDetectedEventHandler<BEPUphysics.Collidables.MobileCollidables.EntityCollidable>(Cone_InitialCollisionDetected);
            Cone2.CollisionInformation.Events.InitialCollisionDetected +=
                new BEPUphysics.Collidables.Events.InitialCollisionDetectedEventHandler<BEPUphysics.Collidables.MobileCollidables.EntityCollidable>(Cone_InitialCollisionDetected);
                
            // The cones join the space in Build, but the gate box only joins at the end of
            // Initialize.
            scene.Space.Add(Cone1);
            scene.Space.Add(Cone2);

            //Add the model
            Model = new XModel() { DrawOderIndex = 100 };
            scene.Add(Model, new XModelLoadingParameters("Gate"));
        }

        /// <summary>
        /// Initializes the specified scene.
        /// </summary>
        /// <param name="scene">The scene.</param>
        /// <param name="loadingParameters">The loading parameters.</param>
        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            GameScene = scene as GameScene;
            // If the entry is missing or has another type, World is left unchanged and the cones
            // keep their Build positions.
            if (loadingParameters.ContainsKey(this)
                && loadingParameters[this] is GateLoadingParameters)
            {
                // Assigning World runs the setter, which dereferences Cone1, Cone2 and Model, so
                // Build must have run first.
                World = ((GateLoadingParameters)loadingParameters[this]).World;
            }

            //Create effect
            BasicEffect effect = new BasicEffect(scene.Game.GraphicsDevice);
            effect.EnableDefaultLighting();
            effect.TextureEnabled = true;
            (scene as GameScene).TransformLighting(effect);
            int index = 0;
            // Maps High, Medium and Low to level index 0, 1 and 2 for GetLevel. Any other value
            // keeps 0.
            switch (Settings.GetSettings().VideoSettings.TextureQuality)
            {
                case TextureQuality.High:
                    index = 0;
                    break;
                case TextureQuality.Medium:
                    index = 1;
                    break;
                case TextureQuality.Low:
                    index = 2;
                    break;
            }

            effect.Texture = scene.Content.Load<Texture2D>("gate_map").GetLevel(scene.Game.GraphicsDevice, true, index, false);
            Model.SetEffect(effect);

            // Adding the box last means checkpoint detection starts only once the gate is
            // positioned and textured.
            scene.Space.Add(this);
        }

        /// <summary>
        /// Handles the InitialCollisionDetected event of the Events_ control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="other">The other.</param>
        /// <param name="pair">The pair.</param>
        void Events_InitialCollisionDetected(BEPUphysics.Collidables.MobileCollidables.EntityCollidable sender, BEPUphysics.Collidables.Collidable other, BEPUphysics.NarrowPhaseSystems.Pairs.CollidablePairHandler pair)
        {
            // Contacts with anything whose tag is not a Boat are ignored.
            if (other.Tag is Boat)
            {
                Boat boat = other.Tag as Boat;
                // Only the boat's current target gate raises the event. Passing any other gate
                // gives nothing, except a wrong-gate message when the boat is the player's.
                if (boat.TargetGate.Value == this)
                {
                    if (OnBoatEnteredCheckPoint != null)
                    {
                        OnBoatEnteredCheckPoint(this, boat);
                    }
                }
                else if (boat == (Scene as GameScene).Boat)
                {
                    (Scene as GameScene).ActionLabel.Show(Strings.WRONG_GATE, Game.Theme.HighlightColor, true, 1);
                }

            }
        }


        /// <summary>
        /// Handles the InitialCollisionDetected event of the Cone_ control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="other">The other.</param>
        /// <param name="pair">The pair.</param>
        void Cone_InitialCollisionDetected(BEPUphysics.Collidables.MobileCollidables.EntityCollidable sender, BEPUphysics.Collidables.Collidable other, BEPUphysics.NarrowPhaseSystems.Pairs.CollidablePairHandler pair)
        {
            (Scene as GameScene).PerfectRace = false;
            if (Settings.GetSettings().ControlSettings.Vibrate)
            {
                Microsoft.Devices.VibrateController.Default.Start(Constants.VIBRATE_TIME);
            }

            //Play sound
            int soundIndex = Game.Random.Next(0, GameScene.HitSoundEffects.Length);
            // Random.Next excludes its upper bound, so with three sounds the index is 0, 1 or 2.
            if (GameScene.HitSoundEffects != null && !GameScene.HitSoundEffects[soundIndex].IsDisposed)
            {
                (Scene as GameScene).AudioManager.PlaySound(GameScene.HitSoundEffects[soundIndex].CreateInstance(), false, Position);
            }
        }

        /// <summary>
        /// Unloads this instance.
        /// </summary>
        public void Unload() { }
        #endregion

        #region IXTransformable Members

        /// <summary>
        /// World matrix for model
        /// </summary>
        public Matrix World
        {
            get { return WorldTransform; }
            set
            {
                ///Only one model -> transfrom
                WorldTransform = value;
                // Position is read after WorldTransform is assigned, so it is the new centre. For
                // example, an unrotated gate at (100,0,50) puts Cone1 at (85,0,50) and Cone2 at
                // (115,0,50), both sharing the gate's forward and up.
                Cone1.WorldTransform = Matrix.CreateWorld(
                    Position + WorldTransform.Left * 15,
                    WorldTransform.Forward, WorldTransform.Up);
                Cone2.WorldTransform = Matrix.CreateWorld(
                    Position + WorldTransform.Right * 15,
                    WorldTransform.Forward, WorldTransform.Up);
                Model.World = WorldTransform;
            }
        }
        #endregion

        #region OnBoatEnteredCheckPoint

        /// <summary>
        /// Raised with the gate and the boat, only when a boat enters the gate it is currently
        /// targeting.
        /// </summary>
        public event BoatEnteredCheckPoint OnBoatEnteredCheckPoint;
        #endregion

    }
}
