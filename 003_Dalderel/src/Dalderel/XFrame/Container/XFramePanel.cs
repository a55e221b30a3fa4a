/*
 * Draws the container's visible controls in one sprite batch, switching to the crop viewport while
 * drawing when cropping is on and then restoring the viewport that was active before.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;

namespace Dalderel.XFrame.Container {
    public class XFramePanel : XFrameContainer {

        public XFramePanel() {
        }

        public XFramePanel(Rectangle rectangle)
            : base(rectangle) {
        }

        public override void Draw(GameTime gameTime) {
            // Saved before any change so that the previous viewport can be put back after cropped
            // drawing.
            Viewport viewport = Scene.Game.GraphicsDevice.Viewport;
            if (Crop) Scene.Game.GraphicsDevice.Viewport = CropViewPort;

            Scene.Game.SpriteBatch.Begin();

            for (int i = 0; i < XFrameControls.Count; i++) {
                var xFrameControl = XFrameControls[i];
                if (xFrameControl.Visible) xFrameControl.Draw();
            }

            Scene.Game.SpriteBatch.End();

            if (Crop) Scene.Game.GraphicsDevice.Viewport = viewport; 
        }
    }
}
