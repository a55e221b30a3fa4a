/*
 * Stores a track point both as a scalar position and as a 2D vector.
 */
using Microsoft.Xna.Framework;

namespace ProSpeed_Wavecraft
{
    public struct TrackKey
    {
        public float Position1D;
        public Vector2 Position2D;
    }
}
