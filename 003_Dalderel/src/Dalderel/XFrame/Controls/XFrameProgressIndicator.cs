/*
 * Draws a progress track with a marker texture that slides between two end points, plus an
 * optional fill strip from the left end to the marker. UpdateSlider turns the track's position,
 * origin, size and rotation into the marker's end points. SliderPosition, a fraction from 0 to 1,
 * interpolates between those points into AbsoluteSliderPosition. Setting Position or SliderTexture
 * reruns UpdateSlider, and so does Initialize. The three Draw overloads only read the stored
 * points.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;

namespace Dalderel.XFrame.Controls
{
    public class XFrameProgressIndicator : Core.XFrameTexture
    {
        public delegate void XFrameSpriteBatchSliderPositionChanged(XFrameProgressIndicator sender);
        public event XFrameSpriteBatchSliderPositionChanged OnSliderPositionChanged;

        /// <summary>
        /// When true, each Draw paints a strip from the left end to the marker in FillColor, using
        /// FillTexture tinted by it when one is set.
        /// </summary>
        bool _fill = true;
        public bool Fill
        {
            get { return _fill; }
            set { _fill = value; }
        }

        Color _fillColor = Color.Yellow;
        public Color FillColor
        {
            get { return _fillColor; }
            set {_fillColor = value; }
        }

        /// <summary>
        /// Fill strip height in pixels; Initialize replaces zero or negative values with the marker
        /// texture's height.
        /// </summary>
        public int FillHeight { get; set; }

        public Texture2D FillTexture { get; set; }

        /// <summary>
        /// Pixel shift added to the strip's X so the fill can sit inside the track's border; under
        /// rotation it also shifts Y.
        /// </summary>
        public int FillOffset = 3;

        /// <summary>
        /// Marker centres at fraction 0 and 1, after rotation; both stay zero until UpdateSlider
        /// has run with both textures present.
        /// </summary>
        public Vector2 LeftSliderPosition { get; protected set; }
        public Vector2 RightSliderPosition { get; protected set; }

        public Vector2 LeftSliderBackgroundPosition { get; protected set; }
        public Vector2 RightSliderBackgroundPosition { get; protected set; }

        protected Vector2 AbsoluteSliderPosition;
        protected Vector2 SliderCenter;

        float _sliderPosition;
        Texture2D _sliderTexture;

        public Texture2D SliderTexture
        {
            get { return _sliderTexture; }
            set
            {
                _sliderTexture = value;
                UpdateSlider();
            }
        }

        public float SliderPosition
        {
            get { return _sliderPosition; }
            set
            {
                // Clamped, so 1.5 is stored as 1 and -0.2 as 0.
                _sliderPosition = MathHelper.Clamp(value, 0.0f, 1.0f);
                // With RightMargin 20 and a bounding box 200 wide the factor is 0.9, so fraction 1
                // stops the marker 90% of the way to the right end; a zero margin skips the
                // division.
                float rightMarginFactor = RightMargin == 0 ? 1 : (1 - (float)RightMargin/(float)BoundingBox.Width);
                // Before UpdateSlider has run both ends are zero, and so is the result; the stored
                // fraction still counts, since UpdateSlider recomputes the marker from it.
                AbsoluteSliderPosition = Vector2.Lerp(LeftSliderPosition, RightSliderPosition, _sliderPosition * rightMarginFactor);
                if (OnSliderPositionChanged != null)
                {
                    OnSliderPositionChanged(this);
                }
            }
        }

        public int RightMargin { get; set; }

        public override Vector2 Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                base.Position = value;
                UpdateSlider();
            }
        }

        public XFrameProgressIndicator()
            : base()
        {

        }

        public XFrameProgressIndicator(Vector2 position)
            : base(position)
        {
        }

        public XFrameProgressIndicator(Vector2 position, Vector2 size)
            : base(position, size)
        {
        }

        /// <summary>
        /// Derives the marker's end points from Position, Origin, box height and marker size,
        /// rotates them with the track, and places the marker for the stored fraction. Does nothing
        /// until both Texture and SliderTexture exist.
        /// </summary>
        private void UpdateSlider()
        {
            if (Texture == null || SliderTexture == null) return;

            // Gap above and below the marker, reused as the inset from the track's ends: a
            // 40-pixel-high box and a 30-pixel marker give 5.
            int verticalOffset = ( BoundingBox.Height - SliderTexture.Height ) / 2;

            // Half the marker size, e.g. (15, 15) for a 30x30 marker; adding it makes the end
            // points marker centres rather than corners.
            SliderCenter = new Vector2(SliderTexture.Width, SliderTexture.Height) / 2.0f;

            // Left end: the track's top-left corner, Position minus Origin, inset by the gap on
            // both axes.
            LeftSliderPosition = Position - Origin + new Vector2(verticalOffset, verticalOffset) + SliderCenter;
            // Right end: Position plus Origin.X, less the marker's height and the gap, at the same
            // vertical inset as the left end.
            RightSliderPosition = Position + new Vector2((Origin.X - SliderTexture.Height) - verticalOffset, -Origin.Y + verticalOffset) + SliderCenter;

            LeftSliderBackgroundPosition = LeftSliderPosition;
            RightSliderBackgroundPosition = RightSliderPosition;

            // Turns both ends by Rotation radians about their midpoint: at π/2 a left end 50
            // pixels left of the midpoint ends up 50 pixels above it.
            if (Rotation != 0)
            {
                Vector2 center = LeftSliderPosition * 0.5f + RightSliderPosition * 0.5f;
                LeftSliderPosition -= center;
                LeftSliderPosition = new Vector2((float)(LeftSliderPosition.X * Math.Cos(Rotation) - LeftSliderPosition.Y * Math.Sin(Rotation)),
                                                 (float)(LeftSliderPosition.Y * Math.Cos(Rotation) + LeftSliderPosition.X * Math.Sin(Rotation)));
                LeftSliderPosition += center;

                LeftSliderBackgroundPosition = new Vector2((float)(LeftSliderBackgroundPosition.X * Math.Cos(Rotation) - LeftSliderBackgroundPosition.Y * Math.Sin(Rotation)),
                                                          (float)(LeftSliderBackgroundPosition.Y * Math.Cos(Rotation) + LeftSliderBackgroundPosition.X * Math.Sin(Rotation)));

                RightSliderPosition -= center;
                RightSliderPosition = new Vector2((float)(RightSliderPosition.X * Math.Cos(Rotation) - RightSliderPosition.Y * Math.Sin(Rotation)),
                                                 (float)(RightSliderPosition.Y * Math.Cos(Rotation) + RightSliderPosition.X * Math.Sin(Rotation)));
                RightSliderPosition += center;

                RightSliderBackgroundPosition = new Vector2((float)(RightSliderBackgroundPosition.X * Math.Cos(Rotation) - RightSliderBackgroundPosition.Y * Math.Sin(Rotation)),
                                                          (float)(RightSliderBackgroundPosition.Y * Math.Cos(Rotation) + RightSliderBackgroundPosition.X * Math.Sin(Rotation)));
            }

            // Places the marker for the stored fraction, scaled by the right-margin factor as in
            // SliderPosition; with no margin, 0.25 puts it a quarter of the way from left to right.
            float rightMarginFactor = RightMargin == 0 ? 1 : (1 - (float)RightMargin/(float)BoundingBox.Width);
            AbsoluteSliderPosition = Vector2.Lerp(LeftSliderPosition, RightSliderPosition, _sliderPosition * rightMarginFactor);
        }

        /// <summary>
        /// Uses Texture2 of this control's loading parameters as the marker and Texture3 as the
        /// fill when Texture2 is set; otherwise the scene's blank texture becomes the marker.
        /// </summary>
        public override void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            base.Initialize(scene, loadingParameters);
            
            // Failures, such as parameters of another type failing the cast, are written to the
            // console in red and not rethrown.
            try
            {
                if (loadingParameters.ContainsKey(this) && ((XTextureLoadingParameters)loadingParameters[this]).Texture2 != null)
                {

                    // Set through the field rather than the setter, so UpdateSlider runs only
                    // once, below.
                    _sliderTexture = ((XTextureLoadingParameters)loadingParameters[this]).Texture2;
                   
                    FillTexture = ((XTextureLoadingParameters)loadingParameters[this]).Texture3;
                }
                else
                {
                    _sliderTexture = Scene.Game.BlankTexture;
                }

                if (FillHeight <= 0) FillHeight = _sliderTexture.Height;

                UpdateSlider();
            }
            catch (Exception e)
            {
                XConsole.GetConsoleInstance().WriteLine(e.Message, Color.Red);
            }
        }


        /// <summary>
        /// Draws the fill and the marker into the scene's SpriteBatch without calling Begin or End,
        /// so a batch must already be open.
        /// </summary>
        public override void Draw()
        {
            base.Draw();

            if (Fill)
            {
                // Runs from the left end to the marker centre plus one pixel: ends at X 100 and
                // 160 give 61.
                int width = (int)(AbsoluteSliderPosition.X - LeftSliderPosition.X) + 1;
                int halfSize = SliderTexture.Width / 2;

                // With those numbers, a 30-wide marker and FillOffset 3, X is 100 + 30 - 15 + 3 =
                // 118. At Rotation 0 the sine term is zero, so Y lies midway between the left end
                // and the marker.
                Rectangle fillRectangle = new Rectangle((int)(LeftSliderPosition.X + width / 2 - halfSize + FillOffset),
                                                        (int)(((LeftSliderPosition.Y + AbsoluteSliderPosition.Y) / 2 - (halfSize - FillOffset)*Math.Sin(Rotation))),
                                                        width,
                                                        FillHeight);

                if (FillTexture != null)
                {
                    Scene.Game.SpriteBatch.Draw(
                       FillTexture,
                       fillRectangle,
                       FillTexture.Bounds,
                       FillColor,
                       Rotation,
                       new Vector2(FillTexture.Width / 2, FillTexture.Height / 2),
                       SpriteEffects.None,
                       0.0f
                       );
                }
                else
                {
                    Scene.Game.SpriteBatch.Draw(
                      Scene.Game.BlankTexture,
                      fillRectangle,
                      Scene.Game.BlankTexture.Bounds,
                      FillColor,
                      Rotation,
                      new Vector2(0.5f, 0.5f),
                      SpriteEffects.None,
                      0.0f
                      );
                }
            }
              

            // Using SliderCenter as the origin centres the texture on the marker point and turns
            // it about its middle.
            Scene.Game.SpriteBatch.Draw(
                SliderTexture,
                new Rectangle(
                  (int)AbsoluteSliderPosition.X,
                  (int)AbsoluteSliderPosition.Y,
                  SliderTexture.Width,
                  SliderTexture.Height),
                SliderTexture.Bounds,
                _color,
                Rotation,
                SliderCenter,
                SpriteEffects.None,
                0.0f
                );
        }

        /// <summary>
        /// Same as Draw(), with offset added to the drawn coordinates; the stored points stay
        /// unchanged.
        /// </summary>
        public override void Draw(Vector2 offset)
        {
            base.Draw(offset);

            if (Fill)
            {
                int width = (int)(AbsoluteSliderPosition.X - LeftSliderPosition.X) + 1;
                int halfSize = SliderTexture.Width / 2;

                Rectangle fillRectangle = new Rectangle((int)(LeftSliderPosition.X + width / 2 - halfSize + FillOffset) + (int)offset.X,
                                                        (int)(((LeftSliderPosition.Y + AbsoluteSliderPosition.Y) / 2 - (halfSize - FillOffset)*Math.Sin(Rotation))) + (int)offset.Y,
                                                        width,
                                                        FillHeight);

                if (FillTexture != null)
                {
                    Scene.Game.SpriteBatch.Draw(
                       FillTexture,
                       fillRectangle,
                       FillTexture.Bounds,
                       FillColor,
                       Rotation,
                       new Vector2(FillTexture.Width / 2, FillTexture.Height / 2),
                       SpriteEffects.None,
                       0.0f
                       );
                }
                else
                {
                    Scene.Game.SpriteBatch.Draw(
                      Scene.Game.BlankTexture,
                      fillRectangle,
                      Scene.Game.BlankTexture.Bounds,
                      FillColor,
                      Rotation,
                      new Vector2(0.5f, 0.5f),
                      SpriteEffects.None,
                      0.0f
                      );
                }
            }

            Scene.Game.SpriteBatch.Draw(
                 SliderTexture,
                 new Rectangle(
                   (int)(AbsoluteSliderPosition.X + offset.X),
                   (int)(AbsoluteSliderPosition.Y + offset.Y),
                   SliderTexture.Width,
                   SliderTexture.Height),
                 SliderTexture.Bounds,
                 _color,
                 Rotation,
                 SliderCenter,
                 SpriteEffects.None,
                 0.0f
                 );
        }

        /// <summary>
        /// Same layout as Draw(), but wraps the fill and the marker in its own Begin and End, so no
        /// batch may be open when it is called.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            Scene.Game.SpriteBatch.Begin();

            if (Fill)
            {
                int width = (int)(AbsoluteSliderPosition.X - LeftSliderPosition.X) + 1;
                int halfSize = SliderTexture.Width / 2;

                Rectangle fillRectangle = new Rectangle((int)(LeftSliderPosition.X + width / 2 - halfSize + FillOffset),
                                                        (int)(((LeftSliderPosition.Y + AbsoluteSliderPosition.Y) / 2 - (halfSize - FillOffset) * Math.Sin(Rotation))),
                                                        width,
                                                        FillHeight);

                if (FillTexture != null)
                {
                    Scene.Game.SpriteBatch.Draw(
                       FillTexture,
                       fillRectangle,
                       FillTexture.Bounds,
                       FillColor,
                       Rotation,
                       new Vector2(FillTexture.Width / 2, FillTexture.Height / 2),
                       SpriteEffects.None,
                       0.0f
                       );
                }
                else
                {
                    Scene.Game.SpriteBatch.Draw(
                      Scene.Game.BlankTexture,
                      fillRectangle,
                      Scene.Game.BlankTexture.Bounds,
                      FillColor,
                      Rotation,
                      new Vector2(0.5f, 0.5f),
                      SpriteEffects.None,
                      0.0f
                      );
                }
            }



            Scene.Game.SpriteBatch.Draw(
                SliderTexture,
                new Rectangle(
                  (int)AbsoluteSliderPosition.X,
                  (int)AbsoluteSliderPosition.Y,
                  SliderTexture.Width,
                  SliderTexture.Height),
                SliderTexture.Bounds,
                _color,
                Rotation,
                SliderCenter,
                SpriteEffects.None,
                0.0f
                );

            Scene.Game.SpriteBatch.End();
        }
    }
}
