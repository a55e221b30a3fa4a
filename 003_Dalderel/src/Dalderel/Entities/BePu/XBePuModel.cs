/*
 * Ties a drawn model to a BEPUphysics entity whose WorldTransform is a plain matrix, so World
 * reads and writes it directly and the model is drawn wherever the physics places it. Initialize
 * runs the base setup, then binds the entity, sets its starting transform and loads the model from
 * its own parameters.
 */
using BEPUphysics.Entities;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Dalderel.Entities.BePu
{
    public class XBePuModel : XModel, IXBePuEntity<Entity>
    {
        #region IXBePuEntity Members

        public Entity BePuBinding { get; set; }

        #endregion

        #region IXTransformable implementation

        /// <summary>
        /// Both accessors go through BePuBinding, so they need Initialize to have bound the entity
        /// first.
        /// </summary>
        public override Matrix World { get { return BePuBinding.WorldTransform; } set { BePuBinding.WorldTransform = value; } }


        #endregion

        #region IXEntity implementation

        public override void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            base.Initialize(scene, loadingParameters);

            try
            {
                // Missing or mistyped parameters end in the catch, are logged and rethrown,
                // since no entity is bound.
                XBePuModelLoadingParameters parameters = loadingParameters[this] as XBePuModelLoadingParameters;

                if (parameters == null)
                    throw new System.Exception("no or invalid loading parameters");

                BePuBinding = parameters.BePuEntity;
                BePuBinding.WorldTransform = parameters.GetTransformation();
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
