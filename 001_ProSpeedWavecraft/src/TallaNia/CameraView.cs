/*
 * Groups the settings for one camera view: position and look-at offsets, mass, stiffness and
 * damping values, and a Fixed flag.
 */
using Microsoft.Xna.Framework;

namespace TallaNia
{
    public struct CameraView
    {
        public float CameraDamping;
        public Vector3 CameraLookAtOffset;
        public float CameraMass;
        public Vector3 CameraPositionOffset;
        public float CameraStiffness;
        public bool Fixed;
    }
}
