/*
 * Shows short floating text messages from a fixed pool of text controls. Build loads a fade curve
 * and creates the pool, giving each text a curve animator for its colour and a second animator for
 * position, rotation and scale, and queues the text as free. Show takes the next free text and
 * starts both animators for 1.5 seconds. The text goes back to the queue only when the curve
 * animator reports its end, so no more than MAX_ELEMENTS messages are on screen at once.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Dalderel.Animation;
using Dalderel.Animation.Animators;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Core;

namespace TallaNia.UI.Controls
{
    public  class ActionLabel : IXEntityFactory
    {
        /// <summary>
        /// Size of the pool; a Show call made while all of these are still animating is dropped,
        /// not queued for later.
        /// </summary>
        public const int MAX_ELEMENTS = 10;
        private readonly Dictionary<XFrameText, XFrameControlCurveAnimator> _curveAnimators = new Dictionary<XFrameText, XFrameControlCurveAnimator>();
        /// <summary>
        /// Free texts, in the order they became free; it stays empty until Build runs, so Show
        /// before Build does nothing.
        /// </summary>
        private readonly Queue<XFrameText> _items = new Queue<XFrameText>();
        private readonly Dictionary<XFrameText, XFrameControlAnimator> _linearAnimators = new Dictionary<XFrameText, XFrameControlAnimator>();
        private readonly Random _random = new Random();
        /// <summary>
        /// Centre of an 800 by 480 area, (400, 240), where each message is placed first.
        /// </summary>
        private Vector2 _origin = new Vector2(800*0.5f, 480*0.5f);
        /// <summary>
        /// Spread of the random end positions: (680, 408) by default, so a message ends at most 340
        /// pixels across and 204 pixels up or down from Origin.
        /// </summary>
        private Vector2 _originOffset = new Vector2(800, 480) * 0.85f;
        private bool _visible = true;

        #region Properties
        public Vector2 Origin
        {
            get { return _origin; }
            set { _origin = value; }
        }

        public Vector2 OriginOffset
        {
            get { return _originOffset; }
            set { _originOffset = value; }
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        #endregion

        #region Methods
        #region IXEntityFactory Members

        public void Build(XScene scene)
        {
            var curve = scene.Content.Load<Curve>("UI//ActionLabelCurve");

            for (int i = 0; i < MAX_ELEMENTS; i++)
            {
                var xFrameText = new XFrameText("") {Visible = false};
                scene.Add(xFrameText, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
                var curveAnimator = new XFrameControlCurveAnimator(xFrameText, curve) { ForceUpdate = true };
                // Only the curve animator is hooked, so its end alone decides when a text returns
                // to the pool; Show gives the other animator the same duration.
                curveAnimator.OnAnimationEnded += animator_OnAnimationEnded;
                scene.Add(curveAnimator);
                var xPositionAnimator = new XFrameControlAnimator(xFrameText) {ForceUpdate = true};
                xPositionAnimator.AnimationPositionExponent = 2;
                scene.Add(xPositionAnimator);
                _items.Enqueue(xFrameText);
                _curveAnimators.Add(xFrameText, curveAnimator);
                _linearAnimators.Add(xFrameText, xPositionAnimator);
            }
        }

        /// <summary>
        /// Hides the finished text and queues it again for reuse.
        /// </summary>
        private void animator_OnAnimationEnded(IXAnimator animator)
        {
            ((XFrameControlCurveAnimator) animator).Control.Visible = false;
            _items.Enqueue((XFrameText) ((XFrameControlCurveAnimator) animator).Control);
        }
        #endregion

        /// <summary>
        /// Applies one draw order index to every pooled text and re-sorts the scene after each
        /// change so the new order takes effect; before Build the pool is empty and nothing
        /// changes.
        /// </summary>
        public void SetDrawOrderIndex(int drawOrderIndex)
        {
            foreach (var actionLabel in _curveAnimators.Keys)
            {
                actionLabel.DrawOderIndex = drawOrderIndex;
                actionLabel.Scene.SortEntities();
            }
        }

        /// <summary>
        /// Starts one message. When simple is true, the text stays at Origin and only fades in and
        /// grows; otherwise it also drifts and turns. The scale always runs from 0.5 to the given
        /// value.
        /// </summary>
        public void Show(string text, Color color, bool simple, float scale)
        {
            if (!Visible)
                return;
            if (_items.Count == 0)
                return;

            XFrameText xFrameText = _items.Dequeue();
            XFrameControlCurveAnimator xFrameControlCurveAnimator = _curveAnimators[xFrameText];
            XFrameControlAnimator xFrameControlAnimator = _linearAnimators[xFrameText];
            xFrameText.Visible = true;
            xFrameText.Text = text;
            // Fades the colour in from transparent to the requested colour, with the curve loaded
            // in Build shaping the fade.
            xFrameControlCurveAnimator.StartColor = Color.Transparent;
            xFrameControlCurveAnimator.EndColor = color;
            xFrameControlCurveAnimator.AnimateColor = true;
            xFrameControlCurveAnimator.AnimatePosition = false;
            xFrameControlCurveAnimator.AnimateRotation = false;
            xFrameControlCurveAnimator.AnimateScale = false;
            xFrameControlCurveAnimator.AnimationTime = TimeSpan.FromSeconds(1.5);

            xFrameControlCurveAnimator.Activate();

            xFrameControlAnimator.AnimateColor = false;
            // Each axis is OriginOffset times a value in [-0.5, 0.5). Example: with the default
            // offset and a draw of 0.75 on X, the X offset is 0.25 * 680 = 170, so the text moves
            // from X 434 (a fifth of the way out) to X 570.
            Vector2 randomOffset = new Vector2(OriginOffset.X*(float) (_random.NextDouble() - 0.5),
                                               OriginOffset.Y*(float) (_random.NextDouble() - 0.5));
            xFrameControlAnimator.StartPosition = Origin + (randomOffset*0.2f);
            xFrameControlAnimator.EndPosition = Origin + randomOffset;
            xFrameControlAnimator.AnimatePosition = !simple;
            // Placed at Origin first so the text sits there whenever position is not animated.
            xFrameText.Position = Origin;
            // The start rotation is in [-0.5, 0.5), and the end adds a further change drawn from
            // the same range.
            xFrameControlAnimator.StartRotation = (float) (_random.NextDouble() - 0.5);
            xFrameControlAnimator.EndRotation = xFrameControlAnimator.StartRotation + (float) (_random.NextDouble() - 0.5);
            xFrameControlAnimator.AnimateRotation = !simple;
            xFrameControlAnimator.StartScale = 0.5f;
            xFrameControlAnimator.EndScale = scale;
            xFrameControlAnimator.AnimateScale = true;
            xFrameControlAnimator.AnimationTime = xFrameControlCurveAnimator.AnimationTime;
            xFrameControlAnimator.Activate();
        }

        #endregion
    }
}
