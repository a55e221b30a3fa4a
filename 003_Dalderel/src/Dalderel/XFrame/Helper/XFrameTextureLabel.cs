/*
 * Draws a texture as a screen-space label centred on a point in the 3D scene, projecting that
 * point through the scene camera on every Draw. The point is either a stored Position or the
 * translation of an attached IXTransformable, which takes precedence. Initialize picks the texture
 * from the loading parameters, or the game's blank texture if there is no entry. Scene is not set
 * there and must be assigned before Draw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using System.Xml.Serialization;

namespace Dalderel.XFrame.Helper
{
    public class XFrameTextureLabel : IXDrawable, IXTranslationable, IXEntity
    {
        private Vector3 _position;
        private Texture2D _texture;
        private bool _visible = true;

        public XFrameTextureLabel()
        {
            Position = Vector3.Zero;
            Color = Color.White;
            Transformable = null;
        }

        public XFrameTextureLabel(Vector3 position)
        {
            Position = position;
            Color = Color.White;
            Transformable = null;
        }

        public XFrameTextureLabel(IXTransformable transformable)
        {
            // _position is left at its default of zero; Position reads the transformable's
            // translation while one is attached.
            Color = Color.White;
            Transformable = transformable;
        }

        public IXTransformable Transformable { get; set; }
        public Color Color { get; set; }
        public Vector2 HalfSize { get; set; }

        public Texture2D Texture
        {
            get { return _texture; }
            set
            {
                _texture = value;
                // Reads the new texture through the property, so assigning null throws here; a
                // 32x16 texture gives a HalfSize of (16, 8).
                HalfSize = new Vector2(Texture.Width / 2f, Texture.Height / 2f);
            }
        }

        public XScene Scene { get; set; }

        public int InitializeOderIndex { get; private set; }

        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            try
            {
                // Without an entry for this label, it falls back to the game's blank texture.
                if (loadingParameters.ContainsKey(this))
                {
                    Texture = ((XTextureLoadingParameters) loadingParameters[this]).Texture;
                }
                else
                {
                    Texture = scene.Game.BlankTexture;
                }
            }
            catch (Exception ex)
            {
                // Errors, such as parameters of another type, are logged and leave the texture
                // unchanged.
                XConsole.GetConsoleInstance().WriteLine(ex.Message, Color.Red);
            }
        }

        public void Unload()
        {
        }

        public int DrawOderIndex { get; set; }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        public void Draw(GameTime gameTime)
        {
            var pos = Scene.Game.GraphicsDevice.Viewport.Project(Position, Scene.Camera.Projection,
                                                                 Scene.Camera.World,
                                                                 Matrix.Identity);
            // Only a projected depth strictly between 0 and 1 is drawn, so points outside the
            // camera's depth range are skipped.
            if (pos.Z > 0 && pos.Z < 1)
            {
                Scene.Game.SpriteBatch.Begin();

                // The destination rectangle is centred on the projected point, with coordinates
                // truncated to int: a point at (400, 240) with a 32x16 texture gives (384, 232,
                // 32, 16).
                Scene.Game.SpriteBatch.Draw(Texture,
                                            new Rectangle((int) (pos.X - HalfSize.X),
                                                          (int) (pos.Y - HalfSize.Y),
                                                          Texture.Width, Texture.Height), Color);

                Scene.Game.SpriteBatch.End();
            }
        }

        public Vector3 Position
        {
            get
            {
                // While a transformable is attached, a value set here is stored but not returned.
                if (Transformable != null)
                {
                    return Transformable.World.Translation;
                }

                return _position;
            }
            set { _position = value; }
        }
    }
}
