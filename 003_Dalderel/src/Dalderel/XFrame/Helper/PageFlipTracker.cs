/*
 * Tracks the horizontal flipping between the pages of a tabbed panel. The pages stand side by side
 * in a ring; a horizontal drag moves the current page by CurrentPageOffset, and on release (or a
 * flick) the pages slide on to the neighbour the drag points at, or back. FlipToPage slides page by
 * page to the page asked for. OnFlipStarted is raised when a flip begins, OnFlipEnded once the
 * pages have settled with the current page at offset zero.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input.Touch;
using Dalderel.Input;

namespace Dalderel.XFrame.Helper
{
    public class PageFlipTracker
    {
        /// <summary>
        /// Share of the remaining distance the pages slide in each update.
        /// </summary>
        private const float SlideShare = 0.25f;

        private readonly List<int> _pageWidthList = new List<int>();
        private int? _targetPage;
        private bool _dragging;

        public PageFlipTracker()
            : this(0)
        {
        }

        public PageFlipTracker(int page)
        {
            CurrentPage = page;
        }

        public event FlipStarted OnFlipStarted;
        public event FlipEnded OnFlipEnded;

        public List<int> PageWidthList
        {
            get { return _pageWidthList; }
        }

        public int CurrentPage { get; private set; }

        public float CurrentPageOffset { get; private set; }

        public bool InFlip
        {
            get { return _dragging || _targetPage != null; }
        }

        public void Initialize()
        {
            if (CurrentPage >= _pageWidthList.Count)
                CurrentPage = 0;
            CurrentPageOffset = 0;
        }

        public int EffectivePageWidth(int page)
        {
            return _pageWidthList[page];
        }

        public void FlipToPage(int page)
        {
            if (page < 0 || page >= _pageWidthList.Count)
                return;
            StartFlip();
            _targetPage = page;
        }

        public bool HandleInput(XInputState input)
        {
            if (_pageWidthList.Count < 2)
                return false;

            bool handled = false;
            foreach (GestureSample gesture in input.Gestures)
            {
                switch (gesture.GestureType)
                {
                    case GestureType.HorizontalDrag:
                        if (!_dragging)
                        {
                            StartFlip();
                            _dragging = true;
                            _targetPage = null;
                        }
                        CurrentPageOffset = Math.Max(-EffectivePageWidth(CurrentPage),
                                                     Math.Min(EffectivePageWidth(PreviousPage), CurrentPageOffset + gesture.Delta.X));
                        handled = true;
                        break;
                    case GestureType.Flick:
                        if (gesture.Delta.X != 0)
                        {
                            StartFlip();
                            _dragging = false;
                            _targetPage = gesture.Delta.X < 0 ? NextPage : PreviousPage;
                            handled = true;
                        }
                        break;
                    case GestureType.DragComplete:
                        if (_dragging)
                        {
                            _dragging = false;
                            if (CurrentPageOffset < -EffectivePageWidth(CurrentPage) / 2f)
                                _targetPage = NextPage;
                            else if (CurrentPageOffset > EffectivePageWidth(PreviousPage) / 2f)
                                _targetPage = PreviousPage;
                            else
                                _targetPage = CurrentPage;
                            handled = true;
                        }
                        break;
                }
            }
            return handled;
        }

        /// <summary>
        /// Slides the pages one step towards the target page, the shorter way round the ring.
        /// </summary>
        public void Update()
        {
            if (_dragging || _targetPage == null)
                return;

            int count = _pageWidthList.Count;
            int forward = (_targetPage.Value - CurrentPage + count) % count;
            float goal = 0;
            if (forward != 0)
                goal = forward <= count - forward ? -EffectivePageWidth(CurrentPage) : EffectivePageWidth(PreviousPage);

            CurrentPageOffset += (goal - CurrentPageOffset) * SlideShare;
            if (Math.Abs(goal - CurrentPageOffset) >= 1f)
                return;

            CurrentPageOffset = 0;
            if (goal < 0)
                CurrentPage = NextPage;
            else if (goal > 0)
                CurrentPage = PreviousPage;
            else
            {
                _targetPage = null;
                if (OnFlipEnded != null)
                    OnFlipEnded(this);
            }
        }

        private int NextPage
        {
            get { return (CurrentPage + 1) % _pageWidthList.Count; }
        }

        private int PreviousPage
        {
            get { return (CurrentPage + _pageWidthList.Count - 1) % _pageWidthList.Count; }
        }

        private void StartFlip()
        {
            if (!InFlip && OnFlipStarted != null)
                OnFlipStarted(this);
        }
    }
}
