/*
 * Renders a set of drawables into all six faces of a cube render target from one point, giving an
 * environment map of the surroundings. Position drives six cameras, one per axis direction, and
 * they are rebuilt whenever it changes. Initialize hands the scene to the children and takes the
 * cube target from the loading parameters keyed by this entity, so it must run before Draw. Draw
 * renders each face through its camera, then Flip mirrors every face horizontally on the CPU.
 * SetEnvironment instead fills the faces from six ready textures, and Unload releases the target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Devices.Sensors;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Media;
using Microsoft.Devices;
using System.Windows;
using DPSF;
using Dalderel;
using Dalderel.Core;
using Dalderel.Entities;
using Dalderel.Core.Interfaces;
using Dalderel.Camera;
using Dalderel.LoadingParameters;
using Microsoft.Xna.Framework.Graphics.PackedVector;

namespace Dalderel.Entities
{
    public class XRenderTargetCube : IXOffscreenDrawable, IXTranslationable
    {
        /// <summary>
        /// Assigned from XRenderTargetCubeLoadingParameters during Initialize and disposed and
        /// cleared by Unload. Draw, Flip and SetEnvironment all read its Size and Format, so they
        /// need it set.
        /// </summary>
        public RenderTargetCube RenderTarget;
        /// <summary>
        /// Entities drawn into every face, kept in XDrawableComparer order, which Draw follows by
        /// index for each face; Add keeps entries unique.
        /// </summary>
        protected readonly List<IXDrawable> DrawableEntities = new List<IXDrawable>();
        /// <summary>
        /// Clear color for each face before the entities draw, so any pixel no entity covers keeps
        /// this color.
        /// </summary>
        private Color _color = Color.Purple;
        private bool _visible = true;
        private Vector3 _position = Vector3.Zero;
        /// <summary>
        /// One camera per cube face. BuildCameras points each one along its axis from Position, and
        /// Draw switches the scene to it while that face renders.
        /// </summary>
        private XSimpleCamera _cameraNegativeX = new XSimpleCamera();
        private XSimpleCamera _cameraNegativeY = new XSimpleCamera();
        private XSimpleCamera _cameraNegativeZ = new XSimpleCamera();
        private XSimpleCamera _cameraPositiveX = new XSimpleCamera();
        private XSimpleCamera _cameraPositiveY = new XSimpleCamera();
        private XSimpleCamera _cameraPositiveZ = new XSimpleCamera();

        public XRenderTargetCube(Vector3 position)
        {
            // Assigning through the property rather than the field runs BuildCameras, so the
            // cameras are placed before the first draw.
            this.Position = position;
        }

        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
            }
        }

        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
            }
        }

        public XScene Scene { get; set; }

        public int InitializeOderIndex { get; private set; }

        /// <summary>
        /// Children get the scene and are initialized first; only then is this entity's own loading
        /// entry checked. A missing entry, or one of another type, throws after the children are
        /// already initialized and before the scene event is hooked.
        /// </summary>
        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            foreach (IXDrawable entity in DrawableEntities)
            {
                entity.Scene = scene;

                entity.Initialize(scene, loadingParameters);
                
            }

            if (loadingParameters.ContainsKey(this) && loadingParameters[this] is XRenderTargetCubeLoadingParameters)
            {
                RenderTarget = (loadingParameters[this] as XRenderTargetCubeLoadingParameters).RenderTarget;
            }
            else
            {
                throw new Exception("no or invalid loading parameters");
            }

            // The list is sorted again once the scene reports it is initialized, in addition to
            // the sort on each Add.
            scene.OnSceneInitialized += new XScene.SceneInitialized(scene_OnSceneInitialized);
        }

        public void Unload()
        {
            // Afterwards RenderTarget is null, so Draw, Flip and SetEnvironment fail until a new
            // target is assigned.
            RenderTarget.Dispose();

            RenderTarget = null;
        }

        void scene_OnSceneInitialized(XScene scene)
        {
            DrawableEntities.Sort(new XDrawableComparer());
        }

        /// <summary>
        /// Each face follows the same steps: switch the scene camera, bind that face, clear to
        /// Color, draw every visible entity, then switch the camera back. Hidden entities are
        /// skipped but stay in the list. A null Scene or RenderTarget makes this throw, so
        /// Initialize must have run first.
        /// </summary>
        public virtual void Draw(GameTime gameTime)
        {
            Scene.SwitchCamera(_cameraNegativeX);
            Scene.Game.GraphicsDevice.SetRenderTarget(RenderTarget, CubeMapFace.NegativeX);
            Scene.Game.GraphicsDevice.Clear(this.Color);
            for (int i = 0; i < DrawableEntities.Count; i++)
            {
                if (DrawableEntities[i].Visible)
                {
                    DrawableEntities[i].Draw(gameTime);
                }
            }
            Scene.SwitchCameraBack();

            Scene.SwitchCamera(_cameraNegativeY);
            Scene.Game.GraphicsDevice.SetRenderTarget(RenderTarget, CubeMapFace.NegativeY);
            Scene.Game.GraphicsDevice.Clear(this.Color);
            for (int i = 0; i < DrawableEntities.Count; i++)
            {
                if (DrawableEntities[i].Visible)
                {
                    DrawableEntities[i].Draw(gameTime);
                }
            }
            Scene.SwitchCameraBack();

            Scene.SwitchCamera(_cameraNegativeZ);
            Scene.Game.GraphicsDevice.SetRenderTarget(RenderTarget, CubeMapFace.NegativeZ);
            Scene.Game.GraphicsDevice.Clear(this.Color);
            for (int i = 0; i < DrawableEntities.Count; i++)
            {
                if (DrawableEntities[i].Visible)
                {
                    DrawableEntities[i].Draw(gameTime);
                }
            }
            Scene.SwitchCameraBack();

            Scene.SwitchCamera(_cameraPositiveX);
            Scene.Game.GraphicsDevice.SetRenderTarget(RenderTarget, CubeMapFace.PositiveX);
            Scene.Game.GraphicsDevice.Clear(this.Color);
            for (int i = 0; i < DrawableEntities.Count; i++)
            {
                if (DrawableEntities[i].Visible)
                {
                    DrawableEntities[i].Draw(gameTime);
                }
            }
            Scene.SwitchCameraBack();

            Scene.SwitchCamera(_cameraPositiveY);
            Scene.Game.GraphicsDevice.SetRenderTarget(RenderTarget, CubeMapFace.PositiveY);
            Scene.Game.GraphicsDevice.Clear(this.Color);
            for (int i = 0; i < DrawableEntities.Count; i++)
            {
                if (DrawableEntities[i].Visible)
                {
                    DrawableEntities[i].Draw(gameTime);
                }
            }
            Scene.SwitchCameraBack();

            Scene.SwitchCamera(_cameraPositiveZ);
            Scene.Game.GraphicsDevice.SetRenderTarget(RenderTarget, CubeMapFace.PositiveZ);
            Scene.Game.GraphicsDevice.Clear(this.Color);
            for (int i = 0; i < DrawableEntities.Count; i++)
            {
                if (DrawableEntities[i].Visible)
                {
                    DrawableEntities[i].Draw(gameTime);
                }
            }
            // Only after the last face is the device reset to the default target; between faces,
            // the next SetRenderTarget call replaces the binding. Flip then reads the pixels back
            // from the unbound cube.
            Scene.Game.GraphicsDevice.SetRenderTarget(null);
            Scene.SwitchCameraBack();

            // Every draw ends with a CPU read-back and mirror of all six faces, so the stored
            // faces are the horizontal mirror of what the cameras rendered.
            Flip();
        }

        public int DrawOrderIndex { get; set; }

        /// <summary>
        /// Reads each face into an array of Size×Size elements, mirrors it, and writes it back.
        /// Only Color and Bgr565 are handled, each with its matching element type for GetData and
        /// SetData. Any other format throws.
        /// </summary>
        public void Flip()
        {
            switch (RenderTarget.Format)
            {
                case SurfaceFormat.Color:
                    Color[] data = new Color[RenderTarget.Size * RenderTarget.Size];
                    RenderTarget.GetData(CubeMapFace.NegativeX, data);
                    Flip(ref data);
                    RenderTarget.SetData(CubeMapFace.NegativeX, data);

                    data = new Color[RenderTarget.Size * RenderTarget.Size];
                    RenderTarget.GetData(CubeMapFace.NegativeY, data);
                    Flip(ref data);
                    RenderTarget.SetData(CubeMapFace.NegativeY, data);
                    
                    data = new Color[RenderTarget.Size * RenderTarget.Size];
                    RenderTarget.GetData(CubeMapFace.NegativeZ, data);
                    Flip(ref data);
                    RenderTarget.SetData(CubeMapFace.NegativeZ, data);

                    data = new Color[RenderTarget.Size * RenderTarget.Size];
                    RenderTarget.GetData(CubeMapFace.PositiveX, data);
                    Flip(ref data);
                    RenderTarget.SetData(CubeMapFace.PositiveX, data);

                    data = new Color[RenderTarget.Size * RenderTarget.Size];
                    RenderTarget.GetData(CubeMapFace.PositiveY, data);
                    Flip(ref data);
                    RenderTarget.SetData(CubeMapFace.PositiveY, data);

                    data = new Color[RenderTarget.Size * RenderTarget.Size];
                    RenderTarget.GetData(CubeMapFace.PositiveZ, data);
                    Flip(ref data);
                    RenderTarget.SetData(CubeMapFace.PositiveZ, data);
                    break;
                case SurfaceFormat.Bgr565:
                    Bgr565[] data565 = new Bgr565[RenderTarget.Size * RenderTarget.Size];
                    RenderTarget.GetData(CubeMapFace.NegativeX, data565);
                    Flip(ref data565);
                    RenderTarget.SetData(CubeMapFace.NegativeX, data565);

                    data565 = new Bgr565[RenderTarget.Size * RenderTarget.Size];
                    RenderTarget.GetData(CubeMapFace.NegativeY, data565);
                    Flip(ref data565);
                    RenderTarget.SetData(CubeMapFace.NegativeY, data565);
                    
                    data565 = new Bgr565[RenderTarget.Size * RenderTarget.Size];
                    RenderTarget.GetData(CubeMapFace.NegativeZ, data565);
                    Flip(ref data565);
                    RenderTarget.SetData(CubeMapFace.NegativeZ, data565);

                    data565 = new Bgr565[RenderTarget.Size * RenderTarget.Size];
                    RenderTarget.GetData(CubeMapFace.PositiveX, data565);
                    Flip(ref data565);
                    RenderTarget.SetData(CubeMapFace.PositiveX, data565);

                    data565 = new Bgr565[RenderTarget.Size * RenderTarget.Size];
                    RenderTarget.GetData(CubeMapFace.PositiveY, data565);
                    Flip(ref data565);
                    RenderTarget.SetData(CubeMapFace.PositiveY, data565);

                    data565 = new Bgr565[RenderTarget.Size * RenderTarget.Size];
                    RenderTarget.GetData(CubeMapFace.PositiveZ, data565);
                    Flip(ref data565);
                    RenderTarget.SetData(CubeMapFace.PositiveZ, data565);
                    break;
                default:
                    throw new Exception("not supported format");
            }
        }

        /// <summary>
        /// Mirrors left to right: row i keeps its place while column j takes column Size-1-j. With
        /// Size 4, row 0 becomes data[3], data[2], data[1], data[0]. A new array is built and
        /// handed back through ref, so reads never see pixels that were already swapped. data must
        /// hold Size×Size elements laid out row by row.
        /// </summary>
        private void Flip(ref Color[] data)
        {
            Color[] tmp = new Color[data.Length];
            for (int i = 0; i < RenderTarget.Size; i++)
            {
                for (int j = 0; j < RenderTarget.Size; j++)
                {
                    tmp[i * RenderTarget.Size + j] = data[i * RenderTarget.Size + (RenderTarget.Size - 1 - j)];
                }
            }

            data = tmp;
        }

        /// <summary>
        /// Same left-to-right mirror as the Color version, for 16-bit Bgr565 surfaces.
        /// </summary>
        private void Flip(ref Bgr565[] data)
        {
            Bgr565[] tmp = new Bgr565[data.Length];
            for (int i = 0; i < RenderTarget.Size; i++)
            {
                for (int j = 0; j < RenderTarget.Size; j++)
                {
                    tmp[i * RenderTarget.Size + j] = data[i * RenderTarget.Size + (RenderTarget.Size - 1 - j)];
                }
            }

            data = tmp;
        }

        /// <summary>
        /// An entity already in the list is ignored; a new one triggers a full re-sort so Draw
        /// keeps comparer order.
        /// </summary>
        public void Add(IXDrawable entity)
        {
            if (!DrawableEntities.Contains(entity))
            {
                DrawableEntities.Add(entity);
                DrawableEntities.Sort(new XDrawableComparer());
            }
        }

        /// <summary>
        /// Removal keeps the order of the remaining entries, so no re-sort is needed.
        /// </summary>
        public void Remove(IXDrawable entity)
        {
            if (DrawableEntities.Contains(entity))
            {
                DrawableEntities.Remove(entity);
            }
        }

        /// <summary>
        /// Setting the position rebuilds all six cameras at once.
        /// </summary>
        public Vector3 Position
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;

                BuildCameras();
            }
        }

        /// <summary>
        /// A 90° field of view at aspect 1 makes each camera cover exactly one cube face, so the
        /// six views together cover every direction. Scene is copied from this entity as it is at
        /// the time of the call and is not tracked later.
        /// </summary>
        private void BuildCameras()
        {
            float fov = MathHelper.ToRadians(90);
            float near = 0.01f;
            float far = 1000;

            _cameraNegativeX.Aspect = 1;
            _cameraNegativeX.Position = Position;
            _cameraNegativeX.Scene = this.Scene;
            _cameraNegativeX.VerticalFieldOfView = fov;

            _cameraNegativeX.Projection = Matrix.CreatePerspectiveFieldOfView(fov, 1, near, far);
            // The look-at matrix from Position toward the face's axis is stored in the camera's
            // World.
            _cameraNegativeX.World = Matrix.CreateLookAt(this.Position, this.Position + new Vector3(-1, 0, 0), Vector3.Up);

            _cameraPositiveX.Aspect = 1;
            _cameraPositiveX.Position = Position;
            _cameraPositiveX.Scene = this.Scene;
            _cameraPositiveX.VerticalFieldOfView = fov;

            _cameraPositiveX.Projection = Matrix.CreatePerspectiveFieldOfView(fov, 1, near, far);
            _cameraPositiveX.World = Matrix.CreateLookAt(this.Position, this.Position + new Vector3(1, 0, 0), Vector3.Up);

            _cameraNegativeY.Aspect = 1;
            _cameraNegativeY.Position = Position;
            _cameraNegativeY.Scene = this.Scene;
            _cameraNegativeY.VerticalFieldOfView = fov;

            _cameraNegativeY.Projection = Matrix.CreatePerspectiveFieldOfView(fov, 1, near, far);
            // Looking straight down, Vector3.Up would be parallel to the view direction and leave
            // CreateLookAt without a defined orientation, so -Z serves as up instead. The +Y
            // camera uses +Z for the same reason.
            _cameraNegativeY.World = Matrix.CreateLookAt(this.Position, this.Position + new Vector3(0, -1, 0), new Vector3(0, 0, -1));

            _cameraPositiveY.Aspect = 1;
            _cameraPositiveY.Position = Position;
            _cameraPositiveY.Scene = this.Scene;
            _cameraPositiveY.VerticalFieldOfView = fov;

            _cameraPositiveY.Projection = Matrix.CreatePerspectiveFieldOfView(fov, 1, near, far);
            _cameraPositiveY.World = Matrix.CreateLookAt(this.Position, this.Position + new Vector3(0, 1, 0), new Vector3(0, 0, 1));

            _cameraNegativeZ.Aspect = 1;
            _cameraNegativeZ.Position = Position;
            _cameraNegativeZ.Scene = this.Scene;
            _cameraNegativeZ.VerticalFieldOfView = fov;

            _cameraNegativeZ.Projection = Matrix.CreatePerspectiveFieldOfView(fov, 1, near, far);
            _cameraNegativeZ.World = Matrix.CreateLookAt(this.Position, this.Position + new Vector3(0, 0, -1), Vector3.Up);

            _cameraPositiveZ.Aspect = 1;
            _cameraPositiveZ.Position = Position;
            _cameraPositiveZ.Scene = this.Scene;
            _cameraPositiveZ.VerticalFieldOfView = fov;

            _cameraPositiveZ.Projection = Matrix.CreatePerspectiveFieldOfView(fov, 1, near, far);
            _cameraPositiveZ.World = Matrix.CreateLookAt(this.Position, this.Position + new Vector3(0, 0, 1), Vector3.Up);
        }

        /// <summary>
        /// Fills the faces from six textures instead of rendering them. Each texture is read as
        /// Color into an array of Size×Size pixels, so it is expected to match the cube's face
        /// size. Faces are written as given, without Flip.
        /// </summary>
        public void SetEnvironment(Texture2D positiveX, Texture2D positiveY, Texture2D positiveZ,
            Texture2D negativeX, Texture2D negativeY, Texture2D negativeZ)
        {
            int size = this.RenderTarget.Size;
            Color[] data = new Color[size * size];

            positiveX.GetData(data);
            SetFaceData(CubeMapFace.PositiveX, data);

            data = new Color[size * size];
            positiveY.GetData(data);
            SetFaceData(CubeMapFace.PositiveY, data);

            data = new Color[size * size];
            positiveZ.GetData(data);
            SetFaceData(CubeMapFace.PositiveZ, data);

            data = new Color[size * size];
            negativeX.GetData(data);
            SetFaceData(CubeMapFace.NegativeX, data);

            data = new Color[size * size];
            negativeY.GetData(data);
            SetFaceData(CubeMapFace.NegativeY, data);

            data = new Color[size * size];
            negativeZ.GetData(data);
            SetFaceData(CubeMapFace.NegativeZ, data);
        }

        private void SetFaceData(CubeMapFace face, Color[] data)
        {
            // Bgr565 stores no alpha, so each Color goes through ToVector3, which drops alpha, and
            // is packed to 16 bits. For any other format the Color array is written unchanged.
            if (RenderTarget.Format == SurfaceFormat.Bgr565)
            {
                Bgr565[] data565 = new Bgr565[data.Length];
                for (int i = 0; i < data.Length; i++)
                {
                    data565[i] = new Bgr565(data[i].ToVector3());
                }
                RenderTarget.SetData(face, data565);
            }
            else
            {
                RenderTarget.SetData(face, data);
            }
        }
    }
}
