/*
 * Holds one box of a compound physics body: its width, height, length and its offset position.
 */
using Microsoft.Xna.Framework;

namespace Dalderel.BePuHelper
{
    public struct XBePuBoxShape
    {
        public Vector3 Position { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public float Length { get; set; }
    }
}
