/*
 * Ties a drawn model to a BEPUphysics instanced mesh and reads its transform from the mesh's
 * WorldTransform, so rendering follows the physics instance. Initialize runs the base setup, then
 * looks up this entity's loading parameters, binds the mesh, sets the starting transform and loads
 * the model.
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
    public class XBePuInstancedMeshModel : XModel, IXBePuEntity<InstancedMesh>
    {
        #region IXBePuEntity Members

        public InstancedMesh BePuBinding { get; set; }

        #endregion

        #region IXTransformable implementation

        /// <summary>
        /// Reads and writes go through BePuBinding, which must be set first; the setter changes
        /// only the matrix and hands the whole transform back.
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
                // A missing entry throws and a wrong parameter type gives null; both are logged by
                // the catch.
                XBePuInstancedMeshModelLoadingParameters parameters = loadingParameters[this] as XBePuInstancedMeshModelLoadingParameters;

                if (parameters == null)
                    throw new System.Exception("no or invalid loading parameters");
                // Bound before World is assigned, since that setter writes through the binding.
                BePuBinding = parameters.BePuInstancedMesh;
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
