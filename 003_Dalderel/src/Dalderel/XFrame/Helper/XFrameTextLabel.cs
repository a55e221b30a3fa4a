/*
 * Draws a text string at the screen point where a 3D position projects. The position comes from
 * the attached transformable's world translation when one is set, and from a stored vector
 * otherwise. Initialize picks the sprite font: the loading-parameters entry keyed by this instance
 * if present, else the game's default font. Every font or text change re-measures the string to
 * refresh Origin. Draw projects the position every frame and draws only when the projected depth
 * lies strictly between 0 and 1.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using System;

namespace Dalderel.XFrame.Helper
{
	public class XFrameTextLabel : IXDrawable, IXTranslationable
	{
		private SpriteFont _font;
		private Vector3 _position;
		private string _text;
		private bool _visible = true;

		public XFrameTextLabel()
		{
			_position = Vector3.Zero;
			_text = "Dalderel";
			Color = Color.White;
			Offset = Vector2.Zero;
		    Transformable = null;
		}

		public XFrameTextLabel(Vector3 position)
		{
			_position = position;
			_text = "Dalderel";
			Color = Color.White;
			Offset = Vector2.Zero;
		    Transformable = null;
		}

		public XFrameTextLabel(string text, Vector3 position)
		{
			_position = position;
			_text = text;
			Color = Color.White;
			Offset = Vector2.Zero;
            Transformable = null;
		}

        /// <summary>
        /// The stored position stays at its Vector3.Zero default here, and Position reports the
        /// transformable's world translation for as long as Transformable is not null.
        /// </summary>
        public XFrameTextLabel(string text, IXTransformable transformable)
        {
            _text = text;
            Color = Color.White;
            Offset = Vector2.Zero;
            Transformable = transformable;
        }

		#region IXTextable Members

		#region IXColourable Members

		public SpriteFont Font
		{
			get { return _font; }
			set
			{
				_font = value;
				UpdateFont();
			}
		}

		#endregion

        public IXTransformable Transformable { get; set; }
		/// <summary>
		/// Half the measured size of Text in Font, so a string measuring 80 by 20 gives (40, 10);
		/// only UpdateFont sets it, and Draw does not pass it to DrawString.
		/// </summary>
		public Vector2 Origin { get; private set; }

		public string Text
		{
			get { return _text; }
			set
			{
				_text = value;
				UpdateFont();
			}
		}

		#endregion

		#region IXColourable Members

		public Color Color { get; set; }

		#endregion

		#region IXDrawable Members

		public Vector2 Offset { get; set; }

		#endregion

		#region IXEntity Members

		public XScene Scene { get; set; }
		public int InitializeOderIndex { get; private set; }

		public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
		{
			// Assigned before the try so the label still has the game font if reading the
			// parameters throws, for example when the entry for this label is not an
			// XSpriteBatchTextLoadingParameters and the cast fails.
			Font = scene.Game.Font;
			try
			{
				if (loadingParameters.ContainsKey(this))
				{
					Font = ((XSpriteBatchTextLoadingParameters) loadingParameters[this]).SpriteFont;
				}
				else
				{
					Font = scene.Game.Font;
				}

				UpdateFont();
			}
			catch (Exception ex)
			{
				// The error is logged in red and swallowed, so the caller never sees the exception
				// and the label keeps whatever font was last assigned.
				XConsole.GetConsoleInstance().WriteLine(ex.Message, Color.Red);
			}
		}

		public void Unload()
		{
		}

		#endregion

		#region IXDrawable Members

		public int DrawOderIndex { get; set; }

		public bool Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}

		public void Draw(GameTime gameTime)
		{
			// The camera's World matrix is passed as the view argument, with identity as the model
			// world, so X and Y come out in viewport pixels and Z as a 0-to-1 depth.
			Vector3 vector3 = Scene.Game.GraphicsDevice.Viewport.Project(Position, Scene.Camera.Projection,
			                                                             Scene.Camera.World, Matrix.Identity);

			// A depth of 0 or less lies at or before the near plane, and 1 or more at or beyond
			// the far plane; both cases are skipped.
			if (vector3.Z > 0 && vector3.Z < 1)
			{
				// Each label opens and closes its own SpriteBatch pass, so Draw must not be called
				// while another Begin is still open on the same batch.
				Scene.Game.SpriteBatch.Begin();
				Scene.Game.SpriteBatch.DrawString(Font, Text,
				                                  new Vector2(vector3.X, vector3.Y) + Offset,
				                                  Color);
				Scene.Game.SpriteBatch.End();
			}
		}

		#endregion

		#region IXTranslationable Members

		public Vector3 Position
		{
			get
			{
			    // The transformable takes precedence, so a value written to Position while one is
			    // attached is stored but only shows once Transformable is cleared.
			    if (Transformable != null)
			        return Transformable.World.Translation;
			    return _position;
			}
			set { _position = value; }
		}

		#endregion

		#region IXTextable Members

		private void UpdateFont()
		{
			// Text can change before any font exists; Origin then stays as it was until a font is
			// assigned.
			if (Font == null)
				return;
			Vector2 size = Font.MeasureString(Text);
			Origin = size/2.0f;
		}

		#endregion
	}
}
