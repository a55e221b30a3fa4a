/*
 * Groups a fixed list of shapes into one control that draws them together at its rectangle.
 * Initialize runs two passes: it binds every shape to this control, then aligns each shape against
 * the container's rectangle. Every shape is therefore initialized before any of them is aligned.
 * Draw renders the shapes in list order inside a single SpriteBatch pass.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Shape;
using System;

namespace Dalderel.XFrame
{
	public class XFrameLayerContainer : XFrameControl
	{
		private readonly List<IXFrameShape> _shapes = new List<IXFrameShape>();

		public XFrameLayerContainer(List<IXFrameShape> shapes, Rectangle rectangle)
		{
			Rectangle = rectangle;
			// The items are copied into the container's own list, so later changes to the caller's
			// list do not reach it.
			_shapes.AddRange(shapes);
		}

		public override void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
		{
			try
			{
				Scene = scene;
				foreach (IXFrameShape shape in _shapes)
				{
					shape.Initialize(this);
					shape.Control = this;
				}

				foreach (IXFrameShape shape in _shapes)
				{
					shape.SetAlignmentAndBounding(Rectangle, true);
				}
			}
			catch (Exception ex)
			{
				XConsole.GetConsoleInstance().WriteLine(ex.Message, Color.Red);
			}
		}

		public override void Draw(GameTime gameTime)
		{
			Scene.Game.SpriteBatch.Begin();
			for (int index = 0; index < _shapes.Count; index++)
			{
				IXFrameShape shape = _shapes[index];
				// A zero offset draws every shape at its own aligned position, and later shapes in
				// the list appear over earlier ones.
				shape.Draw(Vector2.Zero, Scene.Game.SpriteBatch);
			}
			Scene.Game.SpriteBatch.End();
		}
	}
}
