/*
 * Text control that keeps its measured size, its alignment origin and its bounding box in step
 * with the current text and font. The Alignment and Font setters reassign Text to itself. The Text
 * setter measures the string, derives the origin from the alignment whenever a font is present,
 * then refreshes the bounding box. Initialize picks the font from the loading parameters or the
 * game's default, so text set in a constructor is only measured once a font arrives. The offset
 * and parameterless Draw overloads expect an already begun sprite batch, while the GameTime
 * overload brackets its own Begin and End.
 */
using System;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Helper;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;


namespace Dalderel.XFrame.Core
{
    public class XFrameText: XFrameControl
    {
        private Vector2 _origin = Vector2.Zero;
        private string _text = "Dalderel - XFrame";
        private Helper.XFrameAlignment _alignment;
        private SpriteFont _font;
        private Vector2 _size;

        public Helper.XFrameAlignment Alignment
        {
            
            get
            {
                return _alignment;
            }
            set
            {
                _alignment = value;
                Text = Text;
            }
        }
        public SpriteFont Font
        {
            get { return _font; }
            set
            {
                _font = value;
                Text = Text;

                
            }
        }
        public Vector2 Origin
        {
            get { return _origin; }
            set
            {
                _origin = value;
                UpdateBoundingBox();
            }
        }

        public Vector2 Size
        {
            get { return _size; }
            private set { _size = value; }
        }

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
                // Without a font nothing is measured, so Size and Origin keep their previous
                // values and only the bounding box is recomputed.
                if (Font != null)
                {
                    _size = Font.MeasureString(Text);
                    // The origin is the measured size scaled per axis: for a 100 by 20 string,
                    // Center gives (50, 10), LeftMiddle (0, 10) and BottomRight (100, 20).
                    switch (_alignment)
                    {
                        case Helper.XFrameAlignment.Center:
                            _origin = _size * 0.5f;
                            break;
                        case Helper.XFrameAlignment.RightMiddle:
                            _origin = _size * new Vector2(1f, 0.5f);
                            break;
                        case Helper.XFrameAlignment.LeftMiddle:
                            _origin = _size * new Vector2(0f, 0.5f);
                            break;
                        case Helper.XFrameAlignment.Bottom:
                            _origin = _size * new Vector2(0.5f, 1f);
                            break;
                        case Helper.XFrameAlignment.BottomLeft:
                            _origin = _size * new Vector2(0f, 1f);
                            break;
                        case Helper.XFrameAlignment.BottomRight:
                            _origin = _size * new Vector2(1f, 1f);
                            break;
                        // Any alignment not listed here throws once a font is set, including when
                        // the Alignment or Font setters reassign the text.
                        default: throw new Exception("unsupported alignment");
                    }
                }
                UpdateBoundingBox();
            }
        }
        public XFrameText(string text)
        {
            Text = text;

        }

        public XFrameText(string text, Vector2 position)
        {
            Text = text;
            Position = position;
        }

        public override void UpdateBoundingBox()
        {
            // The box starts at position minus origin: position (50, 200) with origin (0, 10) and
            // size 100 by 20 gives a rectangle at (50, 190), 100 wide and 20 high.
            BoundingBox = new Rectangle((int) (Position.X - Origin.X), (int) (Position.Y - Origin.Y),(int) Size.X, (int) Size.Y);
        }

        public override void Initialize(XScene scene, System.Collections.Generic.Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            Scene = scene;
            Font = scene.Game.Font;
            // If the entry for this instance is not a text loading parameter, the cast throws. The
            // message goes to the console and base.Initialize still runs.
            try
            {
                if (loadingParameters.ContainsKey(this))
                {
                    Font = ((XSpriteBatchTextLoadingParameters)loadingParameters[this]).SpriteFont;
                }
                else
                {
                    Font = scene.Game.Font;
                }
                UpdateBoundingBox();
                Text = Text;
                SpriteBatch = scene.Game.SpriteBatch;

            }
            catch (Exception e)
            {
                Dalderel.Core.Debug.XConsole.GetConsoleInstance().WriteLine(e.Message, Color.Red);
            }
            base.Initialize(scene, loadingParameters);
        }
        public override void Draw(Vector2 offset)
        {
            // The caller must have begun the sprite batch; the offset shifts only where the text
            // is drawn, not the bounding box.
            SpriteBatch.DrawString(Font, Text, Position + offset, _color, Rotation, Origin, Scale, SpriteEffects, 0);

        }
        public override void Draw()
        {
            
            SpriteBatch.DrawString(Font, Text, Position, _color, Rotation, Origin, Scale, SpriteEffects, 0);
        }

        public override void Draw(Microsoft.Xna.Framework.GameTime gameTime)
        {
           SpriteBatch.Begin();
           SpriteBatch.DrawString(Font, Text, Position, _color, Rotation, Origin, Scale, SpriteEffects, 0);
           SpriteBatch.End();
        }

    }
}
