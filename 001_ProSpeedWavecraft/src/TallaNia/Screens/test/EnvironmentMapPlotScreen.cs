/*
 * Shows the six faces of a cube render target on a popup screen and lets a DUMP button save each
 * face as a JPEG to the media library. The constructor stacks six face-sized texture controls in a
 * scroll panel and subscribes to scene initialization. The initialization handler then copies each
 * cube face's pixels into its own Texture2D and hands it to the matching control. The DUMP handler
 * encodes those same textures, so it reads textures that are only assigned once initialization has
 * run. The Back button closes the screen.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.Entities;
using Dalderel.Input;
using Dalderel.ScreenManagement;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls;
using Dalderel.XFrame.Core;
using TallaNia.UI.Controls;

namespace TallaNia.Screens.test
{
    internal class EnvironmentMapPlotScreen : XScene
    {
        private XFrameTexture _texture1;
        private XFrameTexture _texture2;
        private XFrameTexture _texture3;
        private XFrameTexture _texture4;
        private XFrameTexture _texture5;
        private XFrameTexture _texture6;

        /// <summary>
        /// The cube whose faces are displayed; its RenderTarget.Size is used both as the edge
        /// length of every face texture and as the vertical step between the controls.
        /// </summary>
        private XRenderTargetCube _renderTargetCube;
        public EnvironmentMapPlotScreen(XContentManager contentManager, XRenderTargetCube renderTargetCube) : base(contentManager)
        {
            IsPopup = true;

            _renderTargetCube = renderTargetCube; // save for later

            // we should put these in a scroll container
            XFrameScrollPanel scrollContainer = new XFrameScrollPanel();
            Add(scrollContainer);

            // Faces are square and sit in one column at x = 400, each starting one face-height
            // below the previous; with Size 256 the tops fall at y = 100, 356, 612, 868, 1124 and
            // 1380.
            _texture1 = new XFrameTexture(new Vector2(400, 100), new Vector2(_renderTargetCube.RenderTarget.Size));
            scrollContainer.Add(_texture1);

            _texture2 = new XFrameTexture(new Vector2(400, 100 + _renderTargetCube.RenderTarget.Size), new Vector2(_renderTargetCube.RenderTarget.Size));
            scrollContainer.Add(_texture2);

            _texture3 = new XFrameTexture(new Vector2(400, 100 + _renderTargetCube.RenderTarget.Size * 2), new Vector2(_renderTargetCube.RenderTarget.Size));
            scrollContainer.Add(_texture3);

            _texture4 = new XFrameTexture(new Vector2(400, 100 + _renderTargetCube.RenderTarget.Size * 3), new Vector2(_renderTargetCube.RenderTarget.Size));
            scrollContainer.Add(_texture4);

            _texture5 = new XFrameTexture(new Vector2(400, 100 + _renderTargetCube.RenderTarget.Size * 4), new Vector2(_renderTargetCube.RenderTarget.Size));
            scrollContainer.Add(_texture5);

            _texture6 = new XFrameTexture(new Vector2(400, 100 + _renderTargetCube.RenderTarget.Size * 5), new Vector2(_renderTargetCube.RenderTarget.Size));
            scrollContainer.Add(_texture6);

            // A rectangle at x = 400 with zero width and a height of 1000, added to the scroll
            // panel after the six textures.
            XFramePlaceHolder placeHolder = new XFramePlaceHolder(new Rectangle(400, 0, 0, 1000));

            scrollContainer.Add(placeHolder);

            // The controls have no texture until this handler runs, because the face data is read
            // only after the scene is initialized.
            OnSceneInitialized += EnvironmentMapPlotScreen_OnSceneInitialized;

            // add dump button
            AnimatedTextButton devItem2 = new AnimatedTextButton("DUMP", new Vector2(600, 402), -4);
            // The button is added to the scene itself rather than to the scroll panel, and it is
            // loaded with its own small-font parameters.
            devItem2.OnSelected += devItem2_OnSelected;
            Add(devItem2,
                new Dalderel.LoadingParameters.XSpriteBatchTextLoadingParameters("UI//smallfont"));

        }

        /// <summary>
        /// Files are written in the order NegativeX, NegativeY, NegativeZ, PositiveX, PositiveY,
        /// PositiveZ, which must match the face order the initialization handler assigns to
        /// _texture1 through _texture6. Each face gets its own memory stream and is encoded at that
        /// texture's own width and height.
        /// </summary>
        private void devItem2_OnSelected(AnimatedTextButton button)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                _texture1.Texture.SaveAsJpeg(stream, _texture1.Texture.Width, _texture1.Texture.Height);

                // SaveAsJpeg leaves the stream position at the end of the written data, so it is
                // rewound to let SavePicture read the JPEG from the start instead of finding no
                // bytes.
                stream.Position = 0;
                MediaLibrary mediaLibrary = new MediaLibrary();
                mediaLibrary.SavePicture("negativeX.jpg", stream);
            }

            using (MemoryStream stream = new MemoryStream())
            {
                _texture2.Texture.SaveAsJpeg(stream, _texture2.Texture.Width, _texture2.Texture.Height);

                stream.Position = 0;
                MediaLibrary mediaLibrary = new MediaLibrary();
                mediaLibrary.SavePicture("NegativeY.jpg", stream);
            }

            using (MemoryStream stream = new MemoryStream())
            {
                _texture3.Texture.SaveAsJpeg(stream, _texture3.Texture.Width, _texture3.Texture.Height);

                stream.Position = 0;
                MediaLibrary mediaLibrary = new MediaLibrary();
                mediaLibrary.SavePicture("NegativeZ.jpg", stream);
            }

            using (MemoryStream stream = new MemoryStream())
            {
                _texture4.Texture.SaveAsJpeg(stream, _texture4.Texture.Width, _texture4.Texture.Height);

                stream.Position = 0;
                MediaLibrary mediaLibrary = new MediaLibrary();
                mediaLibrary.SavePicture("positiveX.jpg", stream);
            }

            using (MemoryStream stream = new MemoryStream())
            {
                _texture5.Texture.SaveAsJpeg(stream, _texture5.Texture.Width, _texture5.Texture.Height);

                stream.Position = 0;
                MediaLibrary mediaLibrary = new MediaLibrary();
                mediaLibrary.SavePicture("positiveY.jpg", stream);
            }

            using (MemoryStream stream = new MemoryStream())
            {
                _texture6.Texture.SaveAsJpeg(stream, _texture6.Texture.Width, _texture6.Texture.Height);

                stream.Position = 0;
                MediaLibrary mediaLibrary = new MediaLibrary();
                mediaLibrary.SavePicture("positiveZ.jpg", stream);
            }

        }

        /// <summary>
        /// Every face gets a new Color array and a new Texture2D because each control keeps a
        /// reference to the texture it is given; sharing one texture would make all six controls
        /// show the last face. The array holds Size × Size pixels, for example 256 × 256 = 65,536
        /// Colors, which matches the length one face needs for GetData.
        /// </summary>
        private void EnvironmentMapPlotScreen_OnSceneInitialized(XScene scene)
        {

            // extract the data from the render target
            Color[] data = new Color[_renderTargetCube.RenderTarget.Size * _renderTargetCube.RenderTarget.Size];
            // The texture is created on the scene's graphics device with the same edge length as
            // the cube, so the array filled from the cube face has exactly the length that SetData
            // expects.
            Texture2D newTexture = new Texture2D(scene.Game.GraphicsDevice, _renderTargetCube.RenderTarget.Size, _renderTargetCube.RenderTarget.Size);

            _renderTargetCube.RenderTarget.GetData(CubeMapFace.NegativeX, data);
            newTexture.SetData(data);
            _texture1.Texture = newTexture;

            data = new Color[_renderTargetCube.RenderTarget.Size * _renderTargetCube.RenderTarget.Size];
            newTexture = new Texture2D(scene.Game.GraphicsDevice, _renderTargetCube.RenderTarget.Size, _renderTargetCube.RenderTarget.Size);
            _renderTargetCube.RenderTarget.GetData(CubeMapFace.NegativeY, data);
            newTexture.SetData(data);
            _texture2.Texture = newTexture;

            data = new Color[_renderTargetCube.RenderTarget.Size * _renderTargetCube.RenderTarget.Size];
            newTexture = new Texture2D(scene.Game.GraphicsDevice, _renderTargetCube.RenderTarget.Size, _renderTargetCube.RenderTarget.Size);
            _renderTargetCube.RenderTarget.GetData(CubeMapFace.NegativeZ, data);
            newTexture.SetData(data);
            _texture3.Texture = newTexture;

            data = new Color[_renderTargetCube.RenderTarget.Size * _renderTargetCube.RenderTarget.Size];
            newTexture = new Texture2D(scene.Game.GraphicsDevice, _renderTargetCube.RenderTarget.Size, _renderTargetCube.RenderTarget.Size);
            _renderTargetCube.RenderTarget.GetData(CubeMapFace.PositiveX, data);
            newTexture.SetData(data);
            _texture4.Texture = newTexture;

            data = new Color[_renderTargetCube.RenderTarget.Size * _renderTargetCube.RenderTarget.Size];
            newTexture = new Texture2D(scene.Game.GraphicsDevice, _renderTargetCube.RenderTarget.Size, _renderTargetCube.RenderTarget.Size);
            _renderTargetCube.RenderTarget.GetData(CubeMapFace.PositiveY, data);
            newTexture.SetData(data);
            _texture5.Texture = newTexture;

            data = new Color[_renderTargetCube.RenderTarget.Size * _renderTargetCube.RenderTarget.Size];
            newTexture = new Texture2D(scene.Game.GraphicsDevice, _renderTargetCube.RenderTarget.Size, _renderTargetCube.RenderTarget.Size);
            _renderTargetCube.RenderTarget.GetData(CubeMapFace.PositiveZ, data);
            newTexture.SetData(data);
            _texture6.Texture = newTexture;


        }

        /// <summary>
        /// Pressing Back closes the popup, but base input handling still runs afterward in the same
        /// call.
        /// </summary>
        public override void HandleInput(XInputState input)
        {
            if (input.IsButtonPressed(Buttons.Back))
            {
                Close();
            }
            base.HandleInput(input);
        }
    }
}
