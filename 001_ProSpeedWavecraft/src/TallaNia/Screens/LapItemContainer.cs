using System;
using Dalderel.XFrame.Core;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.XFrame.Helper;
using Dalderel.XFrame.Controls.Interactive;
using Dalderel.Input;
using Microsoft.Xna.Framework;
using Dalderel.ScreenManagement;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TallaNia.UI.Controls;
using Dalderel.Animation.Animators;
using Dalderel.LoadingParameters;
namespace TallaNia.Screens
{
    /// <summary>
    ///   Describes a lap item's UI part
    /// </summary>
    public struct LapItemContainer
    {
        /// <summary>
        ///   Current name
        /// </summary>
        public XFrameText NameText { get; set; }

        /// <summary>
        ///   Description
        /// </summary>
        public XFrameText DescriptionText { get; set; }
        
        /// <summary>
        ///   Background element
        /// </summary>
        public XFrameTextureButton Background { get; set; }
        
        /// <summary>
        ///   Animator of background element
        /// </summary>
        public Dalderel.Animation.Animators.XFrameControlAnimator BackgroundAnimator { get; set; }

        /// <summary>
        ///   Number of laps needed
        /// </summary>
        public Int32 LapCount { get; set; }

        /// <summary>
        ///   Element that indicates that level is completed
        /// </summary>
        public XFrameTexture Icon { get; set; }
    }
}
