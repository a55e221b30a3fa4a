/*
 * A rectangle turned by an angle about its centre, for hit tests on the tilted screen controls:
 * Contains turns the point back by the angle and tests it against the plain rectangle.
 */
using System;
using Microsoft.Xna.Framework;

namespace Dalderel
{
    public class RotatedRectangle
    {
        public RotatedRectangle(Rectangle rectangle, float rotation)
        {
            Rectangle = rectangle;
            Rotation = rotation;
        }

        public Rectangle Rectangle { get; private set; }

        public float Rotation { get; private set; }

        public bool Contains(Vector2 point)
        {
            var center = new Vector2(Rectangle.Center.X, Rectangle.Center.Y);
            var local = Vector2.Transform(point - center, Matrix.CreateRotationZ(-Rotation)) + center;
            return local.X >= Rectangle.Left && local.X < Rectangle.Right && local.Y >= Rectangle.Top && local.Y < Rectangle.Bottom;
        }
    }
}
