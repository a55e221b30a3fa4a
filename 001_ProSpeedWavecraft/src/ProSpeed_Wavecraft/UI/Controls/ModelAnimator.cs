/*
 * Spins a model in place on each update by setting its World matrix to a Y rotation of total game
 * seconds followed by a fixed translation. The model turns one radian per second about its own
 * origin and is then shifted by Translation.
 */
using Microsoft.Xna.Framework;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.Entities;
using Dalderel.LoadingParameters;
using System.Collections.Generic;

namespace ProSpeed_Wavecraft.UI.Controls
{
    public class ModelAnimator : IXUpdateable
    {
        private bool active = true;

        public ModelAnimator(XModel model)
        {
            Model = model;

            // The default shift is 5 units along negative X, applied after the rotation.
            Translation = Matrix.CreateTranslation(new Vector3(-5, 0, 0));
        }

        public XModel Model { get; set; }
        public Matrix Translation { get; set; }

        #region IXUpdateable Members

        public XScene Scene { get; set; }
        public int InitializeOderIndex { get; private set; }

        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
        }

        public void Unload()
        {
        }

        public int UpdateOderIndex { get; set; }

        public bool Active
        {
            get { return active; }
            set { active = value; }
        }

        public bool ForceUpdate { get; set; }

        public void Update(GameTime gameTime)
        {
            // Because the angle comes from total game time rather than elapsed time, the pose
            // depends only on the clock.
            Model.World = Matrix.CreateRotationY((float) gameTime.TotalGameTime.TotalSeconds)*Translation;
        }

        #endregion
    }
}
