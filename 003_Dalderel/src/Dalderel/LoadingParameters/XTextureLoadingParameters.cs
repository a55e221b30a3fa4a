/*
 * Loading parameters for controls that draw up to three textures: Initialize loads each named
 * texture through the scene's content manager (or the one assigned) unless it was set already. A
 * missing name leaves its texture null; an empty name (no picture) gives the game's transparent
 * texture.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;

namespace Dalderel.LoadingParameters
{
    public class XTextureLoadingParameters : IXTextureLoadingParameters
    {
        public XTextureLoadingParameters(String textureName)
            : this(textureName, null, null)
        {
        }

        public XTextureLoadingParameters(String textureName, String textureName2)
            : this(textureName, textureName2, null)
        {
        }

        public XTextureLoadingParameters(String textureName, String textureName2, String textureName3)
        {
            TextureName = textureName;
            TextureName2 = textureName2;
            TextureName3 = textureName3;
        }

        public String TextureName { get; set; }
        public String TextureName2 { get; set; }
        public String TextureName3 { get; set; }

        public Texture2D Texture { get; set; }
        public Texture2D Texture2 { get; set; }
        public Texture2D Texture3 { get; set; }

        public XContentManager ContentManager { get; set; }

        public virtual void Initialize(XScene scene)
        {
            XContentManager contentManager = ContentManager ?? scene.Content;
            Texture = Texture ?? Load(scene, contentManager, TextureName);
            Texture2 = Texture2 ?? Load(scene, contentManager, TextureName2);
            Texture3 = Texture3 ?? Load(scene, contentManager, TextureName3);
        }

        private static Texture2D Load(XScene scene, XContentManager contentManager, String textureName)
        {
            if (textureName == null)
                return null;
            return textureName.Length == 0 ? scene.Game.TransparentTexture : contentManager.Load<Texture2D>(textureName);
        }

        public void Dispose()
        {
        }
    }
}
