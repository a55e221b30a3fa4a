/*
 * Handler signature that receives a single touch location.
 */
using Microsoft.Xna.Framework.Input.Touch;

namespace Dalderel.Input
{
    public delegate void Touched(TouchLocation touchLocation);
}
