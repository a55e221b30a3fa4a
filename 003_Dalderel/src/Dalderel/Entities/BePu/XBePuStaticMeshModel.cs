/*
 * Ties a drawn model to a BEPUphysics static mesh and takes its transform from the mesh's
 * WorldTransform, so rendering follows the physics object. Initialize runs the base model setup
 * first, then reads this entity's own loading parameters, binds the mesh, applies the starting
 * transform and sets the model.
 */
using BEPUphysics.Collidables;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using BEPUphysics.MathExtensions;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Dalderel.Entities.BePu
{
    public class XBePuStaticMeshModel : XModel, IXBePuEntity<StaticMesh>
    {
        #region IXBePuEntity Members

        public StaticMesh BePuBinding { get; set; }

        #endregion

        #region IXTransformable implementation

        /// <summary>
        /// Both accessors go through BePuBinding, so the mesh must be bound before World is used;
        /// the setter replaces only the matrix and assigns the whole transform back.
        /// </summary>
        public override Matrix World
        {
            get { return BePuBinding.WorldTransform.Matrix; }
            set
            {
                AffineTransform oldTransform = BePuBinding.WorldTransform;
                oldTransform.Matrix = value;
                BePuBinding.WorldTransform = oldTransform;
            }
        }
        #endregion

        #region IXEntity implementation

        public override void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            base.Initialize(scene, loadingParameters);

            try
            {
                // A missing key or a parameter object of another type both end in the catch, which
                // logs the message and rethrows.
                XBePuStaticMeshModelLoadingParameters parameters = loadingParameters[this] as XBePuStaticMeshModelLoadingParameters;
                if (parameters == null)
                    throw new System.Exception("no or invalid loading parameters");

                // The binding comes first because the World setter on the next line writes through
                // it.
                BePuBinding = parameters.BePuStaticMesh;
                World = parameters.GetTransformation();
                Model = parameters.GetModel();
            }
            catch (System.Exception ex)
            {
                XConsole.GetConsoleInstance().WriteLine(ex.Message, Color.Red);
                throw;

            }
        }

        #endregion
    }
}
