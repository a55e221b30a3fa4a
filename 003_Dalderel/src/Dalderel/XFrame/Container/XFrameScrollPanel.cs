/*
 * Turns child controls into a touch-scrollable area with momentum, spring-back at the edges and a
 * fading vertical scrollbar. HandleInput starts or ends a drag from the first touch and stores
 * that touch. Update then turns the touch movement into a per-frame speed, decays the speed and
 * applies it to ScrollOffset. Once released, Update pulls the offset back inside the limits that
 * UpdateCanvas computed. Draw renders every visible child shifted by ScrollOffset, then the
 * scrollbar. HandleInput passes the opposite shift to children, so hit tests line up with what was
 * drawn.
 */
using System.Collections.Generic;
using BEPUphysics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.Input;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Core;

namespace Dalderel.XFrame.Container
{
    public class XFrameScrollPanel : XFrameContainer
    {
        bool _active = true;
        private bool _autoScroll = true;

        private bool _dragging;

        /// <summary>
        /// Per-frame multiplier on the scroll speed: at 0.95 a released flick keeps 95% of its
        /// speed each frame. Update clamps it to [-1, 1].
        /// </summary>
        private float _decreasingAcceleration = 0.95f;
        private float _lastX;
        private float _lastY;
        private bool _scrollVertical;

        Vector2 _scrollOffset = Vector2.Zero;

        private float _speedX;
        private float _speedY;

        private Color _scrollbarColor = Color.Gray*0.75f;

        private int _scrollbarPadding = 5;
        private int _scrollbarWidth = 5;
        private bool _scrollbarVisible = true;

        private TouchLocation _touchLocation;

        /// <summary>
        /// Limits for ScrollOffset. They are set only by the UpdateCanvas overloads, so call one
        /// again after children move or change size.
        /// </summary>
        private float maxX;
        private float maxY;

        private float minX;
        private float minY;

        /// <summary>
        /// Working copy of the clamped decay factor; it is rewritten at the start of each use in
        /// Update.
        /// </summary>
        private float t;


        public Vector2 ScrollOffset
        {
            get { return _scrollOffset; }
            set { _scrollOffset = value; }
        }

        public bool ScrollHorizontal { get; set; }

        public bool ScrollVertical
        {
            get { return _scrollVertical; }
            set { _scrollVertical = value; }
        }

        public bool AutoScroll
        {
            get { return _autoScroll; }
            // Unlike UpdateCanvas, this turns scrolling on for an axis whenever its offset range
            // is positive, and it does so even when the value being set is false.
            set
            {
                _autoScroll = value;
                ScrollHorizontal = ((this.maxX - this.minX) > 0);
                ScrollVertical = ((this.maxY - this.minY) > 0);
            }
        }

        public float DecreasingAcceleration
        {
            get { return _decreasingAcceleration; }
            set { _decreasingAcceleration = value; }
        }

        public XFrameScrollPanel()
        {
        }

        public XFrameScrollPanel(Rectangle rectangle)
            : base(rectangle)
        {
        }

        /// <summary>
        /// Scrollbar opacity; Draw multiplies the colour by it. It is set to 1 while dragging and
        /// falls by 1% per frame afterwards, which fades the bar out.
        /// </summary>
        public float ScrollbarAlpha;

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            ScrollbarAlpha *= 0.99f;

            // While dragging, the speed is the finger's movement since the last frame. Because the
            // offset is reduced by the speed, a finger moving down 10 px gives speed -10 and moves
            // the content down.
            if (_dragging)
            {
                ScrollbarAlpha = 1;

                _speedX = _lastX - _touchLocation.Position.X;
                _lastX = _touchLocation.Position.X;
                _speedY = _lastY - _touchLocation.Position.Y;
                _lastY = _touchLocation.Position.Y;
            }
            else
            {
                // After release, an offset outside [minX, maxX] is pulled back. When the speed
                // still heads further out, it is braked by 2% of the overshoot. Otherwise the
                // speed is set to 10% of the overshoot toward the limit. Example: offset -110 with
                // minX -100 gives speed -1, which is 0.95 after decay, so the offset becomes
                // -109.05.
                if (_scrollOffset.X < this.minX)
                {
                    if (_speedX > 0)
                    {
                        this._speedX -= (minX - _scrollOffset.X)*0.02f;
                    }
                    else
                    {
                        this._speedX = (this._scrollOffset.X -this.minX) * 0.1f;
                    }
                }
                else if (this.maxX < this._scrollOffset.X)
                {
                    if (this._speedX < 0)
                    {
                        this._speedX -= (this.maxX - this._scrollOffset.X) * 0.02f;
                    }
                    else
                    {
                        this._speedX = (this._scrollOffset.X - this.maxX) * 0.1f;
                    }
                }

                if (_scrollOffset.Y < this.minY)
                {
                    if (_speedY > 0)
                    {
                        this._speedY -= (minY - _scrollOffset.Y)*0.02f;
                    }
                    else
                    {
                        this._speedY = (this._scrollOffset.Y - this.minY) * 0.1f;
                    }
                }
                else if (this.maxY < this._scrollOffset.Y)
                {
                    if (this._speedY < 0)
                    {
                        this._speedY -= (this.maxY - this._scrollOffset.Y) * 0.02f;
                    }
                    else
                    {
                        this._speedY = (this._scrollOffset.Y - this.maxY) * 0.1f;
                    }
                }
            }

            // Decay applies in every state. While dragging this means the content follows the
            // finger at 95% of its movement. Speed keeps being tracked on an axis whose scrolling
            // is off, but it is not applied there.
            t = (float) _decreasingAcceleration;
            if (t < -1) t = -1;
            if (t > 1) t = 1;

            this._speedX *= t;
            if (ScrollHorizontal)
                this._scrollOffset.X -= this._speedX;

            this._speedY *= t;
            if (_scrollVertical)
                this._scrollOffset.Y -= this._speedY;
        }

        public Texture2D ScrollbarTexture { get; set; }
        public Texture2D ScrollbarCornerTexture { get; set; }
        /// <summary>
        /// The scrollbar textures come from this panel's texture loading parameters when they are
        /// present, and the bar width follows the main texture. Otherwise both textures are the
        /// game's blank texture.
        /// </summary>
        public override void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            base.Initialize(scene, loadingParameters);

            if (loadingParameters.ContainsKey(this) && loadingParameters[this] is XTextureLoadingParameters)
            {
                ScrollbarTexture = (loadingParameters[this] as XTextureLoadingParameters).Texture;
                ScrollbarCornerTexture = (loadingParameters[this] as XTextureLoadingParameters).Texture2;
                _scrollbarWidth = ScrollbarTexture.Width;
            }
            else
            {
                ScrollbarTexture = scene.Game.BlankTexture;
                ScrollbarCornerTexture = scene.Game.BlankTexture;
            }

            // Sets the initial scroll limits from the children's bounding boxes as they stand at
            // this point.
            UpdateCanvas();
        }

        /// <summary>
        /// Measures the union of all child bounding boxes, always including the origin because the
        /// extents start at 0. Any exception is written to the console in red instead of being
        /// thrown.
        /// </summary>
        public void UpdateCanvas()
        {
            try
            {
                float minY = 0;
                float maxY = 0;

                float minX = 0;
                float maxX = 0;

                // With no children the extent stays 0 to 0.
                foreach (var control in XFrameControls)
                {
                    minY = MathHelper.Min(minY, control.BoundingBox.Top);
                    minX = MathHelper.Min(minX, control.BoundingBox.Left);

                    maxY = MathHelper.Max(maxY, control.BoundingBox.Bottom);
                    maxX = MathHelper.Max(maxX, control.BoundingBox.Right);
                }

                // For unknown reason, maximum X & Y are reversed of Minimum X & Y
                this.minY = -maxY + (Crop ? 0 : Rectangle.Top) + Rectangle.Height;
                // Example with Crop on and a height of 480: children spanning Y 0 to 1000 give
                // minY -520 and maxY 0. The offset can then move the content up by at most 520 px.
                this.maxY = -minY + (Crop ? 0 : Rectangle.Top);

                this.minX = -maxX + (Crop ? 0 : Rectangle.Left) + Rectangle.Width;
                this.maxX = -minX + (Crop ? 0 : Rectangle.Left);

                // The comparisons use the local content extents, so scrolling is on only when the
                // content is larger than the panel on that axis.
                if (AutoScroll)
                {
                    ScrollHorizontal = ((maxX - minX) > this.Rectangle.Width);
                    ScrollVertical = ((maxY - minY) > this.Rectangle.Height);
                }
            }
            catch (System.Exception e)
            {

                XConsole.GetConsoleInstance().WriteLine(e.Message, Color.Red);
            }
        }

        /// <summary>
        /// Same limit computation, but it takes the given rectangle as the content extent and
        /// ignores the children.
        /// </summary>
        public void UpdateCanvas(Rectangle rectangle)
        {
            try
            {
                float minY = rectangle.Y;
                float maxY = rectangle.Y + rectangle.Height;

                float minX = rectangle.X;
                float maxX = rectangle.X + rectangle.Width;

                this.minY = -maxY + (Crop ? 0 : Rectangle.Top) + Rectangle.Height;
                this.maxY = -minY + (Crop ? 0 : Rectangle.Top);

                this.minX = -maxX + (Crop ? 0 : Rectangle.Left) + Rectangle.Width;
                this.maxX = -minX + (Crop ? 0 : Rectangle.Left);

                if (AutoScroll)
                {
                    ScrollHorizontal = ((maxX - minX) > this.Rectangle.Width);
                    ScrollVertical = ((maxY - minY) > this.Rectangle.Height);
                }

            }
            catch (System.Exception e)
            {

                XConsole.GetConsoleInstance().WriteLine(e.Message, Color.Red);
            }
        }

        /// <summary>
        /// Draws inside CropViewPort when Crop is set and restores the caller's viewport
        /// afterwards. It opens its own SpriteBatch, so children draw through their offset overload
        /// without opening one themselves.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            Viewport originalViewport = Scene.Game.GraphicsDevice.Viewport;
            if(Crop)
                Scene.Game.GraphicsDevice.Viewport = CropViewPort;

            Scene.Game.SpriteBatch.Begin();
            for (int i = 0; i < XFrameControls.Count; i++)
            {
                IXFrameControl control = XFrameControls[i];
                if (control.Visible)
                {
                    control.Draw(ScrollOffset);
                }
            }
            if (ScrollbarVisible)
            {
                GetScrollbarRectangles();
                // The bar fades with both ScrollbarAlpha and the scene transition. The lower cap
                // reuses the corner texture flipped vertically.
                Scene.Game.SpriteBatch.Draw(ScrollbarTexture, _scrollbarRectangle, ScrollbarColor*ScrollbarAlpha*Scene.TransitionAlpha);
                Scene.Game.SpriteBatch.Draw(ScrollbarCornerTexture, _scrollbarUpperCornerRectangle, ScrollbarColor * ScrollbarAlpha * Scene.TransitionAlpha);
                Scene.Game.SpriteBatch.Draw(ScrollbarCornerTexture, _scrollbarLowerCornerRectangle, null, ScrollbarColor * ScrollbarAlpha * Scene.TransitionAlpha, 0, Vector2.Zero, SpriteEffects.FlipVertically, 0);
            }
            Scene.Game.SpriteBatch.End();

            if (Crop)
                Scene.Game.GraphicsDevice.Viewport = originalViewport;
        }

        public bool ScrollbarVisible
        {
            get { return _scrollbarVisible; }
            set { _scrollbarVisible = value; }
        }
        public Color ScrollbarColor
        {
            get { return _scrollbarColor; }
            set { _scrollbarColor = value; }
        }
        public int ScrollbarPadding
        {
            get { return _scrollbarPadding; }
            set { _scrollbarPadding = value; }
        }

        public int ScrollbarWidth
        {
            get { return _scrollbarWidth; }
            set { _scrollbarWidth = value; }
        }

        private Rectangle _scrollbarRectangle;
        private Rectangle _scrollbarUpperCornerRectangle;
        private Rectangle _scrollbarLowerCornerRectangle;

        /// <summary>
        /// Lays out the bar body between two cap pieces along the right edge. The edge is
        /// CropViewPort's width when cropped, or 800 px otherwise, and the height is the viewport's
        /// or 480 px. With no vertical range, all three rectangles are empty.
        /// </summary>
        private void GetScrollbarRectangles()
        {
            int heightCrop = Crop? CropViewPort.Height : 480;
            //calculate max bar length
            float scrollableHeight = maxY - minY;
            if (scrollableHeight <= 0)
            {
                _scrollbarRectangle = _scrollbarUpperCornerRectangle = _scrollbarLowerCornerRectangle = Rectangle.Empty;
                return;
            }
            // Bar length is viewHeight² / range, but never less than the two caps plus 1 px.
            // Example: 480² / 960 = 240.
            int barLength = System.Math.Max((int)(heightCrop / (scrollableHeight / heightCrop)), ScrollbarCornerTexture.Height * 2 + 1);
            //calculate offset for center
            float barTopDistance = 1 / scrollableHeight * (ScrollOffset.Y * -1);
            // The bar's centre sits at the scrolled fraction of the view height. Example: offset
            // -480 over a range of 960 is 0.5, giving 240 - 120 = 120 for the bar top.
            int offsetForCenter = (int)(heightCrop * barTopDistance) - barLength / 2;

            int leftPadding = (Crop? CropViewPort.Width : 800) - ScrollbarPadding - ScrollbarWidth;

            //calculate offsets
            int barY = offsetForCenter;

            _scrollbarRectangle = new Rectangle(leftPadding, barY + ScrollbarCornerTexture.Height, ScrollbarWidth, barLength - ScrollbarCornerTexture.Height * 2);
            _scrollbarUpperCornerRectangle = new Rectangle(leftPadding, barY, ScrollbarWidth, ScrollbarCornerTexture.Height);
            _scrollbarLowerCornerRectangle = new Rectangle(leftPadding, _scrollbarRectangle.Y + _scrollbarRectangle.Height, ScrollbarWidth, ScrollbarCornerTexture.Height);
        }

        
        /// <summary>
        /// Children with InputActive get input first, shifted by the inverse scroll offset and the
        /// crop origin. The first one that returns true stops the loop. The panel always returns
        /// false, so its own drag handling never consumes input.
        /// </summary>
        public override bool HandleInput(XInputState input)
        {
            for (int i = 0; i < XFrameInteractiveControls.Count; i++)
            {
                IXFrameInteractiveControl control = XFrameInteractiveControls[i];
                if (control.InputActive)
                {
                    if (
                        control.HandleInput(input,
                            (-1 * ScrollOffset) -
                                (Crop ? new Vector2(CropViewPort.X, CropViewPort.Y) : Vector2.Zero)
                        //only needed when cropped, but okay for touch purposes
                        ))
                        break;
                }
            }


            // Only the first touch is used. A press inside Rectangle starts a drag and resets the
            // last position, so the first drag frame has zero speed. A release anywhere ends the
            // drag.
            if (Scene.InputState.CurrentTouchCollection.Count > 0)
            {
                _touchLocation = Scene.InputState.CurrentTouchCollection[0];
                if (_touchLocation.State == TouchLocationState.Pressed &&
                    Rectangle.Contains(new Point((int) _touchLocation.Position.X, (int) _touchLocation.Position.Y)))
                {
                    _dragging = true;
                    _lastX = _touchLocation.Position.X;
                    _lastY = _touchLocation.Position.Y;
                }
                else if (_touchLocation.State == TouchLocationState.Released)
                {
                    _dragging = false;
                }
            }

            return false;
        }
    }
}
