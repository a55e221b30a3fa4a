/*
 * Orders updateable entities ascending by UpdateOderIndex, so lower indices sort first.
 */
using System.Collections.Generic;

namespace Dalderel.Core.Interfaces
{
    internal class XUpdateableComparer : IComparer<IXUpdateable>
    {
        public int Compare(IXUpdateable x, IXUpdateable y)
        {
            return x.UpdateOderIndex - y.UpdateOderIndex;
        }
    }
}
