/*
 * Extends model loading so the model also takes part in physics: after the base class loads the
 * Model, Initialize supplies or builds a BEPUphysics entity and adds it to the scene's Space. An
 * entity passed to a constructor is used as given; otherwise one is built from the model's
 * triangles.
 */
using BEPUphysics.CollisionShapes;
using BEPUphysics.DataStructures;
using BEPUphysics.Entities;
using BEPUphysics.Entities.Prefabs;
using BEPUphysics.MathExtensions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;

namespace Dalderel.LoadingParameters
{
    public class XBePuModelLoadingParameters : XModelLoadingParameters
    {

        public XBePuModelLoadingParameters(string modelName): base(modelName)
        {
            BePuEntity = null;
        }

        public XBePuModelLoadingParameters(string modelName, Entity entity): base(modelName)
        {
            BePuEntity = entity;
        }

        public XBePuModelLoadingParameters(Model model, Entity entity): base(model)
        {
            BePuEntity = entity;
        }

        public XBePuModelLoadingParameters(string modelName, Vector3 translation, Entity entity): base(modelName, translation)
        {
            BePuEntity = entity;
        }

        public XBePuModelLoadingParameters(Model model, Vector3 translation, Entity entity): base(model, translation)
        {
            BePuEntity = entity;
        }

        public XBePuModelLoadingParameters(string modelName, Matrix transformation, Entity entity): base(modelName, transformation)
        {
            BePuEntity = entity;
        }

        public XBePuModelLoadingParameters(Model model, Matrix transformation, Entity entity): base(model, transformation)
        {
            BePuEntity = entity;
        }

        public Entity BePuEntity { get; set; }

        public override void Initialize(XScene scene)
        {
            // Must run first, because building the mesh below reads the Model that this call
            // loads.
            base.Initialize(scene);

            if (BePuEntity == null)
            {
                Vector3[] vertices;
                int[] indices;
                TriangleMesh.GetVerticesAndIndicesFromModel(GetModel(), out vertices, out indices);
                // The mesh uses every triangle of the model, with a transform at the origin, and
                // is marked solid so that its interior counts as occupied rather than only its
                // surface.
                BePuEntity = new MobileMesh(vertices, indices, new AffineTransform(new Vector3(0, 0, 0)), MobileMeshSolidity.Solid);

            }

            // Checked so that a repeated Initialize, or an entity already added elsewhere, is not
            // added to the Space twice.
            if (!scene.Space.Entities.Contains(BePuEntity))
            {
                scene.Space.Add(BePuEntity);
            }
        }
    }
}
