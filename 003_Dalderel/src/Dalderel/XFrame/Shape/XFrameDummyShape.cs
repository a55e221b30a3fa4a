namespace Dalderel.XFrame.Shape
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Dummy shape that doesn't draw and is used for defining space.
    /// </summary>
    public class XFrameDummyShape : IXFrameShape
    {
        #region Private data members

        /// <summary>
        /// Defines where this shape belong to.
        /// </summary>
        private XFrameAlignment _alignment = XFrameAlignment.None;

        #endregion

        #region Public constructors

        /// <summary>
        /// Constructor of the XFrameDummyShape.
        /// </summary>
        /// <param name="rectangle">Rectangle of the shape. Positions and size.</param>
        public XFrameDummyShape(Rectangle rectangle)
        {
            rectangle.X = System.Math.Max(0, rectangle.X);
            rectangle.Y = System.Math.Max(0, rectangle.Y);
            Rectangle = rectangle;
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Assures this shape is loaded correctly in XFrame environment.
        /// </summary>
        /// <param name="control">Control that contains this shape.</param>
        public void Initialize(XFrameControl control)
        { 
        }

        /// <summary>
        /// Draws itself with given offset and specific spritebatch.
        /// </summary>
        /// <param name="offset">Offset is specific for containers.</param>
        /// <param name="spriteBatch">Spritebatch to draw with.</param>
        public void Draw(Vector2 offset, SpriteBatch spriteBatch)
        { 
        }

        /// <summary>
        /// Color of this shape.
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// Where this shape is defined.
        /// </summary>
        public Rectangle Rectangle { get; set; }

        /// <summary>
        /// Defines mode of aligning. When alignment is set to none there is no bounding and size check.
        /// </summary>
        public XFrameAlignment Alignment 
        {
            get
            {
                return _alignment;
            }

            set
            {
            }
        }

        /// <summary>
        /// Sets shape inside boundings and aligns it in certain way.
        /// </summary>
        /// <param name="r">Control rectangle.</param>
        /// <param name="overrideBoundings">Should override local boundings.</param>
        public void SetAlignmentAndBounding(Rectangle r, bool overrideBoundings)
        {
        }

        /// <summary>
        /// Control of this DummyShape.
        /// </summary>
        public XFrameControl Control { get; set; }

        #endregion
    }
}
