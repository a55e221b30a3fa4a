/*
 * Vertex record with four blend indices and four blend weights, a normal, a position and a texture
 * coordinate.
 */
using Microsoft.Xna.Framework;

namespace Dalderel.Skinning
{
    public struct CpuVertex
    {
        public Vector4 BlendIndices;
        public Vector4 BlendWeights;
        public Vector3 Normal;
        public Vector3 Position;
        public Vector2 TextureCoordinate;
    }
}
