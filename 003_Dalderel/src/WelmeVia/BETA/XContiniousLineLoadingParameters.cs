/*
 * Loading parameters of the line renderers: the effect to draw the lines with, or null to keep the
 * renderer's own.
 */
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.LoadingParameters;

namespace WelmeVia.BETA
{
    public class XContiniousLineLoadingParameters : IXLoadingParameters
    {
        public XContiniousLineLoadingParameters(Effect effect)
        {
            Effect = effect;
        }

        public Effect Effect { get; set; }

        public XContentManager ContentManager { get; set; }

        public void Initialize(XScene scene)
        {
        }

        public void Dispose()
        {
        }
    }
}
