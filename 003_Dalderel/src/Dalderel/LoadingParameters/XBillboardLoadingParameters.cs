/*
 * Prepares the AlphaTestEffect a billboard draws with, in one of two ways chosen by the
 * constructor: loading a named XEffect and taking an instance of it, or building a new
 * AlphaTestEffect from a diffuse color and a texture. Content comes from the ContentManager
 * property when it is set and from the scene's content manager otherwise. Every failure, including
 * an effect of the wrong type, is logged to the console in red and not rethrown, so Effect can be
 * null after Initialize.
 */
using Dalderel.Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core.Debug;
using System;
using Dalderel.XTend;


namespace Dalderel.LoadingParameters
{
    public class XBillboardLoadingParameters : IXLoadingParameters
    {
        #region Fields
        /// <summary>
        /// True only for the color-and-texture constructor; it fixes which branch Initialize takes.
        /// </summary>
        private readonly bool _createEffect;
         internal AlphaTestEffect Effect;
        #endregion Fields
        #region Constructor

        public XBillboardLoadingParameters(string effectName, float width, float height)
        {
            EffectName = effectName;
            Width = width;
            Height = height;
            _createEffect = false;
        }

        public XBillboardLoadingParameters(Vector3 color, string textureName,  float width, float height)
        {
            Color = color;
            TextureName = textureName;
            Width = width;
            Height = height;
            _createEffect = true;
        }
 


 		#endregion Constructor
        #region Properties
        public string EffectName { get; set; }
        public Vector3 Color { get; set; }
        public string TextureName { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        #endregion Properties
        #region Abstraction

        public void Initialize(XScene scene)
        {
            XContentManager contentManager = ContentManager ?? scene.Content;

            try
            {
                if (!_createEffect)
                    Effect = contentManager.Load<XEffect>(EffectName).GetInstance(scene.Game.GraphicsDevice, contentManager) as
                        AlphaTestEffect;
                else
                {
                    Effect = new AlphaTestEffect(scene.Game.GraphicsDevice);
                    Effect.DiffuseColor = Color;
                    Effect.Texture = contentManager.Load<Texture2D>(TextureName);
                }
                // The as cast in the load branch yields null when the instance is not an
                // AlphaTestEffect. Throwing here sends that case into the same logging path as
                // load errors.
                if (Effect == null)
                {
                    throw new Exception("XBillboard requires an effect that implements IEffectMatrices");
                }
            }
            catch (Exception ex)
            {
                XConsole.GetConsoleInstance().WriteLine(ex.Message, Microsoft.Xna.Framework.Color.Red);
            }
        }
        public XContentManager ContentManager { get; set; }

        public void Dispose() 
        { 
        }

        #endregion Abstraction
    }
}
