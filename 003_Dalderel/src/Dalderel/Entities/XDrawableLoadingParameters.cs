/*
 * Carries the starting World matrix for a drawable, defaulting to the identity. It also offers an
 * Initialize(scene) hook that subclasses override to load their resources before the drawable
 * itself is initialized.
 */
using System;
using Microsoft.Xna.Framework;
using Dalderel.Core;
using Dalderel.LoadingParameters;

namespace Dalderel.Entities
{
    public class XDrawableLoadingParameters : IXLoadingParameters,
                                              IDisposable
    {
        #region Constructors (2)

        public XDrawableLoadingParameters(Matrix world)
        {
            World = world;
        }

        public XDrawableLoadingParameters()
        {
            World = Matrix.Identity;
        }

        #endregion Constructors

        #region Public Properties

        public Matrix World { get; set; }

        #endregion Public Properties

        #region Public Methods (1)

        /// <summary>
        /// Does nothing here; the model-loading subclasses override it.
        /// </summary>
        public virtual void Initialize(XScene scene)
        {
        }

        #endregion Public Methods

        #region Public Properties

        public XContentManager ContentManager { get; set; }

        #endregion

        #region IDisposable Member

        public void Dispose()
        {
            
        }

        #endregion
    }
}
