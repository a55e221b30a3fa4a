// Plain stand-in for the BEPUphysics v1 collision shapes and the TriangleMesh helper that reads a
// model's triangles.
using System.Collections.Generic;
using BEPUphysics.CollisionShapes.ConvexShapes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BEPUphysics.CollisionShapes
{
    /// <summary>
    /// Only Solid is defined in this stub, while BEPUphysics also defines the clockwise,
    /// counterclockwise and double-sided solidities.
    /// </summary>
    public enum MobileMeshSolidity
    {
        Solid,
    }

    public class CompoundShapeEntry
    {
        public CompoundShapeEntry(BoxShape shape, Vector3 position)
        {
            Shape = shape;
            Position = position;
        }

        internal BoxShape Shape { get; private set; }
        internal Vector3 Position { get; private set; }
    }

    public class InstancedMeshShape
    {
        /// <summary>
        /// Only keeps the arrays it is given, while BEPUphysics builds a bounding-volume tree over
        /// the triangles for collision queries.
        /// </summary>
        public InstancedMeshShape(Vector3[] vertices, int[] indices)
        {
            Vertices = vertices;
            Indices = indices;
        }

        internal Vector3[] Vertices { get; private set; }
        internal int[] Indices { get; private set; }
    }
}

namespace BEPUphysics.CollisionShapes.ConvexShapes
{
    public class BoxShape
    {
        public BoxShape(float width, float height, float length)
        {
            HalfExtents = new Vector3(width, height, length) * 0.5f;
        }

        internal Vector3 HalfExtents { get; private set; }
    }
}

namespace BEPUphysics.DataStructures
{
    public static class TriangleMesh
    {
        /// <summary>
        /// Reads the positions (the first element of each vertex) and the indices of every mesh part,
        /// placed by the model's bone transforms.
        /// </summary>
        public static void GetVerticesAndIndicesFromModel(Model model, out Vector3[] vertices, out int[] indices)
        {
            var vertexList = new List<Vector3>();
            var indexList = new List<int>();
            var transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);
            foreach (var mesh in model.Meshes)
            {
                var transform = transforms[mesh.ParentBone.Index];
                foreach (var part in mesh.MeshParts)
                {
                    var stride = part.VertexBuffer.VertexDeclaration.VertexStride;
                    var positions = new Vector3[part.NumVertices];
                    part.VertexBuffer.GetData(part.VertexOffset * stride, positions, 0, part.NumVertices, stride);
                    var first = vertexList.Count;
                    foreach (var position in positions)
                        vertexList.Add(Vector3.Transform(position, transform));
                    var count = part.PrimitiveCount * 3;
                    if (part.IndexBuffer.IndexElementSize == IndexElementSize.SixteenBits)
                    {
                        var partIndices = new ushort[count];
                        part.IndexBuffer.GetData(part.StartIndex * 2, partIndices, 0, count);
                        foreach (var index in partIndices) indexList.Add(first + index);
                    }
                    else
                    {
                        var partIndices = new int[count];
                        part.IndexBuffer.GetData(part.StartIndex * 4, partIndices, 0, count);
                        foreach (var index in partIndices) indexList.Add(first + index);
                    }
                }
            }
            vertices = vertexList.ToArray();
            indices = indexList.ToArray();
        }
    }
}
