/*
 * Describes a drawable's model either as an already loaded Model or as an asset name that
 * Initialize loads through the scene's content manager.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Entities;

namespace Dalderel.Beta
{
    public class XSimpleModelLoadingParameters : XDrawableLoadingParameters
    {
        #region Constructors (2)

        public XSimpleModelLoadingParameters(Matrix world, string modelName)
            : base(world)
        {
            ModelName = modelName;
            Model = null;
        }

        public XSimpleModelLoadingParameters(Matrix world, Model model)
            : base(world)
        {
            Model = model;
        }

        #endregion Constructors

        #region Public Properties

        public Model Model { get; set; }

        public string ModelName { get; set; }

        #endregion Public Properties

        #region Public Methods (1)

        public override void Initialize(XScene scene)
        {
            try
            {
                base.Initialize(scene);
                // The name is used only when no Model was supplied; the Model constructor leaves
                // ModelName null, so that path relies on the given model. Load failures are logged
                // and rethrown to the caller.
                if (Model == null)
                    Model = scene.Content.Load<Model>(ModelName);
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
