/*
 * Places a static-mesh jump pad on the track. Build adds it to the scene and waits for
 * OnSceneInitialized, because the track positions are only available from the initialized
 * GameScene.
 */
using BEPUphysics.Entities.Prefabs;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.Entities;
using Dalderel.LoadingParameters;
using Dalderel.Entities.BePu;
namespace TallaNia.Elements
{
    /// <summary>
    /// A jump pad
    /// </summary>
    public class Jumper : XBePuStaticMeshModel, IXEntityFactory
    {
        #region Properties
        public float TrackPosition { get; set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Creates a jump pad
        /// </summary>
        /// <param name="trackPosition">The track position.</param>
        public Jumper(float trackPosition)
        {
            // TrackPosition is stored here and only used once the scene has initialized.
            TrackPosition = trackPosition;
            DrawOderIndex = 100;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds this instance.
        /// </summary>
        /// <param name="scene">The scene.</param>
        public void Build(XScene scene)
        {
            scene.Add(this, new XBePuStaticMeshModelLoadingParameters("jumper"));
            scene.OnSceneInitialized += new XScene.SceneInitialized(scene_OnSceneInitialized);
        }

        /// <summary>
        /// Scenes the on scene initialized.
        /// </summary>
        /// <param name="scene">The scene.</param>
        void scene_OnSceneInitialized(XScene scene)
        {
            // The pad sits at TrackPosition and faces the track point one unit further along. For
            // example, positions 5 and 6 give a forward vector from the first point to the next,
            // with up fixed to Vector3.Up.
            World = Matrix.CreateWorld(
                (scene as GameScene).GetTrackPosition(TrackPosition),
                (scene as GameScene).GetTrackPosition(TrackPosition + 1) - (scene as GameScene).GetTrackPosition(TrackPosition),
                Vector3.Up);
            BasicEffect effect = new BasicEffect(scene.Game.GraphicsDevice);
            effect.EnableDefaultLighting();
            effect.PreferPerPixelLighting = false;
            effect.TextureEnabled = true;
            effect.Texture = scene.Content.Load<Texture2D>("jumper_map");
            effect.LightingEnabled = true;
            Model.SetEffect(effect);

            // Quartering both frictions lets boats slide up the pad instead of being slowed, for
            // example turning a friction of 0.8 into 0.2.
            BePuBinding.Material.StaticFriction *= .25f;
            BePuBinding.Material.KineticFriction *= .25f;

            (scene as GameScene).TransformLighting(effect);
        }
        #endregion
    }
}
