/*
 * Contract for an object that reports a velocity, read by the XWave emitters for their Doppler
 * velocity.
 */
using Microsoft.Xna.Framework;

namespace Dalderel.Core.Interfaces
{
    public interface IXMoveable
    {
        Vector3 Velocity { get; }
    }
}
