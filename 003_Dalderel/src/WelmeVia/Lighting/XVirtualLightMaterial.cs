/*
 * Pairs an XNA directional light with a transformable object.
 */
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core.Interfaces;

namespace WelmeVia.Lighting
{
    public struct XVirtualLightMaterial
    {
        public DirectionalLight DirectionalLight;
        public IXTransformable Transformable;
    }
}
