/*
 * Loading parameters of the sky box: the six face textures, named as seen from inside (front is
 * -Z, back +Z, left -X, right +X, up +Y, down -Y), each taken at the mip level LevelOfDetail; the
 * box's edge length and its offset from the origin.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;

namespace Dalderel.LoadingParameters
{
    public class XSkyBoxLoadingParameters : IXLoadingParameters
    {
        private readonly String[] _textureNames;

        public XSkyBoxLoadingParameters(String front, String back, String left, String right, String up, String down)
        {
            _textureNames = new[] { front, back, left, right, up, down };
            Size = 700f;
        }

        public int LevelOfDetail { get; set; }
        public float Size { get; set; }
        public Vector3 Offset { get; set; }

        public Texture2D FrontTexture { get; private set; }
        public Texture2D BackTexture { get; private set; }
        public Texture2D LeftTexture { get; private set; }
        public Texture2D RightTexture { get; private set; }
        public Texture2D UpTexture { get; private set; }
        public Texture2D DownTexture { get; private set; }

        public XContentManager ContentManager { get; set; }

        public void Initialize(XScene scene)
        {
            FrontTexture = Load(scene, _textureNames[0]);
            BackTexture = Load(scene, _textureNames[1]);
            LeftTexture = Load(scene, _textureNames[2]);
            RightTexture = Load(scene, _textureNames[3]);
            UpTexture = Load(scene, _textureNames[4]);
            DownTexture = Load(scene, _textureNames[5]);
        }

        private Texture2D Load(XScene scene, String textureName)
        {
            var texture = (ContentManager ?? scene.Content).Load<Texture2D>(textureName);
            return LevelOfDetail == 0 ? texture : texture.GetLevel(scene.Game.GraphicsDevice, false, LevelOfDetail);
        }

        public void Dispose()
        {
        }
    }
}
