/*
 * Holds five shared BlendState objects, each built once by a static initializer. All of them use
 * One for both source and destination factors except combineFinalResult, and they differ mainly in
 * the blend function.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Dalderel
{    
    public static class XBlendStates
    {
        /// <summary>
        /// Subtract gives source minus destination for color and alpha, so source 0.9 over
        /// destination 0.6 leaves 0.3.
        /// </summary>
        static public BlendState extractBrightColors = new BlendState()
        {
            ColorSourceBlend = Blend.One,
            AlphaSourceBlend = Blend.One,
            ColorDestinationBlend = Blend.One,
            AlphaDestinationBlend = Blend.One,
            ColorBlendFunction = BlendFunction.Subtract,
            AlphaBlendFunction = BlendFunction.Subtract
        };

        /// <summary>
        /// The blend function is left at its default Add, so output is source plus destination.
        /// </summary>
        static public BlendState additiveBlur = new BlendState()
        {
            ColorSourceBlend = Blend.One,
            AlphaSourceBlend = Blend.One,
            ColorDestinationBlend = Blend.One,
            AlphaDestinationBlend = Blend.One
        };

        /// <summary>
        /// The result is source + destination*(1 - source) per channel, so source 0.5 over
        /// destination 0.8 gives 0.9.
        /// </summary>
        static public BlendState combineFinalResult = new BlendState()
        {
            ColorSourceBlend = Blend.One,
            AlphaSourceBlend = Blend.One,
            ColorDestinationBlend = Blend.InverseSourceColor,
            AlphaDestinationBlend = Blend.InverseSourceColor
        };

        /// <summary>
        /// Takes the per-channel maximum of source and destination; Test2 below uses the minimum
        /// instead.
        /// </summary>
        static public BlendState Test1 = new BlendState()
        {
            ColorSourceBlend = Blend.One,
            AlphaSourceBlend = Blend.One,
            ColorDestinationBlend = Blend.One,
            AlphaDestinationBlend = Blend.One,
            ColorBlendFunction = BlendFunction.Max,
            AlphaBlendFunction = BlendFunction.Max
        };

        static public BlendState Test2 = new BlendState()
        {
            ColorSourceBlend = Blend.One,
            AlphaSourceBlend = Blend.One,
            ColorDestinationBlend = Blend.One,
            AlphaDestinationBlend = Blend.One,
            ColorBlendFunction = BlendFunction.Min,
            AlphaBlendFunction = BlendFunction.Min
        };
    }
}
