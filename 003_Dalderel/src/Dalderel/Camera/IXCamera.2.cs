using Microsoft.Xna.Framework;
using Dalderel.Core.Interfaces;

namespace Dalderel.Camera
{
    public interface IXCamera : IXTransformable
    {
        Matrix Projection { get; }
        float Aspect { get; set; }
        float VerticalFieldOfView { get; set; }
        Vector3 Position { get; }
        Vector3 Up { get; }
        Vector3 Forward { get; }
        Vector3 Velocity { get; }

        void Update(GameTime gameTime);
    }
}
