/*
 * Binds an XNA Model to a BEPUphysics Entity so that the physics body both places the drawn model
 * and receives the drawable's World matrix. XEntityModelLoadingParameters loads the model and
 * builds the Entity from data in the model's Tag dictionary, unless one was supplied up front as
 * XCustomEntityLoadingParameters does. XEntityModel.Initialize then takes both from those
 * parameters and adds the Entity to the scene's physics space. The parameters' Initialize(scene)
 * therefore has to run before the drawable's.
 */
using System;
using System.Collections.Generic;
using BEPUphysics.Entities;
using BEPUphysics.Entities.Prefabs;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.Entities;
using Dalderel.XTend;
using WelmeVia.Debug;

namespace Dalderel.Beta
{
    public class XEntityModel : XDrawable,
                                IXBePuEntity<Entity>,
                                IXModel,
                                IXCullTestable
    {
        #region Public Properties

        /// <summary>
        /// Keeps the radius computed once in Initialize and moves the centre to the body's current
        /// translation on each read.
        /// </summary>
        public BoundingSphere BoundingSphere
        {
            get
            {
                _boundingSphere.Center = World.Translation;
                return _boundingSphere;
            }
        }

        #endregion Public Properties

        #region Public Methods (1)

        public override void Draw(GameTime gameTime)
        {
            Model.Draw(BePuBinding.WorldTransform, Scene.Camera.World, Scene.Camera.Projection);
        }

        #endregion Public Methods

        #region IXBePuEntity<Entity> Member

        public Entity BePuBinding { get; protected set; }

        #endregion IXBePuEntity<Entity> Member

        #region IXModel Member

        public Model Model { get; set; }

        #endregion IXModel Member

        #region IXTransformable Member

        /// <summary>
        /// World has no storage of its own and reads and writes the physics body's transform. Using
        /// it before Initialize has set BePuBinding throws NullReferenceException.
        /// </summary>
        public override Matrix World
        {
            get { return BePuBinding.WorldTransform; }
            set { BePuBinding.WorldTransform = value; }
        }

        #endregion IXTransformable Member

        #region IXDrawable Member

        public override void Unload()
        {
        }

        #endregion IXDrawable Member

        #region Private and Abstract Methods (1)

        /// <summary>
        /// A parameter object of another type raises InvalidCastException, which is logged and
        /// turned into false, so XDrawable.Initialize skips assigning World.
        /// </summary>
        protected override bool Initialize(XScene scene, XDrawableLoadingParameters loadingParameters)
        {
            try
            {
                Model = ((XEntityModelLoadingParameters)loadingParameters).Model;
                BePuBinding = ((XEntityModelLoadingParameters)loadingParameters).Entity;
                scene.Space.Add(BePuBinding);
                _boundingSphere = Model.BuildBoundingSphere();
                return true;
            }
            catch (Exception e)
            {
                XConsole.GetConsoleInstance().WriteLine(e.Message, Color.Red);
                return false;
            }
        }
        
        #endregion Private and Abstract Methods

        private BoundingSphere _boundingSphere;
    }

    public class XEntityModelLoadingParameters : XSimpleModelLoadingParameters
    {
        #region Constructors (2)

        public XEntityModelLoadingParameters(Matrix world, string modelName)
            : base(world, modelName)
        {
        }

        public XEntityModelLoadingParameters(Matrix world, Model model)
            : base(world, model)
        {
        }

        #endregion Constructors

        #region Public Properties

        internal Entity Entity { get; set; }

        #endregion Public Properties

        #region Public Methods (1)

        /// <summary>
        /// The base call that loads the model sits outside the try, so its failures propagate,
        /// while every later failure is only printed. A supplied Entity skips the Tag lookup.
        /// Otherwise the Tag must be a Dictionary&lt;string, object&gt; whose mass is a boxed
        /// float, since a boxed double fails the unboxing cast.
        /// </summary>
        public override void Initialize(XScene scene)
        {
            base.Initialize(scene);
            if (Entity != null)
                return;
            if (Model.Tag == null)
                throw new XInvalidModelTagException(Model);
            try
            {
                if (!((Dictionary<string, object>) Model.Tag).ContainsKey("XMassName"))
                    throw new XInvalidModelTagException(Model);
                var mass = (float) ((Dictionary<string, object>)Model.Tag)["XMassName"];
                if (!((Dictionary<string, object>)Model.Tag).ContainsKey("XPhysicalBehaviour"))
                    throw new XInvalidModelTagException(Model);
                // Only the translation of World places the body; rotation and scale arrive when
                // XDrawable.Initialize later assigns the full World.
                var center = World.Translation;
                var behaviour = (XModelProcessorPhysicalBehaviour) ((Dictionary<string, object>) Model.Tag)["XPhysicalBehaviour"];
                switch (behaviour)
                {
                    case XModelProcessorPhysicalBehaviour.BoundingBox:
                        if (!((Dictionary<string, object>)Model.Tag).ContainsKey("XBoundingBox"))
                            throw new XInvalidModelTagException(Model);
                        var boundingBox = (BoundingBox) ((Dictionary<string, object>) Model.Tag)["XBoundingBox"];
                        // Only the extents of the tagged box are used: Min (-1,0,-2) and Max
                        // (1,3,2) give a 2 by 3 by 4 box centred on the translation. A mass of
                        // exactly 0 picks the constructor without mass, which in BEPUphysics
                        // creates a kinematic body; any other value gives a dynamic one.
                        Entity = (mass == 0f) ? new Box(center, boundingBox.Max.X - boundingBox.Min.X,
                                                        boundingBox.Max.Y - boundingBox.Min.Y,
                                                        boundingBox.Max.Z - boundingBox.Min.Z):
                                                        new Box(center, boundingBox.Max.X - boundingBox.Min.X,
                                                        boundingBox.Max.Y - boundingBox.Min.Y,
                                                        boundingBox.Max.Z - boundingBox.Min.Z, mass);
                        break;
                    case XModelProcessorPhysicalBehaviour.BoundingSphere:
                        if(!((Dictionary<string, object>)Model.Tag).ContainsKey("XBoundingSphere"))
                            throw new XInvalidModelTagException(Model);
                        Entity = (mass == 0f) ? new Sphere(center, ((BoundingSphere) ((Dictionary<string, object>) Model.Tag)["XBoundingSphere"]).Radius) :
                        new Sphere(center, ((BoundingSphere)((Dictionary<string, object>)Model.Tag)["XBoundingSphere"]).Radius, mass);
                        break;
                        
                    case XModelProcessorPhysicalBehaviour.ConvexHull:
                        if (!((Dictionary<string, object>)Model.Tag).ContainsKey("XPrimitiveVertices"))
                            throw new XInvalidModelTagException(Model);
                        Entity = (mass == 0f) ? new ConvexHull(center, (List<Vector3>)((Dictionary<string, object>)Model.Tag)["XPrimitiveVertices"]) :
                                                new ConvexHull(center, (List<Vector3>)((Dictionary<string, object>)Model.Tag)["XPrimitiveVertices"], mass);
                        break;
                    default:
                        throw new XInvalidPhysicalBehaviourTagException(Model);
                }
            }
            catch(Exception e)
            {
                // The invalid-tag exceptions thrown above land here too and are swallowed, leaving
                // Entity null for XEntityModel.Initialize.
                Console.WriteLine(e.Message);
            }
        }

        #endregion Public Methods
    }
    
    /// <summary>
    /// Setting Entity in the constructor makes XEntityModelLoadingParameters.Initialize return
    /// right after loading the model, so the Tag is never read.
    /// </summary>
    public class XCustomEntityLoadingParameters : XEntityModelLoadingParameters
    {
        public XCustomEntityLoadingParameters(Matrix world, string modelName, Entity entity) : base(world, modelName)
        {
            Entity = entity;
        }

        public XCustomEntityLoadingParameters(Matrix world, Model model, Entity entity) : base(world, model)
        {
            Entity = entity;
        }
    }
}
