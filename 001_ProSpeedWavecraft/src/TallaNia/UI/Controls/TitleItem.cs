/*
 * Scrolls text along the line from P1 to P2, drawing it twice so that a second copy trails one
 * full period behind the first. The constructor starts the progress at a random point in [0,1).
 * Initialize sets the period from the text width. Update advances and wraps the progress and turns
 * it into two offsets, which Draw passes to the base text drawing inside one sprite batch.
 */
using System;
using Microsoft.Xna.Framework;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Core;

namespace TallaNia.UI.Controls
{
    public class TitleItem : XFrameText, IXUpdateable
    {
        public TitleItem(string text):base(text)
        {
            _t = (float)new Random().NextDouble();
        }

        public int UpdateOderIndex { get; set; }

        public bool Active { get { return _active; } set { _active = value; } }

        public bool ForceUpdate { get; set; }

        private bool _active = true;

        private Vector2 _offset1;
        private Vector2 _offset2;

        public Vector2 P1 = new Vector2(0, 62);

        public Vector2 P2 = new Vector2(800, -8);

        private float _t;

        private float _v = 0.5f;

        public override void Initialize(XScene scene, System.Collections.Generic.Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            base.Initialize(scene, loadingParameters);
            // Size is read after base.Initialize has run; for a width of 800 this gives 0.00125 *
            // 800 + 0.3 = 1.3, and the period is never less than 1.
            _v = 0.00125f * Size.X;
            _v += 0.3f;
            _v = Math.Max(_v, 1);
        }

        public void Update(GameTime gameTime)
        {
            // Milliseconds * 50 / 1,000,000 adds 0.05 per second of game time.
            _t += ((float)gameTime.ElapsedGameTime.TotalMilliseconds) * 50 / 1000 / 1000;
            // Keeps _t in [0, _v), so the text restarts at P1 once it passes the end of a period.
            _t %= _v;
            _offset1 = Vector2.Lerp(P1, P2, _t);
            // Since _t - _v is at most 0, this copy lies on the extension of the line before P1
            // and follows the first copy.
            _offset2 = Vector2.Lerp(P1, P2, _t - _v);
        }

        public override void Draw(GameTime gameTime)
        {
            Scene.Game.SpriteBatch.Begin();

            base.Draw(_offset1);
            base.Draw(_offset2);

            Scene.Game.SpriteBatch.End();
        }

    }
}
