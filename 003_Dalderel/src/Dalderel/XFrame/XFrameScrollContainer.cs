/*
 * Scrolls a list of shapes with touch drags, carrying momentum after release and springing back
 * when the offset passes the content edges. Drawing can be clipped to the control's rectangle.
 * Initialize measures the union of the shape rectangles, derives the allowed range of the scroll
 * offset and, under AutoScroll, enables each axis whose content exceeds the rectangle. Update
 * turns the first touch into a per-frame speed while dragging and otherwise pulls the offset back
 * toward its range. Speed then decays and moves _drawPos, which Draw passes to every shape as its
 * offset.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Shape;
using System;

namespace Dalderel.XFrame
{
	public class XFrameScrollContainer : XFrameControl, IXUpdateable
	{
		/// <summary>
		/// Both constructors overwrite this; without a rectangle there is no crop, and Initialize
		/// sets Rectangle to the full viewport bounds.
		/// </summary>
		private readonly bool _crop = true;
		private Viewport _cropViewPort;
		private bool _dragging = false;
		private Vector2 _drawPos;
		private float _lastX;
		private float _lastY;
		private float _speedX;
		private float _speedY;
		private TouchLocation _touchLocation;
		private float maxX;
		private float maxY;
		private float minX;
		private float minY;
		/// <summary>
		/// The constructors replace this list with the caller's own instance, so the container and
		/// the caller share it.
		/// </summary>
		public readonly List<IXFrameShape> Shapes = new List<IXFrameShape>();
		private bool _active = true;
		private bool _autoScroll = true;
		private float _decreasingAcceleration = 0.95f;
		private bool _scrollVertical = true;

		public XFrameScrollContainer(List<IXFrameShape> shapes)
		{
			Shapes = shapes;
			_crop = false;
		}

		public XFrameScrollContainer(List<IXFrameShape> shapes, Rectangle rectangle)
		{
			Shapes = shapes;
			Rectangle = rectangle;
			_crop = true;
		}

		public Vector2 DrawPosition
		{
			get { return _drawPos; }
		}

		public bool ScrollVertical
		{
			get { return _scrollVertical; }
			set { _scrollVertical = value; }
		}

		public bool ScrollHorizontal { get; set; }

		public bool AutoScroll
		{
			get { return _autoScroll; }
			set
			{
				_autoScroll = value;
				if (value)
				{
					// Uses the range from the last Initialize; maxX minus minX equals the content
					// width minus the rectangle width, so this is the same test Initialize
					// applies, and before Initialize both axes turn off.
					ScrollHorizontal = maxX - minX > 0;
					ScrollVertical = maxY - minY > 0;
				}
			}
		}

		public float DecreasingAcceleration
		{
			get { return _decreasingAcceleration; }
			set { _decreasingAcceleration = value; }
		}

		public override void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
		{
			try
			{
				Scene = scene;
				if (_crop)
					GenerateCropViewPort();
				else
					Rectangle = scene.Game.GraphicsDevice.Viewport.Bounds;

				// Bounds start at zero, so the origin always counts as content: shapes spanning y
				// 100 to 300 give top 0 and bottom 300.
				float top = 0;
				float bottom = 0;
				float left = 0;
				float right = 0;
				foreach (IXFrameShape shape in Shapes)
				{
					shape.Initialize(this);
					shape.Control = this;

					top = MathHelper.Min(top, shape.Rectangle.Top);
					left = MathHelper.Min(left, shape.Rectangle.Left);
					bottom = MathHelper.Max(bottom, shape.Rectangle.Bottom);
					right = MathHelper.Max(right, shape.Rectangle.Right);
				}

				// Example with crop, rectangle height 200, content top 0 and bottom 500: minY is
				// -300 and maxY is 0, so the offset can move content up by at most 300. Without
				// crop, shapes are in screen space, so the rectangle's top or left is added.
				minY = -bottom + (_crop ? 0 : Rectangle.Top) + Rectangle.Height;
				maxY = -top + (_crop ? 0 : Rectangle.Top);
				minX = -right + (_crop ? 0 : Rectangle.Left) + Rectangle.Width;
				maxX = -left + (_crop ? 0 : Rectangle.Left);

				// The content bounds in shape coordinates; left 0, top 0, right 320 and bottom 500
				// give (0, 0, 320, 500).
				var rect = new Rectangle((int) left, (int) top, (int) (right - left), (int) (bottom - top));
				foreach (IXFrameShape shape in Shapes)
				{
					shape.SetAlignmentAndBounding(rect, false);
				}

				if (AutoScroll)
				{
					ScrollHorizontal = right - left > Rectangle.Width;
					ScrollVertical = bottom - top > Rectangle.Height;
				}
			}
			catch (Exception ex)
			{
				XConsole.GetConsoleInstance().WriteLine(ex.Message, Color.Red);
			}
		}

		#region IXUpdateable Members

		public int UpdateOderIndex { get; set; }
		public bool ForceUpdate { get; set; }

		public void Update(GameTime gameTime)
		{
			// Only the first touch point counts. A press starts a drag only inside Rectangle,
			// while a release anywhere ends it, and with no touches _touchLocation keeps its last
			// value.
			if (Scene.InputState.CurrentTouchCollection.Count > 0)
			{
				_touchLocation = Scene.InputState.CurrentTouchCollection[0];
				if (_touchLocation.State == TouchLocationState.Pressed
				    && Rectangle.Contains((int) _touchLocation.Position.X, (int) _touchLocation.Position.Y))
				{
					_dragging = true;
					_lastX = _touchLocation.Position.X;
					_lastY = _touchLocation.Position.Y;
				}
				else if (_touchLocation.State == TouchLocationState.Released)
				{
					_dragging = false;
				}
			}

			if (_dragging)
			{
				// Speed is the reversed movement since the last frame: a finger moving down 5
				// pixels gives _speedY of -5, and the later subtraction moves the content down
				// with it.
				_speedX = _lastX - _touchLocation.Position.X;
				_lastX = _touchLocation.Position.X;
				_speedY = _lastY - _touchLocation.Position.Y;
				_lastY = _touchLocation.Position.Y;
			}
			else
			{
				// Past an edge, speed still heading outward loses 2% of the overshoot per frame;
				// otherwise it is set to 10% of the overshoot back toward the edge. With minX -300
				// and _drawPos.X -320, the speed becomes -2, then -1.9 after decay, moving the
				// offset to -318.1.
				if (_drawPos.X < minX)
				{
					if (_speedX > 0)
					{
						_speedX -= (minX - _drawPos.X) * 0.02f;
					}
					else
					{
						_speedX = (_drawPos.X - minX)*0.1f;
					}
				}
				else if (maxX < _drawPos.X)
				{
					if (_speedX < 0)
					{
						_speedX -= (maxX - _drawPos.X) * 0.02f;
					}
					else
					{
						_speedX = (_drawPos.X - maxX) * 0.1f;
					}
				}

				if (_drawPos.Y < minY)
				{
					if (_speedY > 0)
					{
						_speedY -= (minY - _drawPos.Y) * 0.02f;
					}
					else
					{
						_speedY = (_drawPos.Y - minY)*0.1f;
					}
				}
				else if (maxY < _drawPos.Y)
				{
					if (_speedY < 0)
					{
						_speedY -= (maxY - _drawPos.Y) * 0.02f;
					}
					else
					{
						_speedY = (_drawPos.Y - maxY) * 0.1f;
					}
				}
			}

			// Decrease the acceleration.
			_speedX *= _decreasingAcceleration;
			// A disabled axis still tracks and decays its speed, but its offset never changes.
			if (ScrollHorizontal)
				_drawPos.X -= _speedX;
			_speedY *= _decreasingAcceleration;
			if (_scrollVertical)
				_drawPos.Y -= _speedY;
		}

		#endregion

		#region IXUpdateable Members

		public bool Active
		{
			get { return _active; }
			set { _active = value; }
		}

		#endregion

		private void GenerateCropViewPort()
		{
			// Built once in Initialize from the current Rectangle, so changing Rectangle later
			// does not move the clip area.
			_cropViewPort = new Viewport(Rectangle) {MaxDepth = 1, MinDepth = 0};
		}

		public override void Draw(GameTime gameTime)
		{
			// The previous viewport is restored after drawing so that later draws are not clipped;
			// with crop on, shape coordinates are relative to the crop rectangle's top-left
			// corner.
			Viewport previous = Scene.Game.GraphicsDevice.Viewport;
			if (_crop)
				Scene.Game.GraphicsDevice.Viewport = _cropViewPort;

			Scene.Game.SpriteBatch.Begin();
			for (int index = 0; index < Shapes.Count; index++)
			{
				IXFrameShape shape = Shapes[index];
				shape.Draw(_drawPos, Scene.Game.SpriteBatch);
			}
			Scene.Game.SpriteBatch.End();

			Scene.Game.GraphicsDevice.Viewport = previous;
		}
	}
}
