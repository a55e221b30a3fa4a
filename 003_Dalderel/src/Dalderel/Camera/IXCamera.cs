/*
 * Camera contract on top of IXEntity: lens and pose properties, a derived Forward, Velocity for
 * motion, and World and Projection for rendering. The cameras here store their look-at view matrix
 * in World.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Interfaces;

namespace Dalderel.Camera
{
    public partial interface IXCamera : IXEntity
    {
        float Aspect { get; set; }
        float VerticalFieldOfView { get; set; }
        Vector3 Position { get; set; }
        Vector3 Up { get; set; }
        Vector3 Forward { get; }

        /// <summary>
        /// a help information for computing velocity
        /// </summary>
        Vector3 Velocity { get; set; }

        /// <summary>
        /// world matrix
        /// </summary>
        Matrix World { get; set; }

        /// <summary>
        /// project matrix
        /// </summary>
        Matrix Projection { get; }
    }
}
