namespace Dalderel.XFrame.Shape
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// This shape represents a piece of text that can be dynamically changed.
    /// </summary>
    public class XFrameTextShape : IXFrameShape
    {
        #region Private data members

        /// <summary>
        /// Name of an assigned spritefont.
        /// </summary>
        private readonly string _fontName;

        /// <summary>
        /// Text that this shape draws.
        /// </summary>
        private string _text;

        /// <summary>
        /// Defines where this shape belong to.
        /// </summary>
        private XFrameAlignment _alignment = XFrameAlignment.None;

        /// <summary>
        /// Position of this shape updates automatically so this vector will never change.
        /// </summary>
        private Vector2 _position = Vector2.Zero;

        #endregion

        #region Public constructors

        /// <summary>
        /// Constructor of the XFrameTextShape.
        /// </summary>
        /// <param name="text">Text to be drawn.</param>
        /// <param name="fontName">Spritefont contained in XContent.</param>
        /// <param name="alignment">Automatic alignment for control.</param>
        /// <param name="color">Color of the font.</param>
        public XFrameTextShape(string text, string fontName, XFrameAlignment alignment, Color color)
        {
            Text = text;
            _fontName = fontName;
            _position = new Vector2(-1.0f);
            Alignment = alignment;
            Color = color;
        }

        /// <summary>
        /// Constructor of the XFrameTextShape.
        /// </summary>
        /// <param name="text">Text to be drawn.</param>
        /// <param name="fontName">Spritefont contained in XContent.</param>
        /// <param name="position">Position in control.</param>
        /// <param name="color">Color of the font.</param>
        public XFrameTextShape(string text, string fontName, Vector2 position, Color color)
        {
            Text = text;
            _fontName = fontName;
            _position = position;
            Color = color;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Text that this shape represents.
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }

            set
            {
                _text = value;
                UpdateText();
            }
        }

        /// <summary>
        /// Font which will be used to render the text.
        /// </summary>
        public SpriteFont Font { get; set; }

        #endregion

        #region Public functions

        /// <summary>
        /// Assures this shape is loaded correctly in XFrame environment.
        /// </summary>
        /// <param name="control">Control that contains this shape.</param>
        public void Initialize(XFrameControl control)
        {
            Font = control.Scene.Content.Load<SpriteFont>(_fontName);
            var size = Font.MeasureString(Text);
            Rectangle = new Rectangle((int)_position.X, (int)_position.Y, (int)size.X, (int)size.Y);
        }

        /// <summary>
        /// Draws itself with given offset and specific spritebatch.
        /// </summary>
        /// <param name="offset">Offset is specific for containers.</param>
        /// <param name="spriteBatch">Spritebatch to draw with.</param>
        public void Draw(Vector2 offset, SpriteBatch spriteBatch)
        {
            spriteBatch.DrawString(Font, Text, offset + new Vector2(Rectangle.X, Rectangle.Y), Color);
        }

        /// <summary>
        /// Color of this shape.
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// Where this shape is defined.
        /// </summary>
        /// <remarks>
        /// Position is defined in this rectangle.
        /// However it's size is not important because it's calculated during initialization.
        /// </remarks>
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
                _alignment = value;
            }
        }

        /// <summary>
        /// Sets shape inside boundings and aligns it in certain way.
        /// </summary>
        /// <param name="r">Control rectangle.</param>
        /// <param name="overrideBoundings">Should override local boundings.</param>
        public void SetAlignmentAndBounding(Rectangle r, bool overrideBoundings)
        {
            if (Font == null)
            {
                return;
            }

            var size = Font.MeasureString(Text);
            var textDimension = new Point((int)size.X, (int)size.Y);

            switch (Alignment)
            {
                case XFrameAlignment.TopLeft:
                    Rectangle = new Rectangle(
                        0,
                        0,
                        textDimension.X,
                        textDimension.Y);
                    break;
                case XFrameAlignment.TopCenter:
                    Rectangle = new Rectangle(
                        r.Left + (r.Width / 2) - (textDimension.X / 2),
                        0,
                        textDimension.X,
                        textDimension.Y);
                    break;
                case XFrameAlignment.TopRight:
                    Rectangle = new Rectangle(
                        r.Right - textDimension.X,
                        0,
                        textDimension.X,
                        textDimension.Y);
                    break;
                case XFrameAlignment.MiddleLeft:
                    Rectangle = new Rectangle(
                        0,
                        r.Top + (r.Height / 2) - (textDimension.Y / 2),
                        textDimension.X,
                        textDimension.Y);
                    break;
                case XFrameAlignment.MiddleCenter:
                    Rectangle = new Rectangle(
                        r.Left + (r.Width / 2) - (textDimension.X / 2),
                        r.Top + (r.Height / 2) - (textDimension.Y / 2),
                        textDimension.X,
                        textDimension.Y);
                    break;
                case XFrameAlignment.MiddleRight:
                    Rectangle = new Rectangle(
                        r.Right - textDimension.X,
                        r.Top + (r.Height / 2) - (textDimension.Y / 2),
                        textDimension.X,
                        textDimension.Y);
                    break;
                case XFrameAlignment.BottomLeft:
                    Rectangle = new Rectangle(
                        0,
                        r.Bottom - textDimension.Y,
                        textDimension.X,
                        textDimension.Y);
                    break;
                case XFrameAlignment.BottomCenter:
                    Rectangle = new Rectangle(
                        r.Left + (r.Width / 2) - (textDimension.X / 2),
                        r.Bottom - textDimension.Y,
                        textDimension.X,
                        textDimension.Y);
                    break;
                case XFrameAlignment.BottomRight:
                    Rectangle = new Rectangle(
                        r.Right - textDimension.X,
                        r.Bottom - textDimension.Y,
                        textDimension.X,
                        textDimension.Y);
                    break;
                case XFrameAlignment.LeftOnly:
                    Rectangle = new Rectangle(
                        0,
                        Rectangle.Top,
                        textDimension.X,
                        textDimension.Y);
                    break;
                case XFrameAlignment.RightOnly:
                    Rectangle = new Rectangle(
                        r.Right - textDimension.X,
                        Rectangle.Top,
                        textDimension.X,
                        textDimension.Y);
                    break;
                case XFrameAlignment.BottomOnly:
                    Rectangle = new Rectangle(
                        Rectangle.Left,
                        r.Bottom - textDimension.Y,
                        textDimension.X,
                        textDimension.Y);
                    break;
                case XFrameAlignment.TopOnly:
                    Rectangle = new Rectangle(
                        Rectangle.Left,
                        0,
                        textDimension.X,
                        textDimension.Y);
                    break;
                case XFrameAlignment.MiddleOnly:
                    Rectangle = new Rectangle(
                        Rectangle.Left,
                        r.Top + (r.Height / 2) - (textDimension.Y / 2),
                        textDimension.X,
                        textDimension.Y);
                    break;
                case XFrameAlignment.CenterOnly:
                    Rectangle = new Rectangle(
                        r.Left + (r.Width / 2) - (textDimension.X / 2),
                        Rectangle.Top,
                        textDimension.X,
                        textDimension.Y);
                    break;
            }
        }

        /// <summary>
        /// Control of this TextShape.
        /// </summary>
        public XFrameControl Control { get; set; }

        #endregion

        #region Private functions

        /// <summary>
        /// After changing inner text it calculate new bounding.
        /// </summary>
        private void UpdateText()
        {
            SetAlignmentAndBounding(Rectangle, true);
        }

        #endregion
    }
}
