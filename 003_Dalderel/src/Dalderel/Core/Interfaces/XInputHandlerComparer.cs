using System.Collections.Generic;

namespace Dalderel.Core.Interfaces
{
    /// <summary>
    /// Comparer for input handler sorting according InputUpdateOderIndex
    /// </summary>
    internal class XInputHandlerComparer : IComparer<IXInputHandler>
    {
        #region Implementation of IComparer<in IXInputHandler>
        /// <summary>
        /// Sorts IXInputHandler entities according the InputUpdateOderIndex
        /// </summary>
        public int Compare(IXInputHandler x, IXInputHandler y)
        {
            return x.InputUpdateOderIndex - y.InputUpdateOderIndex;
        }
        #endregion
    }
}
