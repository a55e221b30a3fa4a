/*
 * Draws a model at the transform of a BEPUphysics InstancedMesh built by
 * XDynamicCollidableModelLoadingParameters, adding that mesh to the scene's physics space on
 * initialization. World reads and writes the mesh's transform directly, so it only works after
 * Initialize has set BePuBinding.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.XTend;

namespace Dalderel.Entities.BePu
{
    public class XDynamicCollidableModel : XDrawable,
                               IXBePuEntity<BEPUphysics.Collidables.InstancedMesh>
    {
        #region Public Properties

        public Model Model { get; set; }

        public override Matrix World
        {
            get { return BePuBinding.WorldTransform.Matrix; }
            set
            {
                // WorldTransform is an AffineTransform value, so it is copied, changed and written
                // back; changing the Matrix on the returned copy alone would not reach the mesh.
                var transform = BePuBinding.WorldTransform;
                transform.Matrix = value;
                BePuBinding.WorldTransform = transform;
            }
        }

        #endregion Public Properties

        #region IXDrawable Member

        public override void Unload()
        {
        }

        #endregion IXDrawable Member

        #region IXBePuEntity<InstancedMesh> Member

        public BEPUphysics.Collidables.InstancedMesh BePuBinding { get; protected set; }

        #endregion IXBePuEntity<InstancedMesh> Member

        protected override bool Initialize(XScene scene, XDrawableLoadingParameters loadingParameters)
        {
            try
            {
                // A parameter object of another type throws InvalidCastException, which is logged
                // and reported as false.
                Model = ((XDynamicCollidableModelLoadingParameters)loadingParameters).Model;
                BePuBinding = ((XDynamicCollidableModelLoadingParameters)loadingParameters).Entity;
                scene.Space.Add(BePuBinding);
                return true;
            }
            catch (Exception e)
            {
                XConsole.GetConsoleInstance().WriteLine(e.Message, Color.Red);
                return false;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            Model.Draw(BePuBinding.WorldTransform.Matrix, Scene.Camera.World, Scene.Camera.Projection);
        }
    }
}
