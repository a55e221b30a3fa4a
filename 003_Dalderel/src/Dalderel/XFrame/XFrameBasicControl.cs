namespace Dalderel.XFrame
{
    using System.Collections.Generic;

    using Dalderel.Core;
    using Dalderel.Core.Debug;
    using Dalderel.Core.Interfaces;
    using Dalderel.LoadingParameters;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input.Touch;

    /// <summary>
    /// Represents a control with a texture and color in it.
    /// </summary>
    public class XFrameBasicControl : XFrameControl
    {
        #region Protected Data Members
        
        /// <summary>
        /// Texture of this control.
        /// </summary>
        protected Texture2D Texture;
        #endregion

        #region Public properties
        /// <summary>
        /// Color of this control.
        /// </summary>
        public Color Color { get; set; }

        #endregion

        #region Public functions
        /// <summary>
        /// Called during control initialization.
        /// </summary>
        /// <param name="scene">Scene that control will be added to.</param>
        /// <param name="loadingParameters">Parameters that control can have.</param>
        public override void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            try
            {
                Scene = scene;

                // texture from parameters or default blank texture
                // blank can be colored differently
                Texture = (loadingParameters[this] as XFrameBasicControlLoadingParameters).Texture ?? Scene.Game.BlankTexture;

                Rectangle = (loadingParameters[this] as XFrameBasicControlLoadingParameters).Rectangle;

                Color = Color.White;
            }
            catch (System.Exception e)
            {
                XConsole.GetConsoleInstance().WriteLine(e.Message, Color.Red);
            }
        }

        /// <summary>
        /// Called before drawing.
        /// </summary>
        /// <param name="gameTime">Game time.</param>
        public override void Draw(GameTime gameTime)
        {
            Scene.Game.SpriteBatch.Begin();

            // draw with scene transition (color is not important there is a texture or alpha values)
            Scene.Game.SpriteBatch.Draw(Texture, Rectangle, Color * (1 - Scene.LinearTransitionPosition));

            Scene.Game.SpriteBatch.End();
        }
        #endregion
    }
}
