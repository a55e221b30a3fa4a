/*
 * Base class for 2D screen controls drawn with a SpriteBatch. It keeps color, scale, position,
 * rotation, visibility and sprite flip. Setting Position calls the subclass's UpdateBoundingBox,
 * and setting BoundingBox also rebuilds the rotated box when PixelPerfect is on. Initialize takes
 * the game's SpriteBatch only if none was assigned earlier. Subclasses supply the bounding-box
 * calculation and three Draw overloads.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.Core;


namespace Dalderel.XFrame.Core
{
    public abstract class XFrameControl : IXFrameControl
    {
        protected Color _color = Color.White;
        protected float _scale = 1.0f;
        protected Vector2 _position = Vector2.Zero;
        protected float _rotation = 0;
        protected bool _visible = true;
        protected SpriteEffects _spriteEffects = SpriteEffects.None;
        protected Rectangle _boundingBox;
        protected RotatedRectangle _preciseBoundingBox;
        protected bool _pixelPerfect;

        public SpriteBatch SpriteBatch { get; set; }

        // properties

        public virtual Color Color
        {
            get { return _color; }
            set { _color = value; }
        }
        public virtual float Scale
        {
            get { return _scale; }
            set { _scale = value; }
        }
        public virtual Vector2 Position
        {
            get { return _position; }
            set
            {
                _position = value;
                // Runs on every assignment, after the new value is stored, so the subclass
                // computes its box from the new position.
                UpdateBoundingBox();
            }
        }
        public virtual float Rotation
        {
            get { return _rotation; }
            set { _rotation = value; }
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        public SpriteEffects SpriteEffects
        {
            get { return _spriteEffects; }
            set { _spriteEffects = value; }
        }

        public XScene Scene { get; set; }

        public Rectangle BoundingBox
        {
            get { return _boundingBox; }
            protected set
            {
                _boundingBox = value;
                if (PixelPerfect)
                {
                    PreciseBoundingBox = new RotatedRectangle(value, Rotation);
                }
            }
        }
        /// <summary>
        /// Built on first read from the current BoundingBox and Rotation and then cached. Changing
        /// Rotation alone does not refresh it; only the BoundingBox setter with PixelPerfect on, or
        /// a direct assignment, replaces it.
        /// </summary>
        public RotatedRectangle PreciseBoundingBox
        {
            get
            {
                if (_preciseBoundingBox == null)
                {
                    _preciseBoundingBox = new RotatedRectangle(BoundingBox, Rotation);
                }
                return _preciseBoundingBox;
            }
            set
            {
                _preciseBoundingBox = value;
            }
        }
        public bool PixelPerfect
        {
            get { return _pixelPerfect; }
            set
            {
                _pixelPerfect = value;
                // Assigning BoundingBox to itself runs its setter, so turning PixelPerfect on
                // rebuilds PreciseBoundingBox from the current box and rotation. Turning it off
                // keeps the old rotated box.
                BoundingBox = BoundingBox;
            }
        }

        public int InitializeOderIndex { get; private set; }

        public int DrawOderIndex { get; set; }

        /// <summary>
        /// This method sets the control to a valid state. It needs valid values for SpriteBatch and Scene to do this.
        /// </summary>
        /// <param name="scene"></param>
        public virtual void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            try
            {
                // A SpriteBatch assigned before Initialize is kept. A null scene throws, and the
                // error is written to the console in red instead of propagating.
                if (SpriteBatch == null)
                    SpriteBatch = scene.Game.SpriteBatch;
            }
            catch (Exception exception)
            {
                Dalderel.Core.Debug.XConsole.GetConsoleInstance().WriteLine(exception.Message, Color.Red);
            }
        }

        public virtual void Unload()
        {
        }

        /// <summary>
        /// Called by the Position setter each time a new position is stored.
        /// </summary>
        public abstract void UpdateBoundingBox();


        public abstract void Draw(GameTime gameTime);

        public abstract void Draw(Vector2 offset);

        public abstract void Draw();
    }
}
