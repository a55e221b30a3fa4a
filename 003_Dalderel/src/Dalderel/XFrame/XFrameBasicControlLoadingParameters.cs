/*
 * Carries the name of a control's texture and its screen rectangle, given either a full rectangle
 * or just a top-left position. Initialize loads the texture through the assigned ContentManager,
 * falling back to the scene's content manager. In the position case it then builds the rectangle
 * from that position and the texture's size.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.LoadingParameters;

namespace Dalderel.XFrame
{
	public class XFrameBasicControlLoadingParameters : IXLoadingParameters
	{
		/// <summary>
		/// True only when built from a position; Rectangle then stays at its default until
		/// Initialize loads the texture.
		/// </summary>
		private readonly bool calculateRect;
		internal Texture2D Texture;
		private Vector2 _position;

		public XFrameBasicControlLoadingParameters(string textureName, Rectangle rectangle)
		{
			TextureName = textureName;
			Rectangle = rectangle;
			calculateRect = false;
		}

		public XFrameBasicControlLoadingParameters(string textureName, Vector2 position)
		{
			TextureName = textureName;
			_position = position;
			calculateRect = true;
		}

		public string TextureName { get; set; }

		public Rectangle Rectangle { get; set; }

		#region IXLoadingParameters Members

		public void Initialize(XScene scene)
		{
			XContentManager contentManager = ContentManager ?? scene.Content;
			try
			{
				// Load texture if not empty
				if (!string.IsNullOrEmpty(TextureName))
				{
					Texture = contentManager.Load<Texture2D>(TextureName);
					// if we had position, we calculate rect
					if (calculateRect)
						Rectangle = new Rectangle((int)_position.X, (int)_position.Y, Texture.Width, Texture.Height);
				}
			}
			catch (System.Exception ex)
			{
				// A failed load is logged and swallowed, leaving Texture unassigned and, in the
				// position case, Rectangle not computed.
				XConsole.GetConsoleInstance().WriteLine(ex.Message, Color.Red);
			}
		}

		public XContentManager ContentManager { get; set; }

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
		}

		#endregion
	}
}
