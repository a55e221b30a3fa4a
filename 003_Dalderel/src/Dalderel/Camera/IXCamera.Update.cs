/*
 * Gives cameras a per-frame Update taking the game's time.
 */
using Microsoft.Xna.Framework;
using Dalderel.Core.Interfaces;

namespace Dalderel.Camera
{
    public partial interface IXCamera : IXTransformable
    {
        void Update(GameTime gameTime);
    }
}
