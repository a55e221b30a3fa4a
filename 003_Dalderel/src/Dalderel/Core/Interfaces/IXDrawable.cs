/*
 * Declares drawables with an order index and visibility, plus a comparer that sorts them by
 * ascending DrawOderIndex.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace Dalderel.Core.Interfaces
{
    public partial interface IXDrawable
    {
        int DrawOderIndex { get; set; }
        bool Visible { get; set; }
        void Draw(GameTime gameTime);
    }

    class XDrawableComparer : IComparer<IXDrawable>
    {
        public int Compare(IXDrawable x, IXDrawable y)
        {
            return x.DrawOderIndex - y.DrawOderIndex;
        }
    }
}
