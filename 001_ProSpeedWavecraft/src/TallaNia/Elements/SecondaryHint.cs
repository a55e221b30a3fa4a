using System;
using Microsoft.Xna.Framework;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Microsoft.Xna.Framework.Graphics;

namespace TallaNia.Elements
{
    /// <summary>
    /// In contrast to <see cref="Hint"/> this class represents a second hint that 
    /// is semi-transparent.
    /// </summary>
    public class SecondaryHint : Hint
    {
        public SecondaryHint(IXTransformable transformable)
            : base(transformable)
        {
            HeightOffset = 15;
        }

        public override void Build(XScene scene)
        {
            scene.Add(Billboard,
                      new XBillboardLoadingParameters(Vector3.One * .5f,
                      "Environment//Hint", 8, 32));

            scene.OnSceneInitialized += new XScene.SceneInitialized(scene_OnSceneInitialized);
        }

        /// <summary>
        /// Makes the elment semi transparent
        /// </summary>
        /// <param name="scene">The scene.</param>
        void scene_OnSceneInitialized(XScene scene)
        {
            Billboard.Effect.Alpha = .5f;
        }
    }

}
