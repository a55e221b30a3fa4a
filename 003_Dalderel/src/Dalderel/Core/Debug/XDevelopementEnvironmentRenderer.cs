/*
 * Shows a block of engine statistics as on-screen text. Update rebuilds the string at most once
 * per second from frame timing, scene entity counts, physics activity and memory usage, and the
 * inherited text control measures and draws it. Draw only records the latest draw GameTime. The
 * next refresh uses it for the second frame-rate figure, so that figure reflects whichever draw
 * happened most recently before the refresh.
 */
using System;
using System.Linq;
using BEPUphysics.Entities;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.XFrame.Core;

namespace Dalderel.Core.Debug
{
    public class XDevelopementEnvironmentRenderer : XFrameText, IXUpdateable
    {
        private bool _active = true;
        /// <summary>
        /// Milliseconds left until the next text refresh; starting at 0 makes the first Update
        /// build the text immediately.
        /// </summary>
        private double tick = 0;
        private GameTime _drawTime = new GameTime();

        public XDevelopementEnvironmentRenderer(Vector2 position):base("Dalderel",position) 
        {
            DrawOderIndex = 10000000;
            Color = Color.OrangeRed;
            ForceUpdate = true;
            // LeftMiddle puts the origin at the left edge and half the text height, so the
            // multi-line block is vertically centred on the given position; the setter also
            // remeasures the current text.
            Alignment = XFrame.Helper.XFrameAlignment.LeftMiddle;

        }

        #region Implementation of IXUpdateable

        public int UpdateOderIndex { get; set; }

        /// <summary>
        /// Gets or sets a value which defines if the item is updated or not.
        /// </summary>
        public bool Active
        {
            get
            {
                return _active;
            }
            set
            {
                _active = value;
            }
        }

        /// <summary>
        /// Determines if a item is updated, even if visible false
        /// </summary>
        public bool ForceUpdate { get; set; }
        #endregion

        public void Update(GameTime gameTime)
        {
            // only refresh per second for info
            tick -= gameTime.ElapsedGameTime.TotalMilliseconds;
            // Elapsed time is subtracted on every update, so with 16.67 ms frames the text is
            // rebuilt roughly every 60 updates after tick is reset to 1000.
            if (tick <= 0)
            {
                    tick = 1000;
                    // draw fps calcutated for last frame and time since last frame
                    int curFps = gameTime.ElapsedGameTime.TotalMilliseconds > 0 ? (int)(1000 / gameTime.ElapsedGameTime.TotalMilliseconds) : 0;
                    // Both rates are 1000 divided by a frame's milliseconds, truncated to int:
                    // 16.67 ms gives 59. A zero elapsed time yields 0 instead of dividing by zero.
                    int lastFPS = _drawTime.ElapsedGameTime.TotalMilliseconds > 0 ? (int)(1000 / _drawTime.ElapsedGameTime.TotalMilliseconds) : 0;
                    Text = "CPU fps: " + curFps + "\nGPU fps: " + lastFPS + "\nslow: " + gameTime.IsRunningSlowly  + "\ncontent managers: " + XContentManager.Instances; 

                if (Scene != null)
                {
                    // Each pair reads the visible or active count, a backslash, then the total in
                    // that collection.
                    Text += "\nscreens: " + Scene.Game.GetScreens().Count() + "\ndrawables: " + Scene.DrawableEntities.Where(n => n.Visible).Count() + "\\" + Scene.DrawableEntities.Count + "\nupdateables: " + Scene.UpdateableEntities.Where(n => n.Active).Count() + "\\" + Scene.UpdateableEntities.Count + "\ninput handlers: " + Scene.InputHanlderEntities.Where(n => n.InputActive).Count() + "\\" + Scene.InputHanlderEntities.Count + "\nphysics enabled: " + Scene.SpaceActive + "("+ Scene.Space.Entities.Where(n => n.ActivityInformation.IsActive).Count() + "\\" + Scene.Space.Entities.Count+")";
                }
                Text += "\nmemory: " + Tools.GetApplicationCurrentMemoryUsage().ToFileSize() + " / " + Tools.GetDeviceTotalAvailableMemory().ToFileSize() + " peek: " +  Tools.GetApplicationPeakMemoryUsage().ToFileSize();
            }
        }
        public override void Draw(GameTime gameTime)
        {
            _drawTime = gameTime;
            base.Draw(gameTime);
        }

    }
}
