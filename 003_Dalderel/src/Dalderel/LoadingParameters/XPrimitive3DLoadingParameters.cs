/*
 * Builds GPU buffers and draw settings for a 3D primitive from caller-supplied arrays: positions,
 * optional texture coordinates, either a second coordinate set or normals, optional 16-bit indices
 * and a transformation. Constructors only store the arrays. Initialize creates the index buffer
 * first, then picks a vertex layout from which arrays are present and computes the primitive type
 * and counts via XMeshBuilder on the scene's graphics device. Any exception is logged in red and
 * swallowed, so a failed Initialize returns normally and leaves the buffers partly or wholly
 * unset.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.XNA;

namespace Dalderel.LoadingParameters
{
    public class XPrimitive3DLoadingParameters : IXTransformableLoadingParameters
    {
        #region Constructor
        /// <summary>
        /// Each constructor only stores its arguments; nothing touches the graphics device until
        /// Initialize.
        /// </summary>
        public XPrimitive3DLoadingParameters(ushort[] indices, Vector3[] positions)
        {
            Indices = indices;
            Positions = positions;
        }

        public XPrimitive3DLoadingParameters(ushort[] indices, Vector3[] positions, Vector2[] textureCoordinates1)
        {
            Indices = indices;
            Positions = positions;
            TextureCoordinates1 = textureCoordinates1;
        }

        public XPrimitive3DLoadingParameters(ushort[] indices, Vector3[] positions, Vector2[] textureCoordinates1,
            Vector2[] textureCoordinates2)
        {
            Indices = indices;
            Positions = positions;
            TextureCoordinates1 = textureCoordinates1;
            TextureCoordinates2 = textureCoordinates2;
        }

        /// <summary>
        /// This has the same parameter count as the two-coordinate-set overload. The fourth
        /// argument's type, Vector3[] rather than Vector2[], selects normals.
        /// </summary>
        public XPrimitive3DLoadingParameters(ushort[] indices, Vector3[] positions, Vector2[] textureCoordinates1,
            Vector3[] normals)
        {
            Indices = indices;
            Positions = positions;
            TextureCoordinates1 = textureCoordinates1;
            Normals = normals;
        }

        public XPrimitive3DLoadingParameters(Matrix transformation, ushort[] indices, Vector3[] positions)
        {
            Indices = indices;
            Positions = positions;
            Transformation = transformation;
        }

        public XPrimitive3DLoadingParameters(Matrix transformation, ushort[] indices, Vector3[] positions,
            Vector2[] textureCoordinates1)
        {
            Indices = indices;
            Positions = positions;
            TextureCoordinates1 = textureCoordinates1;
            Transformation = transformation;
        }

        public XPrimitive3DLoadingParameters(Matrix transformation, ushort[] indices, Vector3[] positions,
            Vector2[] textureCoordinates1, Vector2[] textureCoordinates2)
        {
            Indices = indices;
            Positions = positions;
            TextureCoordinates1 = textureCoordinates1;
            TextureCoordinates2 = textureCoordinates2;
            Transformation = transformation;
        }

        public XPrimitive3DLoadingParameters(Matrix transformation, ushort[] indices, Vector3[] positions,
            Vector2[] textureCoordinates1, Vector3[] normals)
        {
            Indices = indices;
            Positions = positions;
            TextureCoordinates1 = textureCoordinates1;
            Normals = normals;
            Transformation = transformation;
        }

        public XPrimitive3DLoadingParameters(Vector3[] positions)
        {
            Positions = positions;
        }

        public XPrimitive3DLoadingParameters(Vector3[] positions, Vector2[] textureCoordinates1)
        {
            Positions = positions;
            TextureCoordinates1 = textureCoordinates1;
        }

        public XPrimitive3DLoadingParameters(Vector3[] positions, Vector2[] textureCoordinates1,
            Vector2[] textureCoordinates2)
        {
            Positions = positions;
            TextureCoordinates1 = textureCoordinates1;
            TextureCoordinates2 = textureCoordinates2;
        }

        public XPrimitive3DLoadingParameters(Vector3[] positions, Vector2[] textureCoordinates1, Vector3[] normals)
        {
            Positions = positions;
            TextureCoordinates1 = textureCoordinates1;
            Normals = normals;
        }

        public XPrimitive3DLoadingParameters(Matrix transformation, Vector3[] positions)
        {
            Positions = positions;
            Transformation = transformation;
        }

        public XPrimitive3DLoadingParameters(Matrix transformation, Vector3[] positions, Vector2[] textureCoordinates1)
        {
            Positions = positions;
            TextureCoordinates1 = textureCoordinates1;
            Transformation = transformation;
        }

        public XPrimitive3DLoadingParameters(Matrix transformation, Vector3[] positions, Vector2[] textureCoordinates1,
            Vector2[] textureCoordinates2)
        {
            Positions = positions;
            TextureCoordinates1 = textureCoordinates1;
            TextureCoordinates2 = textureCoordinates2;
            Transformation = transformation;
        }

        public XPrimitive3DLoadingParameters(Matrix transformation, Vector3[] positions, Vector2[] textureCoordinates1,
            Vector3[] normals)
        {
            Positions = positions;
            TextureCoordinates1 = textureCoordinates1;
            Normals = normals;
            Transformation = transformation;
        }
        #endregion Constructor
        #region Properties
        /// <summary>
        /// Set in the first indices block and kept by the null-coalescing assignment further down;
        /// it stays null for non-indexed primitives.
        /// </summary>
        public IndexBuffer IndexBuffer { get; private set; }
      
        public VertexBufferBinding[] VertexBufferBindings { get; private set; }
        /// <summary>
        /// Constructors that take no matrix leave this at default(Matrix), all elements zero rather
        /// than Matrix.Identity, and GetTransformation returns it as is.
        /// </summary>
        public Matrix Transformation{ get; set; }
        public ushort[] Indices { get; set; }
        public Vector3[] Positions{ get; set; }
        public Vector2[] TextureCoordinates1 { get; set; }
        public Vector2[] TextureCoordinates2 { get; set; }
        /// <summary>
        /// Uploaded only when TextureCoordinates1 is also set and TextureCoordinates2 is not.
        /// </summary>
        public Vector3[] Normals { get; set; }
        public PrimitiveType PrimitiveType { get; private set; }
        public Int32 VertexCount { get; private set; }
        public Int32 ElementCount { get; private set; }
        #endregion Properties
        #region Abstraction
        /// <summary>
        /// Releases nothing; the buffers built by Initialize stay referenced by the properties.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Not virtual, and the buffer and count properties have private setters, so derived types
        /// cannot change how they are built.
        /// </summary>
        public void Initialize(XScene scene)
        {
            try
            {
                // The index buffer is created before any vertex data is checked, so it exists even
                // when the missing-positions exception follows.
                if (Indices != null)
                {
                    IndexBuffer = XMeshBuilder.GetIndexBuffer(scene.Game.GraphicsDevice, Indices);
                    ElementCount = IndexBuffer.IndexCount / 3;
                    PrimitiveType = PrimitiveType.TriangleList;
                }

                // Layouts are tried richest first. When both TextureCoordinates2 and Normals are
                // set, the two-coordinate-set layout wins and the normals are not uploaded. Either
                // extra array without TextureCoordinates1 falls through to positions only.
                if (Positions != null && TextureCoordinates1 != null && TextureCoordinates2 != null)

                {
                    VertexBufferBindings = XMeshBuilder.GetVertexBufferBindings(scene.Game.GraphicsDevice, Positions,
                        TextureCoordinates1, TextureCoordinates2);
                }
                else if (Positions != null && TextureCoordinates1 != null && Normals != null)
                {
                    VertexBufferBindings = XMeshBuilder.GetVertexBufferBindings(scene.Game.GraphicsDevice, Positions,
                        TextureCoordinates1, Normals);
                }
                else if (Positions != null && TextureCoordinates1 != null)
                {
                    VertexBufferBindings = XMeshBuilder.GetVertexBufferBindings(scene.Game.GraphicsDevice, Positions,
                        TextureCoordinates1);
                }
                else if (Positions != null)
                {
                    VertexBufferBindings = XMeshBuilder.GetVertexBufferBindings(scene.Game.GraphicsDevice, Positions);
                }
                else
                {
                    // Missing positions end up here. The catch below logs the message and
                    // Initialize returns without VertexBufferBindings.
                    throw new Exception("no valid vertex data configuration found");
                }

                if (Indices != null)
                {
                    // The buffer from the first block is kept, so a second one is not created for
                    // the same indices.
                    IndexBuffer = IndexBuffer ?? XMeshBuilder.GetIndexBuffer(scene.Game.GraphicsDevice, Indices);
                    ElementCount = IndexBuffer.IndexCount / 3;
                    // For indexed draws VertexCount holds the index count: 36 indices give
                    // VertexCount 36 and ElementCount 12 triangles, independent of how many
                    // positions there are.
                    VertexCount = IndexBuffer.IndexCount;
                    PrimitiveType = PrimitiveType.TriangleList;
                }
                else
                {
                    // Non-indexed: every three consecutive vertices of the first binding's buffer
                    // make a triangle. For example, 8 vertices give ElementCount 2, and integer
                    // division drops the remaining 2 vertices.
                    VertexCount = VertexBufferBindings[0].VertexBuffer.VertexCount;
                    ElementCount = VertexCount / 3;
                    PrimitiveType = PrimitiveType.TriangleList;
                }
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so callers can tell failure from success only by
                // checking VertexBufferBindings or IndexBuffer.
                XConsole.GetConsoleInstance().WriteLine(ex.Message, Color.Red);
            }
        }

        public XContentManager ContentManager { get; set; }

        /// <summary>
        /// Returns the stored matrix unchanged; nothing in this class applies it to the vertices.
        /// </summary>
        public Matrix GetTransformation()
        {
            return Transformation;
        }

        #endregion Abstraction
    }
}
