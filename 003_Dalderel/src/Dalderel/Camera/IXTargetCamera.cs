/*
 * Camera contract that adds a settable position, target and up vector.
 */
using Microsoft.Xna.Framework;

namespace Dalderel.Camera
{
    public interface IXTargetCamera : IXCamera
    {
        new Vector3 Position { get; set; }
        Vector3 Target { get; set; }
        new Vector3 Up { get; set; }
    }
}
