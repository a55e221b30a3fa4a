/*
 * Builds GPU index and vertex buffers from plain arrays. Each vertex attribute gets its own
 * WriteOnly VertexBuffer holding one element at offset 0. The GetVertexBufferBindings overloads
 * return those buffers as separate streams in argument order: position first, then texture
 * coordinates, then normals or a second coordinate set. All buffers are filled at creation except
 * the length-only ones, which come back empty for the caller to fill.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Dalderel.Core.XNA
{
    public static class XMeshBuilder
    {
        #region Methods

        #region IndexBuffer

        /// <summary>
        /// 16-bit indices can address at most 65,536 vertices. WriteOnly means the data cannot be
        /// read back with GetData.
        /// </summary>
        public static IndexBuffer GetIndexBuffer(GraphicsDevice graphicsDevice, UInt16[] indices)
        {
            var indexBuffer = new IndexBuffer(graphicsDevice, typeof(UInt16), indices.Length, BufferUsage.WriteOnly);
            indexBuffer.SetData(indices);

            return indexBuffer;
        }

        /// <summary>
        /// Sized for length 16-bit indices but left unfilled; the caller must call SetData before
        /// drawing with it.
        /// </summary>
        public static IndexBuffer GetIndexBuffer(GraphicsDevice graphicsDevice, int length)
        {
            var indexBuffer = new IndexBuffer(graphicsDevice, typeof(UInt16), length, BufferUsage.WriteOnly);
            return indexBuffer;
        }

        #endregion

        #region VertexBuffer

        /// <summary>
        /// Declares one element with usage index 0 at offset 0, so the stride is just the size of
        /// format: for example, 12 bytes for Vector3 and 8 for Vector2. length counts vertices, not
        /// bytes.
        /// </summary>
        public static VertexBuffer GetVertexBuffer(GraphicsDevice graphicsDevice, VertexElementFormat format, VertexElementUsage usage, int length)
        {
            var elements = new[] { new VertexElement(0, format, usage, 0) };
            var vertexDeclaration = new VertexDeclaration(elements);
            var vertexBuffer = new VertexBuffer(graphicsDevice, vertexDeclaration, length, BufferUsage.WriteOnly);
            return vertexBuffer;
        }

        #region Positions

        /// <summary>
        /// Single-stream, position-only binding; the Vector3 and Vector2 overloads differ only in
        /// element format.
        /// </summary>
        public static VertexBufferBinding[] GetVertexBufferBindings(GraphicsDevice graphicsDevice, Vector3[] positions)
        {
            VertexBuffer positionBuffer = GetVertexBuffer(graphicsDevice, VertexElementFormat.Vector3, VertexElementUsage.Position, positions.Length);
            positionBuffer.SetData(positions);

            var vertexBufferBinding = new[] { new VertexBufferBinding(positionBuffer) };
            return vertexBufferBinding;
        }

        public static VertexBufferBinding[] GetVertexBufferBindings(GraphicsDevice graphicsDevice, Vector2[] positions)
        {
            var positionBuffer = GetVertexBuffer(graphicsDevice, VertexElementFormat.Vector2, VertexElementUsage.Position, positions.Length);
            positionBuffer.SetData(positions);

            var vertexBufferBinding = new[] { new VertexBufferBinding(positionBuffer) };
            return vertexBufferBinding;
        }

        #region Position, TextureCoordinates

        /// <summary>
        /// Each buffer is sized from its own array, so callers must pass arrays of equal length for
        /// the streams to line up vertex by vertex.
        /// </summary>
        public static VertexBufferBinding[] GetVertexBufferBindings(GraphicsDevice graphicsDevice, Vector3[] positions, Vector2[] textureCoordinates)
        {
            VertexBuffer positionBuffer = GetVertexBuffer(graphicsDevice, VertexElementFormat.Vector3, VertexElementUsage.Position, positions.Length);
            positionBuffer.SetData(positions);

            VertexBuffer textureBuffer = GetVertexBuffer(graphicsDevice, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, textureCoordinates.Length);
            textureBuffer.SetData(textureCoordinates);

            var vertexBufferBinding = new[] { new VertexBufferBinding(positionBuffer), new VertexBufferBinding(textureBuffer) };
            return vertexBufferBinding;
        }

        public static VertexBufferBinding[] GetVertexBufferBindings(GraphicsDevice graphicsDevice, Vector2[] positions, Vector2[] textureCoordinates)
        {
            VertexBuffer positionBuffer = GetVertexBuffer(graphicsDevice, VertexElementFormat.Vector2, VertexElementUsage.Position, positions.Length);
            positionBuffer.SetData(positions);

            VertexBuffer textureBuffer = GetVertexBuffer(graphicsDevice, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, textureCoordinates.Length);
            textureBuffer.SetData(textureCoordinates);

            var vertexBufferBinding = new[] { new VertexBufferBinding(positionBuffer), new VertexBufferBinding(textureBuffer) };
            return vertexBufferBinding;
        }

        #endregion

        #region Position, TextureCoordinates, Normals

        /// <summary>
        /// Returns three bindings: positions in stream 0, texture coordinates in stream 1 and
        /// normals in stream 2.
        /// </summary>
        public static VertexBufferBinding[] GetVertexBufferBindings(GraphicsDevice graphicsDevice, Vector3[] positions, Vector2[] textureCoordinates, Vector3[] normals)
        {
            VertexBuffer positionBuffer = GetVertexBuffer(graphicsDevice, VertexElementFormat.Vector3, VertexElementUsage.Position, positions.Length);
            positionBuffer.SetData(positions);

            VertexBuffer textureBuffer = GetVertexBuffer(graphicsDevice, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, textureCoordinates.Length);
            textureBuffer.SetData(textureCoordinates);

            VertexBuffer normalBuffer = GetVertexBuffer(graphicsDevice, VertexElementFormat.Vector3, VertexElementUsage.Normal, normals.Length);
            normalBuffer.SetData(normals);

            var vertexBufferBinding = new[] { new VertexBufferBinding(positionBuffer), new VertexBufferBinding(textureBuffer), new VertexBufferBinding(normalBuffer) };
            return vertexBufferBinding;
        }

        #endregion

        #region Position, 2 TextureCoordinate streams

        public static VertexBufferBinding[] GetVertexBufferBindings(GraphicsDevice graphicsDevice, Vector3[] positions, Vector2[] textureCoordinates1, Vector2[] textureCoordinates2)
        {
            VertexBuffer positionBuffer = GetVertexBuffer(graphicsDevice, VertexElementFormat.Vector3, VertexElementUsage.Position, positions.Length);
            positionBuffer.SetData(positions);

            VertexBuffer texture1Buffer = GetVertexBuffer(graphicsDevice, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, textureCoordinates1.Length);
            texture1Buffer.SetData(textureCoordinates1);

            // Built directly rather than through GetVertexBuffer because the second coordinate set
            // needs usage index 1. It then binds as a separate texture coordinate channel instead
            // of repeating index 0 of the first set.
            VertexBuffer texture2Buffer = new VertexBuffer(graphicsDevice, new VertexDeclaration(new[] { new VertexElement(0, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 1) }), textureCoordinates2.Length, BufferUsage.WriteOnly);
            texture2Buffer.SetData(textureCoordinates2);

            var vertexBufferBinding = new[] { new VertexBufferBinding(positionBuffer), new VertexBufferBinding(texture1Buffer), new VertexBufferBinding(texture2Buffer) };
            return vertexBufferBinding;
        }

        /// <summary>
        /// Two-dimensional position counterpart of the overload above, with the same usage index 1
        /// for the second coordinate set.
        /// </summary>
        public static VertexBufferBinding[] GetVertexBufferBindings(GraphicsDevice graphicsDevice, Vector2[] positions, Vector2[] textureCoordinates1, Vector2[] textureCoordinates2)
        {
            VertexBuffer positionBuffer = GetVertexBuffer(graphicsDevice, VertexElementFormat.Vector2, VertexElementUsage.Position, positions.Length);
            positionBuffer.SetData(positions);

            VertexBuffer texture1Buffer = GetVertexBuffer(graphicsDevice, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, textureCoordinates1.Length);
            texture1Buffer.SetData(textureCoordinates1);

            VertexBuffer texture2Buffer = new VertexBuffer(graphicsDevice, new VertexDeclaration(new[] { new VertexElement(0, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 1) }), textureCoordinates2.Length, BufferUsage.WriteOnly);
            texture2Buffer.SetData(textureCoordinates2);

            var vertexBufferBinding = new[] { new VertexBufferBinding(positionBuffer), new VertexBufferBinding(texture1Buffer), new VertexBufferBinding(texture2Buffer) };
            return vertexBufferBinding;
        }

        #endregion

        #endregion

        #endregion

        #endregion

    }
}
