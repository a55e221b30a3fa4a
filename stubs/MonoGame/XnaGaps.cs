// The two XNA 4.0 members that MonoGame 3.8.6 lacks: MediaLibrary.SavePicture (saves the picture
// to a file in the working folder) and the Texture2D.FromStream overload that scales the image (on
// the game's thread, which owns the graphics device, as the game calls it from its downloads too).
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Media
{
    public static class MediaLibraryExtensions
    {
        public static void SavePicture(this MediaLibrary library, string name, Stream source)
        {
            using (var file = File.Create(name))
                source.CopyTo(file);
        }
    }
}

namespace Microsoft.Xna.Framework.Graphics
{
    public static class Texture2DExtensions
    {
        extension(Texture2D)
        {
            /// <summary>
            /// Reads the image and scales it to the given size; with zoom the aspect ratio is kept
            /// and the image is cropped to fill the size.
            /// </summary>
            public static Texture2D FromStream(GraphicsDevice graphicsDevice, Stream stream, int width, int height, bool zoom)
            {
                return Stubs.PhoneHost.OnGameThread(() => Scaled(graphicsDevice, stream, width, height, zoom));
            }
        }

        private static Texture2D Scaled(GraphicsDevice graphicsDevice, Stream stream, int width, int height, bool zoom)
        {
            using (var source = Texture2D.FromStream(graphicsDevice, stream))
            {
                var sourceRectangle = source.Bounds;
                if (zoom)
                {
                    var scale = Math.Max(width / (float)source.Width, height / (float)source.Height);
                    var cropWidth = (int)(width / scale);
                    var cropHeight = (int)(height / scale);
                    sourceRectangle = new Rectangle((source.Width - cropWidth) / 2, (source.Height - cropHeight) / 2, cropWidth, cropHeight);
                }
                var target = new RenderTarget2D(graphicsDevice, width, height);
                var previousTargets = graphicsDevice.GetRenderTargets();
                graphicsDevice.SetRenderTarget(target);
                graphicsDevice.Clear(Color.Transparent);
                using (var spriteBatch = new SpriteBatch(graphicsDevice))
                {
                    spriteBatch.Begin();
                    spriteBatch.Draw(source, new Rectangle(0, 0, width, height), sourceRectangle, Color.White);
                    spriteBatch.End();
                }
                graphicsDevice.SetRenderTargets(previousTargets);
                return target;
            }
        }
    }
}
