/*
 * Loading parameters that turn a model into a static collision mesh. The constructors take either
 * a model name or a loaded model, optionally with a ready StaticMesh. Initialize first runs the
 * base loading, then builds the mesh from the vertex and index lists in the model's Tag, unless a
 * mesh was supplied. XStaticCollidableModel later reads the model and Entity from here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using WelmeVia.Debug;
using BEPUphysics.Collidables;
using Microsoft.Xna.Framework.Input;
using Dalderel.Beta;
using Dalderel.XTend;
using BEPUphysics.CollisionShapes.ConvexShapes;
using BEPUphysics.CollisionShapes;
using BEPUphysics.DataStructures;
namespace Dalderel.Entities
{
    public class XStaticCollidableModelLoadingParameters : XSimpleModelLoadingParameters
    {
        internal StaticMesh Entity { get; set; }

        public XStaticCollidableModelLoadingParameters(Matrix world, String modelName)
            : base(world, modelName)
        {

        }

        public XStaticCollidableModelLoadingParameters(Matrix world, Model model)
            : base(world, model)
        {

        }

        public XStaticCollidableModelLoadingParameters(Matrix world, Model model, StaticMesh mesh)
            : base(world, model)
        {
            Entity = mesh;
        }

        public XStaticCollidableModelLoadingParameters(Matrix world, String modelName, StaticMesh mesh)
            : base(world, modelName)
        {
            Entity = mesh;
        }

        /// <summary>
        /// This is declared with new, so it hides the base Initialize rather than overriding it. A
        /// call made through a base-class reference runs only the base version, and no mesh is
        /// built.
        /// </summary>
        public new void Initialize(XScene scene)
        {
            base.Initialize(scene);

            // A mesh passed to a constructor is kept as it is, and the Tag is not read.
            if (Entity != null)
            {
                return;
            }

            // This check sits outside the try block, so a missing Tag throws without being
            // printed.
            if (Model.Tag == null)
            {
                throw new XInvalidModelTagException(Model);
            }
            try
            {
                Dictionary<String, Object> tags = (Dictionary<String, Object>)Model.Tag;
                if (!tags.ContainsKey("XPhysicalBehaviour"))
                {
                    throw new XInvalidModelTagException(Model);
                }
                XModelProcessorPhysicalBehaviour physicalBehaviour =
                    (XModelProcessorPhysicalBehaviour)tags["XPhysicalBehaviour"];

                switch (physicalBehaviour)
                {
                    case XModelProcessorPhysicalBehaviour.StaticMesh:
                        if (!tags.ContainsKey("XVertices") || !tags.ContainsKey("XIndices"))
                        {
                            throw new XInvalidModelTagException(Model);
                        }
                        // Vertices and indices are copied to arrays; for example, four vertices
                        // with indices 0,1,2,0,2,3 give two triangles sharing an edge. They must
                        // be stored as List<Vector3> and List<Int32>, or the casts throw.
                        Entity = new StaticMesh(((List<Vector3>)tags["XVertices"]).ToArray(), ((List<Int32>)tags["XIndices"]).ToArray());

                        break;

                    // Only the StaticMesh behaviour can build a static collider; box, sphere and
                    // hull tags are rejected.
                    default:
                        throw new XInvalidPhysicalBehaviourTagException(Model);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }
    }
}
