/*
 * Configures a pulse animation for one control, from its current color and normal size to
 * Game.Theme.HighlightColor at 110% scale over one second. The constructor runs Setup right away,
 * so the start color is the control's color at the moment the animator is created.
 */
using System;
using Dalderel.Animation.Animators;
using Dalderel.XFrame.Controls;
using Dalderel.XFrame.Core;
using Microsoft.Xna.Framework;

namespace TallaNia.UI
{
    public class BlinkAnimator : XFrameControlAnimator
    {
        public BlinkAnimator(IXFrameControl control)
            : base(control)
        {

            this.Setup();

        }

        public void Setup()
        {
            StartColor = Control.Color;
            EndColor = Game.Theme.HighlightColor;
            AnimateColor = true;

            StartScale = 1.0f;
            EndScale = 1.1f;
            AnimateScale = true;

            AnimationPositionExponent = 2f;

            AnimationTime = TimeSpan.FromSeconds(1.0);
        }

    }
}
