namespace Dalderel.XFrame.Shape
{
    using System;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// This class wraps around textures and treats them as continuous shapes.
    /// </summary>
    public class XFrameTextureShape : IXFrameShape
    {
        #region Private data members

        /// <summary>
        /// Name of an assigned texture (XContent).
        /// </summary>
        private readonly string _textureName;

        /// <summary>
        /// Defines where this shape belong to.
        /// </summary>
        private XFrameAlignment _alignment = XFrameAlignment.None;

        /// <summary>
        /// Color of this shape.
        /// </summary>
        private Color _color = Color.White;

        /// <summary>
        /// Where is this shape placed in the control.
        /// </summary>
        private Rectangle _rectangle = new Rectangle(0, 0, 50, 50);

        #endregion

        #region Public constructors

        /// <summary>
        /// Constructor of the XFrameTextureShape.
        /// </summary>
        /// <param name="textureName">Texture contained in XContent.</param>
        /// <param name="alignment">Automatic alignment for control.</param>
        public XFrameTextureShape(string textureName, XFrameAlignment alignment)
        {
            _textureName = textureName;
            Rectangle = new Rectangle(-1, -1, -1, -1);
            Alignment = alignment;
            Color = Color.White;
        }


        /// <summary>
        /// Constructor of the XFrameTextureShape.
        /// </summary>
        /// <param name="textureName">Texture contained in XContent.</param>
        /// <param name="padding">Padding of the texture.</param>
        /// <param name="alignment">Automatic alignment for control.</param>
        public XFrameTextureShape(string textureName, int padding, XFrameAlignment alignment)
        {
            _textureName = textureName;
            Rectangle = new Rectangle(-1, -1, -1, -1);
            Alignment = alignment;
            Color = Color.White;
            PaddingBottom = padding;
            PaddingLeft = padding;
            PaddingRight = padding;
            PaddingTop = padding;
        }

        /// <summary>
        /// Constructor of the XFrameTextureShape.
        /// </summary>
        /// <param name="textureName">Texture contained in XContent.</param>
        /// <param name="position">Position of the shape.</param>
        public XFrameTextureShape(string textureName, Vector2 position)
        {
            _textureName = textureName;
            Rectangle = new Rectangle((int)position.X, (int)position.Y, -1, -1);
            Color = Color.White;
        }

        /// <summary>
        /// Constructor of the XFrameTextureShape.
        /// </summary>
        /// <param name="textureName">Texture contained in XContent.</param>
        public XFrameTextureShape(string textureName)
        {
            _textureName = textureName;
            Rectangle = new Rectangle(0, 0, -1, -1);
            Color = Color.White;
        }
        

        /// <summary>
        /// Constructor of the XFrameTextureShape.
        /// </summary>
        /// <param name="textureName">Texture contained in XContent.</param>
        /// <param name="position">Position of the shape.</param>
        /// <param name="color">Color of the shape.</param>
        public XFrameTextureShape(string textureName, Vector2 position, Color color)
        {
            _textureName = textureName;
            Rectangle = new Rectangle((int)position.X, (int)position.Y, -1, -1);
            Color = color;
        }

        /// <summary>
        /// Constructor of the XFrameTextureShape.
        /// </summary>
        /// <param name="textureName">Texture contained in XContent.</param>
        /// <param name="rectangle">Position and size of the shape.</param>
        public XFrameTextureShape(string textureName, Rectangle rectangle)
        {
            _textureName = textureName;
            Rectangle = rectangle;
            Color = Color.White;
        }

        /// <summary>
        /// Constructor of the XFrameTextureShape.
        /// </summary>
        /// <param name="textureName">Texture contained in XContent.</param>
        /// <param name="rectangle">Position and size of the shape.</param>
        /// <param name="color">Color of the shape.</param>
        public XFrameTextureShape(string textureName, Rectangle rectangle, Color color)
        {
            _textureName = textureName;
            rectangle.X = Math.Max(0, rectangle.X);
            rectangle.Y = Math.Max(0, rectangle.Y);
            Rectangle = rectangle;
            Color = color;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Texture of this shape.
        /// </summary>
        public Texture2D Texture { get; set; }

        /// <summary>
        /// Left padding value.
        /// </summary>
        public int PaddingLeft { get; set; }

        /// <summary>
        /// Right padding value.
        /// </summary>
        public int PaddingRight { get; set; }

        /// <summary>
        /// Top padding value.
        /// </summary>
        public int PaddingTop { get; set; }

        /// <summary>
        /// Bottom padding value.
        /// </summary>
        public int PaddingBottom { get; set; }

        #endregion

        #region Public functions

        /// <summary>
        /// Assures this shape is loaded correctly in XFrame environment.
        /// </summary>
        /// <param name="control">Control that contains this shape.</param>
        public void Initialize(XFrameControl control)
        {
            Texture = control.Scene.Content.Load<Texture2D>(_textureName);

            if (Rectangle.Width < 0)
            {
                _rectangle.Width = Texture.Width;
            }

            if (Rectangle.Height < 0)
            {
                _rectangle.Height = Texture.Height;
            }
        }

        /// <summary>
        /// Draws itself with given offset and specific spritebatch.
        /// </summary>
        /// <param name="offset">Offset is specific for containers.</param>
        /// <param name="spriteBatch">Spritebatch to draw with.</param>
        public void Draw(Vector2 offset, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(
                Texture,
                new Rectangle((int)(offset.X + Rectangle.Left), (int)(offset.Y + Rectangle.Top), Rectangle.Width, Rectangle.Height),
                _color);
        }

        /// <summary>
        /// Color of this shape.
        /// </summary>
        public Color Color
        {
            get
            {
                return _color;
            }

            set
            {
                _color = value;
            }
        }
        /// <summary>
        /// Where this shape is defined.
        /// </summary>
        /// <remarks>
        /// Position is defined in this rectangle.
        /// However it's size is not important because it's calculated during initialization.
        /// </remarks>
        public Rectangle Rectangle
        {
            get
            {
                return _rectangle;
            }

            set
            {
                _rectangle = value;
            }
        }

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
            if (overrideBoundings)
            {
                Rectangle = new Rectangle(
                    r.X, 
                    r.Y, 
                    r.Width, 
                    r.Height);
            }

            switch (Alignment)
            {
                case XFrameAlignment.TopLeft:
                    Rectangle = new Rectangle(
                        PaddingLeft,
                        PaddingTop,
                        Rectangle.Width - PaddingLeft - PaddingRight,
                        Rectangle.Height - PaddingTop - PaddingBottom);
                    break;
                case XFrameAlignment.TopCenter:
                    Rectangle = new Rectangle(
                        r.Left + (r.Width / 2) - (Rectangle.Width / 2) + PaddingLeft,
                        PaddingTop,
                        Rectangle.Width - PaddingLeft - PaddingRight,
                        Rectangle.Height - PaddingTop - PaddingBottom);
                    break;
                case XFrameAlignment.TopRight:
                    Rectangle = new Rectangle(
                        r.Right - Rectangle.Width + 1 + PaddingLeft,
                        PaddingTop,
                        Rectangle.Width - PaddingLeft - PaddingRight,
                        Rectangle.Height - PaddingTop - PaddingBottom);
                    break;
                case XFrameAlignment.MiddleLeft:
                    Rectangle = new Rectangle(
                        PaddingLeft,
                        r.Top + (r.Height / 2) - (Rectangle.Height / 2) + PaddingTop,
                        Rectangle.Width - PaddingLeft - PaddingRight,
                        Rectangle.Height - PaddingTop - PaddingBottom);
                    break;
                case XFrameAlignment.MiddleCenter:
                    Rectangle = new Rectangle(
                        r.Left + (r.Width / 2) - (Rectangle.Width / 2) + PaddingLeft,
                        r.Top + (r.Height / 2) - (Rectangle.Height / 2) + PaddingTop,
                        Rectangle.Width - PaddingLeft - PaddingRight,
                        Rectangle.Height - PaddingTop - PaddingBottom);
                    break;
                case XFrameAlignment.MiddleRight:
                    Rectangle = new Rectangle(
                        r.Right - Rectangle.Width + 1 + PaddingLeft,
                        r.Top + (r.Height / 2) - (Rectangle.Height / 2) + PaddingTop,
                        Rectangle.Width - PaddingLeft - PaddingRight,
                        Rectangle.Height - PaddingTop - PaddingBottom);
                    break;
                case XFrameAlignment.BottomLeft:
                    Rectangle = new Rectangle(
                        PaddingLeft,
                        r.Bottom - Rectangle.Height + 1 + PaddingTop,
                        Rectangle.Width - PaddingLeft - PaddingRight,
                        Rectangle.Height - PaddingTop - PaddingBottom);
                    break;
                case XFrameAlignment.BottomCenter:
                    Rectangle = new Rectangle(
                        r.Left + (r.Width / 2) - (Rectangle.Width / 2) + PaddingLeft,
                        r.Bottom - Rectangle.Height + 1 + PaddingTop,
                        Rectangle.Width - PaddingLeft - PaddingRight,
                        Rectangle.Height - PaddingTop - PaddingBottom);
                    break;
                case XFrameAlignment.BottomRight:
                    Rectangle = new Rectangle(
                        r.Right - Rectangle.Width + 1 + PaddingLeft,
                        r.Bottom - Rectangle.Height + 1 + PaddingTop,
                        Rectangle.Width - PaddingLeft - PaddingRight,
                        Rectangle.Height - PaddingTop - PaddingBottom);
                    break;
                case XFrameAlignment.None:
                    Rectangle = new Rectangle(
                        Rectangle.X + PaddingLeft,
                        Rectangle.Y + PaddingTop,
                        Rectangle.Width - PaddingLeft - PaddingRight,
                        Rectangle.Height - PaddingTop - PaddingBottom);
                    break;
                case XFrameAlignment.LeftOnly:
                    Rectangle = new Rectangle(
                        PaddingLeft,
                        Rectangle.Top + PaddingTop,
                        Rectangle.Width - PaddingLeft - PaddingRight,
                        Rectangle.Height - PaddingTop - PaddingBottom);
                    break;
                case XFrameAlignment.RightOnly:
                    Rectangle = new Rectangle(
                        r.Right - Rectangle.Width + 1 + PaddingLeft,
                        Rectangle.Top + PaddingTop,
                        Rectangle.Width - PaddingLeft - PaddingRight,
                        Rectangle.Height - PaddingTop - PaddingBottom);
                    break;
                case XFrameAlignment.BottomOnly:
                     Rectangle = new Rectangle(
                        Rectangle.Left + PaddingLeft,
                        r.Bottom - Rectangle.Height + 1 + PaddingTop,
                        Rectangle.Width - PaddingLeft - PaddingRight,
                        Rectangle.Height - PaddingTop - PaddingBottom);
                    break;
                case XFrameAlignment.TopOnly:
                    Rectangle = new Rectangle(
                        Rectangle.Left + PaddingLeft,
                        PaddingTop,
                        Rectangle.Width - PaddingLeft - PaddingRight,
                        Rectangle.Height - PaddingTop - PaddingBottom);
                    break;
                case XFrameAlignment.MiddleOnly:
                    Rectangle = new Rectangle(
                        Rectangle.Left + PaddingLeft,
                        r.Top + (r.Height / 2) - (Rectangle.Height / 2) + PaddingTop,
                        Rectangle.Width - PaddingLeft - PaddingRight,
                        Rectangle.Height - PaddingTop - PaddingBottom);
                    break;
                case XFrameAlignment.CenterOnly:
                    Rectangle = new Rectangle(
                        r.Left + (r.Width / 2) - (Rectangle.Width / 2) + PaddingLeft,
                        Rectangle.Top + PaddingTop,
                        Rectangle.Width - PaddingLeft - PaddingRight,
                        Rectangle.Height - PaddingTop - PaddingBottom);
                    break;
            }
        }

        /// <summary>
        /// Control of this TextureShape.
        /// </summary>
        public XFrameControl Control { get; set; }

        #endregion
    }
}
