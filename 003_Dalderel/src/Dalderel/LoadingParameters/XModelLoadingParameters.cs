/*
 * Describes a model to place in a scene: either an asset name to load or an already loaded Model,
 * plus a placement matrix that defaults to identity. Initialize turns the name into a Model
 * through a content manager, and GetModel and GetTransformation pass both results on to the code
 * that consumes the interface.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Debug;

namespace Dalderel.LoadingParameters
{
    public class XModelLoadingParameters : IXModelLoadingParameters
    {
        public string ModelName { get; set; }
        public Matrix Transformation { get; set; }

        /// <summary>
        /// ModelName stays null here, so it has to be set before Initialize for a model to be
        /// loaded.
        /// </summary>
        public XModelLoadingParameters()
        {
            Transformation = Matrix.Identity;
        }

        public XModelLoadingParameters(string modelName)
        {
            this.ModelName = modelName;
            Transformation = Matrix.Identity;
        }

        public XModelLoadingParameters(Model model)
        {
            ModelName = null;
            this._model = model;
            Transformation = Matrix.Identity;
        }

        public XModelLoadingParameters(string modelName, Vector3 translation)
        {
            this.ModelName = modelName;
            // A translation alone becomes a pure translation matrix, e.g. (1, 2, 3) moves the
            // model by those amounts with no rotation or scale.
            Transformation = Matrix.CreateTranslation(translation);
        }

        public XModelLoadingParameters(Model model, Vector3 translation)
        {
            this.ModelName = null;
            this._model = model;
            Transformation = Matrix.CreateTranslation(translation);
        }

        public XModelLoadingParameters(string modelName, Matrix transformation)
        {
            this.ModelName = modelName;
            Transformation = transformation;
        }

        public XModelLoadingParameters(Model model, Matrix transformation)
        {
            this.ModelName = null;
            this._model = model;
            Transformation = transformation;
        }

        #region Implementation of IDisposable

        public void Dispose()
        {
            
        }

        #endregion

        #region Implementation of IXmodelLoadingParameters

        public virtual void Initialize(Core.XScene scene)
        {
            XContentManager contentManager = ContentManager ?? scene.Content;

            try
            {
                // A Model given to a constructor is never reloaded, and a named model is loaded
                // only once, because later calls find _model already set. If the load throws,
                // _model stays null and GetModel returns null.
                if (_model == null)
                {
                    _model = contentManager.Load<Model>(ModelName);
                }
            }
            catch (System.Exception e)
            {
                XConsole.GetConsoleInstance().WriteLine(e.Message, Color.Red);
            }
        }

        /// <summary>
        /// Takes the place of the scene's content manager when set before Initialize.
        /// </summary>
        public XContentManager ContentManager { get; set; }

        public Model GetModel()
        {
            return _model;
        }

        public Matrix GetTransformation()
        {
            return Transformation;
        }
        #endregion

        //Data
        private Model _model;
    }
}
