/*
 * Shows its children as horizontally flipping pages, with a PageFlipTracker owning the current
 * page index and the swipe offset. Each constructor asks for the Flick, DragComplete and
 * HorizontalDrag gestures the tracker needs. Initialize passes each page's width to the tracker in
 * child order. Update advances the tracker every frame. HandleInput gives the tracker first claim
 * on input and otherwise forwards input to the current page when no flip is in progress. Draw
 * places the current page at the tracker's offset and, during a swipe, the neighbouring page that
 * slides into view, wrapping around at either end.
 */
using System;
using Microsoft.Xna.Framework;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.Input;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Helper;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Graphics;


namespace Dalderel.XFrame.Container
{
    public class XFrameTabbedPanel : XFrameContainer
    {
        public readonly PageFlipTracker Tracker;

        public XFrameTabbedPanel()
        {
            GesturesNeeded |= GestureType.Flick | GestureType.DragComplete | GestureType.HorizontalDrag;
            Tracker = new PageFlipTracker();
        }

        public XFrameTabbedPanel(Rectangle rectangle) : base(rectangle)
        {
            GesturesNeeded |= GestureType.Flick | GestureType.DragComplete | GestureType.HorizontalDrag;
            Tracker = new PageFlipTracker();
        }

        public XFrameTabbedPanel(int page)
        {
            GesturesNeeded |= GestureType.Flick | GestureType.DragComplete | GestureType.HorizontalDrag;
            Tracker = new PageFlipTracker(page);
        }

        public XFrameTabbedPanel(Rectangle rectangle, int page)
            : base(rectangle)
        {
            GesturesNeeded |= GestureType.Flick | GestureType.DragComplete | GestureType.HorizontalDrag;
            Tracker = new PageFlipTracker(page);
        }

        /// <summary>
        /// Looks a child up by reference and returns its position in XFrameControls, or -1 when it
        /// is not a child.
        /// </summary>
        public int GetIndex(IXFrameControl control)
        {
            for (int i = 0; i < XFrameControls.Count; i++)
            {
                if (control == XFrameControls[i])
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Gets the tabbed panel's active page.
        /// </summary>
        public IXFrameControl CurrentPage
        {
            // Returns null when the tracker's index is at or past the number of children.
            get { return Tracker.CurrentPage < XFrameControls.Count ? XFrameControls[Tracker.CurrentPage] : null; }
        }

        public override bool HandleInput(XInputState input)
        {
            if (Tracker.HandleInput(input))
            {
                return true;
            }

            // Input reaches the page only between flips, and only if the page implements
            // IXInputHandler.
            if (!Tracker.InFlip && XFrameControls[Tracker.CurrentPage] is IXInputHandler)
            {
                if ((XFrameControls[Tracker.CurrentPage] as IXInputHandler).HandleInput(input))
                    return true;
            }

            return false;
        }

        public override void Initialize(XScene scene, System.Collections.Generic.Dictionary<IXEntity, Dalderel.LoadingParameters.IXLoadingParameters> loadingParameters)
        {
            base.Initialize(scene, loadingParameters);

            for (int i = 0; i < XFrameControls.Count; i++)
            {
                IXFrameControl control = XFrameControls[i];
                // The width list is filled in child order, so page i in the tracker is
                // XFrameControls[i].
                Tracker.PageWidthList.Insert(i, control.BoundingBox.Width);
            }
            Tracker.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            Tracker.Update();
        }

        public override void Draw(GameTime gameTime)
        {
            Viewport originalViewport = Scene.Game.GraphicsDevice.Viewport;
            if (Crop)
                Scene.Game.GraphicsDevice.Viewport = CropViewPort;

            Scene.Game.SpriteBatch.Begin();
            // A single page is drawn without the tracker's offset. The batch and viewport are
            // still closed out before the early return.
            if (XFrameControls.Count == 1)
            {
                XFrameControls[0].Draw();
                Scene.Game.SpriteBatch.End();
                if (Crop)
                    Scene.Game.GraphicsDevice.Viewport = originalViewport;
                return;
            }

            XFrameControls[Tracker.CurrentPage].Draw(new Vector2(Tracker.CurrentPageOffset, 0));

            if (Tracker.CurrentPageOffset > 0)
            {
                // Adding Count before the modulo keeps the index non-negative. With 3 pages and
                // page 0 current, the previous page is 2, drawn to the left of the current one.
                int previousPage = (Tracker.CurrentPage + XFrameControls.Count - 1)%XFrameControls.Count;
                XFrameControls[previousPage].Draw(new Vector2(Tracker.CurrentPageOffset - Tracker.EffectivePageWidth(previousPage), 0));
            }

            // The next page, wrapping to 0 after the last, is drawn only when the current page's
            // right edge is inside the panel width.
            if (Tracker.CurrentPageOffset + XFrameControls[Tracker.CurrentPage].BoundingBox.Width < Rectangle.Width)
            {
                int nextPage = ((Tracker.CurrentPage + 1) % XFrameControls.Count);
                XFrameControls[nextPage].Draw(new Vector2(Tracker.CurrentPageOffset+ Tracker.EffectivePageWidth(Tracker.CurrentPage), 0));
            }
            Scene.Game.SpriteBatch.End();

            if (Crop)
                Scene.Game.GraphicsDevice.Viewport = originalViewport;
        }
    }
}
