/*
 * Renders animated water as a square grid of width by width vertices, drawn as a single triangle
 * strip. Initialize builds the grid and widens its two outer rings so a few vertices reach far
 * out. It then derives texture coordinates from positions, computes normals, uploads GPU buffers
 * and keeps copies of the rest positions and coordinates. Each Update rebuilds every vertex from
 * those copies, Offset and game time as a sum of waves, and redoes normals when lighting is on.
 * Draw re-uploads the changed vertices and draws them with a BasicEffect lit from the track's sun.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using System.Collections.Generic;
using Dalderel.Entities;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;

namespace ProSpeed_Wavecraft.Elements
{
    /// <summary>
    /// Carries the settings that Initialize reads: grid spacing, texture repeat, sun position and
    /// the track's water colours. Scale and TextureScale default to 1.
    /// </summary>
    public class DynamicWaterRendererLoadingParameters : IXLoadingParameters
    {
        public void Dispose()
        {
        }

        public void Initialize(XScene scene)
        {
        }

        public XContentManager ContentManager { get; set; }

        public float Scale { get { return _scale; } set { _scale = value; } }
        public float TextureScale { get { return _textureScale; } set { _textureScale = value; } }

        private float _scale = 1;
        private float _textureScale = 1;

        public Vector3 SunPosition { get; set; }

        public TrackData TrackData { get; set; }
    }

    public class DynamicWaterRenderer : IXDrawable
    {
        private readonly int _width;
        public BasicEffect BasicEffect;
        private VertexPositionNormalTexture[] _vertices;
        private VertexBuffer _vertexBuffer;
        private short[] _indices;
        private IndexBuffer _indexBuffer;
        private Vector3[] _initialPositions;
        private Vector2[] _initialCoords;
        private Vector2 _texureCoordOffsetMultiplicator;
        private Vector2[] _texureCoordOffsetMultiplicators;


        public int Width { get { return _width; } }

        public XScene Scene { get; set; }

        private Matrix _world = Matrix.Identity;

        private bool _active = true;

        private bool _visible = true;

        public int InitializeOderIndex { get; private set; }

        public Matrix World
        {
            get { return _world; }
            set
            {
                _world = value;
                if(BasicEffect != null)
                    BasicEffect.World = value;
            }
        }

        public int UpdateOderIndex { get; set; }
        public bool Active { get { return _active; } set { _active = value; } }
        public int DrawOderIndex { get; set; }
        public bool Visible { get { return _visible; } set { _visible = value; } }
        public bool ForceUpdate { get; set; }

        /// <summary>
        /// Every vertex index is stored as a short, so width times width must stay at most 32768,
        /// which allows a width of up to 181.
        /// </summary>
        public DynamicWaterRenderer(int width)
        {
            _width = width;
        }

        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            // Scene must already be set, because CreateBuffers reads the graphics device from the
            // Scene property rather than from the scene argument.
            var lp = loadingParameters[this] as DynamicWaterRendererLoadingParameters;
            DistanceBetweenDetailedVertices = lp.Scale;
            BasicEffect = new BasicEffect(scene.Game.GraphicsDevice);
            BasicEffect.EnableDefaultLighting();
            // The light points from the sun position toward the origin. The other two default
            // lights are switched off, so only the sun lights the water.
            BasicEffect.DirectionalLight0.Direction = lp.SunPosition * -1;
            BasicEffect.DirectionalLight0.SpecularColor = lp.TrackData.SunColor;
            BasicEffect.DirectionalLight1.Enabled = false;
            BasicEffect.DirectionalLight2.Enabled = false;
            BasicEffect.AmbientLightColor = lp.TrackData.WaterAmbientColor;
            BasicEffect.Alpha = lp.TrackData.WaterTransparency;
            BasicEffect.PreferPerPixelLighting = Settings.GetSettings().VideoSettings.PerPixelLighting;
            // At the very low water detail lighting is off, which also lets Update skip
            // recomputing normals.
            BasicEffect.LightingEnabled = Settings.GetSettings().VideoSettings.WaterDetails != WaterDetail.VeryLow;
            if (Game.DEV_MODE)
            {
                BasicEffect.DiffuseColor = new Vector3(1, 0, 0);
            }
            else
            {
                BasicEffect.Texture = scene.Content.Load<Texture2D>("test\\ocean");
                BasicEffect.TextureEnabled = true;
            }
            _texureCoordOffsetMultiplicator = new Vector2(-1f / _width / lp.Scale * lp.TextureScale) * new Vector2(-1, 1);
            _texureCoordOffsetMultiplicators = new Vector2[_width * _width];
            _vertices = CreateVertices(lp.Scale, lp.TextureScale);
            // Vertex 0 is a grid corner, so twice its X is the full extent of the mesh. With width
            // 64 and scale 1 the corner lies at -256 and the extent is 512. That gives a texture
            // shift of TextureScale / 512 per unit of Offset, the same rate at which
            // CreateVertices maps position to texture coordinate.
            float height = Math.Abs(_vertices[0].Position.X * 2);
            _texureCoordOffsetMultiplicator = new Vector2(1f / height * lp.TextureScale);
            _indices = CreateOceanIndices();
            _vertices = GenerateNormalsForTriangleStrip(_vertices, _indices);
            CreateBuffers(_vertices, _indices);
            // The rest positions and coordinates let each Update recompute vertices from scratch
            // instead of stacking waves on the previous frame.
            _initialPositions = new Vector3[_width * _width];
            _initialCoords = new Vector2[_width * _width];
            for (int z = 0; z < _width; z++)
            {
                for (int x = 0; x < _width; x++)
                {
                    _initialPositions[z * _width + x] = _vertices[z * _width + x].Position;
                    _initialCoords[z * _width + x] = _vertices[z * _width + x].TextureCoordinate;
                }
            }
            BasicEffect.World = World;
        }

        public Vector2 Offset { get; set; }
        public float DistanceBetweenDetailedVertices { get; set; }

        private float k = 0.17951958f;

        public void Unload()
        {
            if (BasicEffect != null)
            {
                BasicEffect.Dispose();
                BasicEffect = null;
            }
            if (_vertexBuffer != null)
            {
                _vertexBuffer.Dispose();
                _vertexBuffer = null;
            }
            if (_indexBuffer != null)
            {
                _indexBuffer.Dispose();
                _indexBuffer = null;
            }
        }

        public void Draw(GameTime gameTime)
        {
            BasicEffect.View = Scene.Camera.World;
            BasicEffect.Projection = Scene.Camera.Projection;
            foreach (EffectPass pass in BasicEffect.CurrentTechnique.Passes)
            {
                pass.Apply();
                // The vertex array changes every Update, so it is copied to the buffer before each
                // draw. The buffer is unbound afterwards because XNA refuses SetData on a buffer
                // that is bound to the device.
                _vertexBuffer.SetData(_vertices);
                Scene.Game.GraphicsDevice.SetVertexBuffer(_vertexBuffer);
                Scene.Game.GraphicsDevice.Indices = _indexBuffer;
                // A strip of n indices gives n minus 2 triangles. With width 64 there are 64 * 2 *
                // 63 = 8064 indices and 8062 primitives. Development mode draws the same indices
                // as lines.
                Scene.Game.GraphicsDevice.DrawIndexedPrimitives(Game.DEV_MODE ? PrimitiveType.LineStrip : PrimitiveType.TriangleStrip, 0, 0, _width * _width, 0, _width * 2 * (_width - 1) - 2);
                Scene.Game.GraphicsDevice.SetVertexBuffer(null);
            }

        }

        public void Update(GameTime gameTime)
        {

            for (int z = 0; z < _width; z++)
            {
                for (int x = 0; x < _width; x++)
                {
                    int id = z * _width + x;
                    float positionX = _initialPositions[id].X + Offset.X;
                    float positionZ = _initialPositions[id].Z + Offset.Y;
                    float totalSeconds = (float) gameTime.TotalGameTime.TotalSeconds;
                    // X and Z are displaced by sines with amplitudes 0.15 / k and 0.35 / k * 0.65.
                    // Height is a sum of four cosines with amplitudes 1, 0.65, 0.1 and 0.15, so Y
                    // stays within -1.9 to 1.9.
                    _vertices[id].Position.X = positionX - 0.15f / k * (float) Math.Sin(0.15f * positionX - totalSeconds*1.5f);
                    _vertices[id].Position.Z = (positionZ - 0.35f / k * 0.65f * (float) Math.Sin(0.35f * positionZ - totalSeconds*2));
                    _vertices[id].Position.Y = (float)Math.Cos(0.15f * positionX - totalSeconds) + 0.65f * (float)Math.Cos(0.35f * positionZ - totalSeconds * 2) + 0.1f * (float)Math.Cos(0.75f * positionX - totalSeconds * 5) + 0.15f * (float)Math.Cos(0.65f * positionZ - totalSeconds * 3);
                    // Offset is added at the same rate as the initial position-to-texture mapping,
                    // so the texture follows the grid as Offset moves it.
                    _vertices[id].TextureCoordinate = _initialCoords[id] + Offset * _texureCoordOffsetMultiplicator;
                }
            }
            if (BasicEffect.LightingEnabled)
                _vertices = GenerateNormalsForTriangleStrip(_vertices, _indices);

        }

        private void CreateBuffers(VertexPositionNormalTexture[] vertices, short[] indices)
        {
            _vertexBuffer = new VertexBuffer(Scene.Game.GraphicsDevice, VertexPositionNormalTexture.VertexDeclaration, vertices.Length, BufferUsage.WriteOnly);
            _vertexBuffer.SetData(vertices);
            _indexBuffer = new IndexBuffer(Scene.Game.GraphicsDevice, typeof(short), indices.Length, BufferUsage.WriteOnly);
            _indexBuffer.SetData(indices);

        }

        /// <summary>
        /// Each consecutive index triple of the strip is one triangle, and its face normal is added
        /// to all three of its vertices. This gives smoothed normals, which are not renormalized
        /// here.
        /// </summary>
        private VertexPositionNormalTexture[] GenerateNormalsForTriangleStrip(VertexPositionNormalTexture[] vertices, short[] indices)
        {
            int i;

            for (i = 0; i < vertices.Length; i++)
                vertices[i].Normal = new Vector3(0, 0, 0);

            int i1 = indices.Length;
            bool flip = false;

            for (int i2 = 2; i2 < i1; i2++)
            {
                Vector3 v1 = vertices[indices[i2 - 1]].Position - vertices[indices[i2]].Position;
                Vector3 v2 = vertices[indices[i2 - 2]].Position - vertices[indices[i2]].Position;
                Vector3 normal = Vector3.Cross(v1, v2);

                normal.Normalize();

                // Triangles in a strip alternate winding, so every second face normal is negated
                // to point the same way as its neighbours.
                if (flip)
                    normal *= -1;

                // Where the strip repeats a vertex or turns at a row end, the triangle has zero
                // area and normalizes to NaN, so it is skipped.
                if (!float.IsNaN(normal.X))
                {
                    vertices[indices[i2]].Normal += normal;
                    vertices[indices[i2 - 1]].Normal += normal;
                    vertices[indices[i2 - 2]].Normal += normal;
                }

                flip = !flip;
            }
            return vertices;
        }

        /// <summary>
        /// Rows are stitched in a serpentine so the strip never jumps back. One row gap runs left
        /// to right, taking row y then row y+1; the next runs right to left. For width 3 the result
        /// is 0,3,1,4,2,5 then 8,5,7,4,6,3, twelve entries.
        /// </summary>
        private short[] CreateOceanIndices()
        {
            short width = (short)_width;
            short height = (short)_width;
            short[] result = new short[width * 2 * (height - 1)];
            short index = 0;
            for (short y = 0; y < height - 1; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    result[index++] = (short)(x + y * width);
                    result[index++] = (short)(x + (y + 1) * width);
                }
                // The row counter also advances here, because each pass handles two row gaps. The
                // reverse gap is skipped when no rows remain.
                y++;
                if (y < height - 1)
                    for (short x = (short)(width - 1); x >= 0; x--)
                    {
                        result[index++] = (short)(x + (y + 1) * width);
                        result[index++] = (short)(x + y * width);
                    }
            }
            return result;
        }

        private VertexPositionNormalTexture[] CreateVertices(float scale, float textureScale)
        {
            var result = new VertexPositionNormalTexture[_width * _width];

            int vertexId = 0;

            for (int z = 0; z < _width; z++)
            {
                for (int x = 0; x < _width; x++)
                {
                    // Integer halving centres the grid: width 64 gives X from -32 to 31 and Z from
                    // 32 down to -31 before scaling.
                    Vector3 position = new Vector3(x - _width / 2, 0, -z + _width / 2);
                    position *= scale;
                    Vector3 normal = new Vector3(0, 0, 0);
                    Vector2 texture = new Vector2(x / (float)_width + 2, z / (float)_width + 2) * textureScale;
                    result[vertexId] = new VertexPositionNormalTexture(position, normal, texture);
                    _texureCoordOffsetMultiplicators[vertexId] = _texureCoordOffsetMultiplicator;
                    vertexId++;
                }
            }
            // The outermost ring (j = 0) is pushed out from the centre by a factor of 8 and the
            // next ring (j = 1) by 3. So the corner at (-32, 32) moves to (-256, 256), and the
            // next-ring corner at (-31, 31) moves to (-93, 93).
            for (int j = 0; j < 2; j++)
            {
                for (int z = 0; z < _width; z++)
                {
                    for (int x = 0; x < _width; x++)
                    {
                        int edgeId = _width - 1 - j;
                        if ((z == j && x > j && x < edgeId)
                            || (z == edgeId && x > j && x < edgeId)
                            || (x == j && z > j && z < edgeId)
                            || (x == edgeId && z > j && z < edgeId)
                            || (x == j && z == j)
                            || (x == edgeId && z == j)
                            || (x == j && z == edgeId)
                            || (x == edgeId && z == edgeId))
                            result[z * _width + x].Position *= (j == 0 ? 8 : 3);
                    }
                }
            }
            float height = Math.Abs(result[0].Position.X * 2);
            for (int i = 0; i < result.Length; i++)
            {
                // Texture coordinates are recomputed from the final positions divided by the
                // extent. The corner at (-256, 256) with extent 512 maps to (-0.5, 0.5) times
                // TextureScale.
                result[i].TextureCoordinate = new Vector2(result[i].Position.X, result[i].Position.Z) / height * textureScale;
            }
            return result;
        }
    }
}
