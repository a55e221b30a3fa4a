/*
 * A control that only takes up a rectangle in a layout and has no behaviour of its own.
 */
using Microsoft.Xna.Framework;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Core;

namespace Dalderel.XFrame.Controls
{
    public class XFramePlaceHolder : Core.XFrameControl
    {
        public XFramePlaceHolder(Microsoft.Xna.Framework.Rectangle boundingBox)
        {
            BoundingBox = boundingBox;
        }

        /// <summary>
        /// The box set in the constructor is kept as it is, and all draw overloads render nothing.
        /// </summary>
        public override void UpdateBoundingBox()
        {
            
        }

        public override void Draw(Microsoft.Xna.Framework.GameTime gameTime)
        {
            
        }

        public override void Draw(Microsoft.Xna.Framework.Vector2 offset)
        {
            
        }

        public override void Draw()
        {
            
        }
    }
}
