using System.Collections.Generic;

namespace Dalderel.Core.Interfaces
{
    /// <summary>
    /// Comparer class for sorting IXOffscreenDrawable instances
    /// </summary>
    internal class XOffscreenDrawableComparer : IComparer<IXOffscreenDrawable>
    {
        #region Implementation of IComparer<in IXOffscreenDrawable>
        /// <summary>
        /// Sorts IXOffscreenDrawable elements according the DrawOrderIndex for them
        /// </summary>
        public int Compare(IXOffscreenDrawable x, IXOffscreenDrawable y)
        {
            return x.DrawOrderIndex - y.DrawOrderIndex;
        }
        #endregion
    }
}
