/*
 * Base for scene elements that are drawn each frame and positioned by a World matrix. The public
 * Initialize looks up this instance's own entry in the shared parameters dictionary and hands it
 * to the subclass's Initialize overload. Only when that succeeds does it copy the parameters'
 * World onto the instance.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;

namespace Dalderel.Entities
{
    /// <summary>
    /// represents a periodically drawed element in game engine's content pipeline
    /// </summary>
    public abstract class XDrawable : IXDrawable,
                                      IXTransformable
    {
        #region Private Fields

        private bool _visible = true;

        #endregion Private Fields

        #region Public Properties

        public int DrawOderIndex
        {
            get;
            set;
        }

        public int InitializeOderIndex
        {
            get;
            set;
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        /// <summary>
        /// returns XScene able to effect/render this instance
        /// </summary>
        public XScene Scene
        {
            get;
            set;
        }

        public virtual Matrix World
        {
            get;
            set;
        }

        #endregion Public Properties

        #region IXDrawable Member

        public abstract void Unload();

        public void Initialize(XScene scene, System.Collections.Generic.Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            try
            {
                // A missing entry throws KeyNotFoundException, and a parameter object of another
                // type becomes null. Both end in the catch below, which logs the message and
                // leaves the instance uninitialized without rethrowing.
                var parameters = loadingParameters[this] as XDrawableLoadingParameters;
                if (parameters == null)
                    throw new Exception("no or invalid loading parameters");
                if (!Initialize(scene, parameters))
                    throw new Exception("further initializing was not successfull!");
                // Assigned after the subclass step because subclasses route World into a physics
                // body that only exists once their Initialize has succeeded.
                World = parameters.World;
            }
            catch (Exception e)
            {
                XConsole.GetConsoleInstance().WriteLine(e.Message, Color.Red);
            }
        }

        public abstract void Draw(GameTime gameTime);

        #endregion IXDrawable Member

        #region Private and Abstract Methods (1)

        /// <summary>
        /// abstract method to return result of further initializing for this entity
        /// </summary>
        /// <param name="scene">returns parent XScene</param>
        /// <param name="loadingParameters">returns XDrawableLoadingParameters</param>
        /// <returns></returns>
        protected abstract bool Initialize(XScene scene, XDrawableLoadingParameters loadingParameters);

        #endregion Private and Abstract Methods
    }
}
