/*
 * A point-like light that aims each bound material's directional light from Position toward that
 * material's transformable. The direction is recomputed on every Update, so it follows moving
 * objects.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace WelmeVia.Lighting
{
    public class XVirtualOmniLight : XVirtualLight
    {
        public XVirtualOmniLight()
        {
            Position = new Vector3(0, 0, 0);
        }

        public Vector3 Position { get; set; }

        override public void Update(GameTime gameTime)
        {
            foreach (var material in Materials)
            {
                material.DirectionalLight.DiffuseColor = DiffuseColor;
                material.DirectionalLight.SpecularColor = SpecularColor;
                material.DirectionalLight.Enabled = Enabled;
                // For example, a light at (0, 10, 0) and an object at the origin give (0, -1, 0).
                // If the object sits exactly at Position, the difference is zero and normalizing
                // it yields NaN components.
                material.DirectionalLight.Direction = Vector3.Normalize(material.Transformable.World.Translation - Position);
            }
        }
    }
}
