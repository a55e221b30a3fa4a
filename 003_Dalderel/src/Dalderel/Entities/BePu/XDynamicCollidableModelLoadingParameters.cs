/*
 * Builds a BEPUphysics InstancedMesh for a model from vertex and index lists stored in the model's
 * Tag dictionary, after the base class has loaded the model. The mesh is placed at the translation
 * of World only; XDrawable.Initialize later applies the full matrix through
 * XDynamicCollidableModel.World.
 */
using System;
using System.Collections.Generic;
using BEPUphysics.Collidables;
using BEPUphysics.CollisionShapes;
using BEPUphysics.MathExtensions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Beta;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.XTend;
using WelmeVia.Debug;
namespace Dalderel.Entities.BePu
{
    public class XDynamicCollidableModelLoadingParameters : XSimpleModelLoadingParameters
    {
        #region Constructors (2)

        public XDynamicCollidableModelLoadingParameters(Matrix world, string modelName)
            : base(world, modelName)
        {
        }

        public XDynamicCollidableModelLoadingParameters(Matrix world, Model model)
            : base(world, model)
        {
        }

        #endregion Constructors

        #region Public Properties

        internal InstancedMesh Entity { get; set; }

        #endregion Public Properties

        #region Public Methods (1)

        /// <summary>
        /// Declared with new, not override, so a call through an XSimpleModelLoadingParameters or
        /// XDrawableLoadingParameters reference runs the base version and never builds Entity; it
        /// has to be called on this type. Unlike XEntityModelLoadingParameters, it rebuilds Entity
        /// on every call and rethrows each failure after logging it.
        /// </summary>
        public new void Initialize(XScene scene)
        {
            base.Initialize(scene);
            if (Model.Tag == null)
                throw new XInvalidModelTagException(Model);
            try
            {
                if(!((Dictionary<string, object>) Model.Tag).ContainsKey("XMassName"))
                    throw new XInvalidModelTagException(Model);
                // The mass must be present and boxed as a float, but it is not passed to the mesh.
                var mass = (float)((Dictionary<string, object>) Model.Tag)["XMassName"];
                if(!((Dictionary<string, object>) Model.Tag).ContainsKey("XPhysicalBehaviour"))
                    throw new XInvalidModelTagException(Model);
                var center = World.Translation;
                var behaviour = (XModelProcessorPhysicalBehaviour)((Dictionary<string, object>) Model.Tag)["XPhysicalBehaviour"];
                switch (behaviour)
                {
                    case XModelProcessorPhysicalBehaviour.DynamicMesh:
                        if (!((Dictionary<string, object>) Model.Tag).ContainsKey("XVertices")
                            || !((Dictionary<string, object>) Model.Tag).ContainsKey("XIndices"))
                            throw new XInvalidModelTagException(Model);
                        // Only the DynamicMesh behaviour is accepted; vertices must be a
                        // List<Vector3> and indices a List<Int32>, or the casts throw, and both
                        // are copied into arrays for the shape.
                        var shape = new InstancedMeshShape(((List<Vector3>) ((Dictionary<string, object>) Model.Tag)["XVertices"]).ToArray(), ((List<Int32>) ((Dictionary<string, object>) Model.Tag)["XIndices"]).ToArray());
                        Entity = new InstancedMesh(shape, new AffineTransform(center));
                        break;
                    default:
                        throw new XInvalidPhysicalBehaviourTagException(Model);
                }
            }
            catch (Exception e)
            {
                XConsole.GetConsoleInstance().WriteLine(e.Message, Color.Red);
                throw;
            }
        }

        #endregion Public Methods
    }
}
