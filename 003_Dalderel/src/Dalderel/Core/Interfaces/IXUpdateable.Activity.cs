/*
 * Adds Active and ForceUpdate; XBaseAnimator skips updates while Active is false.
 */
using Microsoft.Xna.Framework;

namespace Dalderel.Core.Interfaces
{
    public partial interface IXUpdateable : IXEntity
    {
        bool Active { get; set; }
        bool ForceUpdate { get; set; }
    }
}
