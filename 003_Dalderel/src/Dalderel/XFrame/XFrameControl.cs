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
    using Dalderel.XFrame.Shape;

    /// <summary>
    /// Base class for every control in XFrame environment.
    /// </summary>
    public abstract class XFrameControl : IXDrawable, IXEntity
    {
        #region Private data members

        /// <summary>
        /// A drawing order index after increasing it this control will be drawn on top of other.
        /// </summary>
        private int _drawOderIndex = 10000;

        /// <summary>
        /// Defines rectangle of this control.
        /// </summary>
        private Rectangle _rectangle;

        /// <summary>
        /// Should draw this control or not.
        /// </summary>
        private bool _visible = true;

        #endregion

        #region Public constructors

        /// <summary>
        /// Constructor of the XFrameControl.
        /// </summary>
        public XFrameControl()
        {
            Rectangle = new Rectangle(0, 0, 64, 64);
        }

        /// <summary>
        /// Constructor of the XFrameControl.
        /// </summary>
        /// <param name="rectangle">Rectangle that defines the control.</param>
        public XFrameControl(Rectangle rectangle)
        {
            Rectangle = rectangle;
        }

        #endregion

        #region Public properties and delegates

        /// <summary>
        /// Delegate definition to handle rectangle changes.
        /// </summary>
        /// <param name="rectangle">New rectangle of this control.</param>
        public delegate void RectangleChanged(Rectangle rectangle);

        /// <summary>
        /// Defines rectangle of this control.
        /// </summary>
        public Rectangle Rectangle
        {
            get
            {
                return _rectangle;
            }

            set
            {
                _rectangle = value;

                if (OnRectangleChanged != null)
                {
                    OnRectangleChanged(Rectangle);
                }
            }
        }

        /// <summary>
        /// Defines scene that this control is added to.
        /// </summary>
        public XScene Scene { get; set; }

        /// <summary>
        /// A order of initialization after decreasing it this control will be the first to be initialized.
        /// </summary>
        public int InitializeOderIndex { get; set; }

        /// <summary>
        /// Method unload is not action because of garbage collection.
        /// Xplay doesn't call unload on custom controls because there is no need to do it.
        /// </summary>
        public void Unload()
        { 
        }

        /// <summary>
        /// A drawing order index after increasing it this control will be drawn on top of other.
        /// </summary>
        public int DrawOderIndex 
        {
            get
            {
                return _drawOderIndex;
            }

            set
            {
                _drawOderIndex = value;
            }
        }

        /// <summary>
        /// Should draw this control or not.
        /// </summary>
        public bool Visible 
        {
            get
            {
                return _visible;
            }

            set
            {
                _visible = value;
            }
        }

        /// <summary>
        /// Called when control rectangle is changed.
        /// </summary>
        public event RectangleChanged OnRectangleChanged;
        #endregion

        #region Public functions

        /// <summary>
        /// Called during control initialization.
        /// </summary>
        /// <param name="scene">Scene that control will be added to.</param>
        /// <param name="loadingParameters">Parameters that control can have.</param>
        public abstract void Initialize(
            XScene scene, 
            Dictionary<IXEntity, IXLoadingParameters> loadingParameters);

        /// <summary>
        /// Called before drawing.
        /// </summary>
        /// <param name="gameTime">Game time.</param>
        public abstract void Draw(GameTime gameTime);

        /// <summary>
        /// Sets position of this control in given alignment.
        /// </summary>
        /// <param name="alignment">Alignment that should happen.</param>
        /// <param name="origin">Point to align this control to.</param>
        public void SetAlignment(XFrameAlignment alignment, Vector2 origin)
         {
            switch (alignment)
            {
                case XFrameAlignment.TopLeft:
                    Rectangle = new Rectangle((int)origin.X, (int)origin.Y, _rectangle.Width, _rectangle.Height);
                    break;
                case XFrameAlignment.TopCenter:
                    Rectangle = new Rectangle((int)origin.X - _rectangle.Width / 2, (int)origin.Y, _rectangle.Width, _rectangle.Height);
                    break;
                case XFrameAlignment.TopRight:
                    Rectangle = new Rectangle((int)origin.X - _rectangle.Width, (int)origin.Y, _rectangle.Width, _rectangle.Height);
                    break;
                case XFrameAlignment.MiddleLeft:
                    Rectangle = new Rectangle((int)origin.X, (int)origin.Y - _rectangle.Height / 2, _rectangle.Width, _rectangle.Height);
                    break;
                case XFrameAlignment.MiddleCenter:
                    Rectangle = new Rectangle((int)origin.X - _rectangle.Width / 2, (int)origin.Y - _rectangle.Height / 2, _rectangle.Width, _rectangle.Height);
                    break;
                case XFrameAlignment.MiddleRight:
                    Rectangle = new Rectangle((int)origin.X - _rectangle.Width, (int)origin.Y - _rectangle.Height / 2, _rectangle.Width, _rectangle.Height);
                    break;
                case XFrameAlignment.BottomLeft:
                    Rectangle = new Rectangle((int)origin.X, (int)origin.Y - _rectangle.Height, _rectangle.Width, _rectangle.Height);
                    break;
                case XFrameAlignment.BottomCenter:
                    Rectangle = new Rectangle((int)origin.X - _rectangle.Width / 2, (int)origin.Y - _rectangle.Height, _rectangle.Width, _rectangle.Height);
                    break;
                case XFrameAlignment.BottomRight:
                    Rectangle = new Rectangle((int)origin.X - _rectangle.Width, (int)origin.Y - _rectangle.Height, _rectangle.Width, _rectangle.Height);
                    break;
            }
         }

        #endregion
    }
}
