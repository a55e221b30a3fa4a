/*
 * Comparers that put panel controls in ascending order of their draw or input order index.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;

namespace Dalderel.XFrame.Core
{
    internal class XFrameControlComparer : IComparer<IXFrameControl>
    {
        public int Compare(IXFrameControl x, IXFrameControl y)
        {
            // Negative when x has the smaller index, so List.Sort puts it first, for example 2 - 5
            // = -3.
            return x.DrawOderIndex - y.DrawOderIndex;
        }
    }

    internal class XFrameInteractiveControlComparer : IComparer<IXFrameInteractiveControl>
    {
        public int Compare(IXFrameInteractiveControl x, IXFrameInteractiveControl y)
        {
            return x.InputUpdateOderIndex - y.InputUpdateOderIndex;
        }
    }
}
