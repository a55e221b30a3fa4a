/*
 * A directional light that copies its colors, enabled flag and one fixed Direction into every
 * bound material on each Update. The direction starts at (1, 1, 1) and is passed on without
 * normalizing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace WelmeVia.Lighting
{
    public class XVirtualDirectLight : XVirtualLight
    {
        public XVirtualDirectLight()
        {
            Direction = new Vector3(1, 1, 1);
        }

        public Vector3 Direction { get; set; }

        override public void Update(GameTime gameTime)
        {
            foreach (var material in Materials)
            {
                material.DirectionalLight.DiffuseColor = DiffuseColor;
                material.DirectionalLight.SpecularColor = SpecularColor;
                material.DirectionalLight.Enabled = Enabled;
                material.DirectionalLight.Direction = Direction;
            }
        }
    }
}
