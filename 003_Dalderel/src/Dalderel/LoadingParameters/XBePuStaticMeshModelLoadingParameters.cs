/*
 * Pairs a model description with a BEPUphysics StaticMesh used as its collision geometry, and adds
 * that mesh to the scene's physics space during initialization. A ready-made mesh can be passed
 * in. When none is given, Initialize builds one from the triangles of the model returned by
 * GetModel, after the base parameters have initialized. The constructors that take no mesh select
 * that generated path.
 */
using Dalderel.Core;
using BEPUphysics.Collidables;
using BEPUphysics.DataStructures;
using BEPUphysics.MathExtensions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Dalderel.LoadingParameters
{
    public class XBePuStaticMeshModelLoadingParameters : XModelLoadingParameters
    {
        #region Constructor
        public XBePuStaticMeshModelLoadingParameters(string modelName) :base(modelName)
        {
            BePuStaticMesh = null;
        }
        public XBePuStaticMeshModelLoadingParameters(string modelName, Vector3 translation) : base(modelName, translation)
        {
            BePuStaticMesh = null;
        }
        public XBePuStaticMeshModelLoadingParameters(string modelName, StaticMesh staticMesh) : base(modelName)
        {
            BePuStaticMesh = staticMesh;
        }
        public XBePuStaticMeshModelLoadingParameters(Model model, StaticMesh staticMesh) : base(model)
        {
            BePuStaticMesh = staticMesh;
        }

        public XBePuStaticMeshModelLoadingParameters(string modelName, Vector3 translation, StaticMesh staticMesh)
            : base(modelName, translation)
        {
            BePuStaticMesh = staticMesh;
        }
        public XBePuStaticMeshModelLoadingParameters(Model model, Vector3 translation, StaticMesh staticMesh)
            : base(model, translation)
        {
            BePuStaticMesh = staticMesh;
        }
        public XBePuStaticMeshModelLoadingParameters(string modelName, Matrix transformation, StaticMesh staticMesh) : base(modelName, transformation)
        {
            BePuStaticMesh = staticMesh;
        }
        public XBePuStaticMeshModelLoadingParameters(Model model, Matrix transformation, StaticMesh staticMesh)
            : base(model, transformation)
        {
            BePuStaticMesh = staticMesh;
        }
        #endregion Constructor
        #region Properties
        public StaticMesh BePuStaticMesh { get; set; }
        #endregion Properties
        #region Abstraction
        public override void Initialize(XScene scene)
        {
            base.Initialize(scene);
            // Only a null mesh triggers generation, so a mesh supplied by the caller or built by
            // an earlier Initialize call is reused rather than rebuilt.
            if (BePuStaticMesh == null)
            {
                 Vector3[] staticVertices;
                int[] staticIndices;

                TriangleMesh.GetVerticesAndIndicesFromModel(GetModel(), out staticVertices, out staticIndices);
                // The AffineTransform has a zero translation, so the collision mesh keeps the
                // vertex positions exactly as extracted from the model. The translation or matrix
                // handed to the base constructor is not applied to it here.
                BePuStaticMesh = new StaticMesh(staticVertices, staticIndices, new AffineTransform(new Vector3(0, 0, 0)));
            }
            scene.Space.Add(BePuStaticMesh);
        }
        #endregion Abstraction
    }
}
