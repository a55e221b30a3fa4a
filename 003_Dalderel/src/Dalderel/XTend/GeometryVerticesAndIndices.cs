/*
 * Geometry as a list of vertex positions and a list of integer indices.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Dalderel.XTend
{
    public struct GeometryVerticesAndIndices
    {
        public List<int> Indices;
        public List<Vector3> Vertices;
    }
}
