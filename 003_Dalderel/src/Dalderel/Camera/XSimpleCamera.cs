/*
 * A camera whose matrices and motion values are plain properties. Update, Initialize and Unload do
 * nothing, so a caller must set Projection and World, which XModel.Draw reads as projection and
 * view. Position, Up, Forward and Velocity are never combined into World here.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;

namespace Dalderel.Camera
{
    class XSimpleCamera : IXCamera
    {
        public Matrix Projection { get; set; }

        public float Aspect { get; set; }
        public float VerticalFieldOfView { get; set; }
        public Vector3 Position { get; set; }
        public Vector3 Up { get; set; }
        public Vector3 Forward { get; set; }
        public Vector3 Velocity { get; set; }

        public void Update(GameTime gameTime)
        {
        }

        public Matrix World { get; set; }

        public XScene Scene { get; set; }

        public int InitializeOderIndex { get; set; }
        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
        }

        public void Unload()
        {
        }

    }
}
