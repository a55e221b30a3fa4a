/*
 * Entity contract with a settable position, which the XWave translationable emitter follows.
 */
using Microsoft.Xna.Framework;

namespace Dalderel.Core.Interfaces
{
    public interface IXTranslationable : IXEntity
    {
        Vector3 Position { get; set; }
    }
}
