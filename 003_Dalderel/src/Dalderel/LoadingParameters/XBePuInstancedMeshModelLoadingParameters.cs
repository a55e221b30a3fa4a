/*
 * Pairs a model description, given as a content name or an already loaded Model with an optional
 * translation or full matrix, with a BEPUphysics InstancedMesh that the caller builds beforehand.
 * Initialization first lets the base model parameters run and then adds the mesh to the scene's
 * physics space, so the mesh joins the simulation only once Initialize is called. The collision
 * geometry is never derived from the model here.
 */
using Dalderel.Core;
using BEPUphysics.Collidables;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Dalderel.LoadingParameters
{
    public class XBePuInstancedMeshModelLoadingParameters : XModelLoadingParameters
    {
        #region Constructor
        public XBePuInstancedMeshModelLoadingParameters(string modelName, InstancedMesh instancedMesh)
            : base(modelName)
        {
            BePuInstancedMesh = instancedMesh;
        }
        public XBePuInstancedMeshModelLoadingParameters(Model model, InstancedMesh instancedMesh)
            : base(model)
        {
            BePuInstancedMesh = instancedMesh;
        }

        public XBePuInstancedMeshModelLoadingParameters(string modelName, Vector3 translation, InstancedMesh instancedMesh)
            : base(modelName, translation)
        {
            BePuInstancedMesh = instancedMesh;
        }
        public XBePuInstancedMeshModelLoadingParameters(Model model, Vector3 translation, InstancedMesh instancedMesh)
            : base(model, translation)
        {
            BePuInstancedMesh = instancedMesh;
        }
        public XBePuInstancedMeshModelLoadingParameters(string modelName, Matrix transformation, InstancedMesh instancedMesh)
            : base(modelName, transformation)
        {
            BePuInstancedMesh = instancedMesh;
        }
        public XBePuInstancedMeshModelLoadingParameters(Model model, Matrix transformation, InstancedMesh instancedMesh)
            : base(model, transformation)
        {
            BePuInstancedMesh = instancedMesh;
        }
        #endregion Constructor
        #region Properties
        public InstancedMesh BePuInstancedMesh { get; set; }
        #endregion Properties
        #region Abstraction
        /// <summary>
        /// Base initialization runs before the mesh is registered. Whatever BePuInstancedMesh holds
        /// at this moment is what gets added to scene.Space, including a replacement assigned
        /// through the property after construction.
        /// </summary>
        public override void Initialize(XScene scene)
        {
            base.Initialize(scene);
            scene.Space.Add(BePuInstancedMesh);
        }
        #endregion Abstraction
    }
}
