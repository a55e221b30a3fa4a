/*
 * Three animators move a text control from a start value to an end value as the base animator's
 * Position advances: one for a time span, one for XP and one for credits. Each one overrides
 * Update to blend the start and end values linearly by Position. It stores the blended value in
 * its Current property and writes it, formatted, into its XFrameText control. Control must be
 * non-null whenever Update runs.
 */
using System;
using Dalderel.Animation;
using Dalderel.XFrame.Core;
using TallaNia.UI.Controls;
using Dalderel.XFrame.Helper;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace TallaNia.Screens
{
    public class TimeAnimator : XBaseAnimator
    {
        public TimeAnimator(TimeSpan startTime, TimeSpan endTime, XFrameText control)
        {
            StartTime = startTime;
            EndTime = endTime;
            CurrentTime = startTime;
            Control = control;
            // Only the time animator sets an easing exponent and a one-second duration; the XP and
            // credits animators keep the base animator's defaults.
            AnimationPositionExponent = 3;
            AnimationTime = TimeSpan.FromSeconds(1);
        }

        public TimeSpan StartTime { get; set; }

        public TimeSpan EndTime { get; set; }

        public TimeSpan CurrentTime { get; private set; }

        public new XFrameText Control { get; set; }

        protected override void Update()
        {
            // This is a linear blend in milliseconds: with StartTime zero, EndTime 90 s and
            // Position 0.5, the label shows 45 s. Position 0 gives StartTime and Position 1 gives
            // EndTime.
            this.CurrentTime = TimeSpan.FromMilliseconds(this.StartTime.TotalMilliseconds * (1 - this.Position) +
                                                         this.EndTime.TotalMilliseconds * this.Position);

            Control.Text = CurrentTime.ToString(Constants.TimeFormatter);
        }
    }

    public class XPAnimator : XBaseAnimator
    {
        public XPAnimator(uint startXP, uint endXP, XFrameText control)
        {
            StartXP = startXP;
            EndXP = endXP;
            // CurrentXP reads 0 until the first Update, even when StartXP is not 0; the credits
            // animator below does the same.
            CurrentXP = 0;
            Control = control;
        }

        public uint StartXP { get; set; }

        public uint EndXP { get; set; }

        public uint CurrentXP { get; private set; }

        public new XFrameText Control { get; set; }

        protected override void Update()
        {
            // The uint cast drops the fraction: with start 0 and end 200, Position 0.3 gives 60,
            // and Position 0.333 gives 66 rather than 66.6.
            this.CurrentXP = (uint)(this.StartXP * (1 - Position) + EndXP * Position);

            Control.Text = CurrentXP + " XP";
        }
    }

    public class CreditsAnimator : XBaseAnimator
    {
        public CreditsAnimator(uint startXP, uint endXP, XFrameText control)
        {
            StartCredits = startXP;
            EndCredits = endXP;
            CurrentCredits = 0;
            Control = control;
        }

        public uint StartCredits { get; set; }

        public uint EndCredits { get; set; }

        public uint CurrentCredits { get; private set; }

        public new XFrameText Control { get; set; }

        protected override void Update()
        {
            this.CurrentCredits = (uint)(this.StartCredits * (1 - Position) + EndCredits * Position);

            Control.Text = CurrentCredits + " $";
        }
    }
}
