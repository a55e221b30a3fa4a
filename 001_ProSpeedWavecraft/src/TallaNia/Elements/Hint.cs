/*
 * Marker billboard that bobs above a followed transformable. Build adds the billboard to the
 * scene, and Initialize hides it and marks the hint inactive. Activate points the hint at a
 * transformable and shows it, and Deactivate hides it again. Update does not check Active, so it
 * moves the billboard on every call, even while the billboard is hidden.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.Entities;
using Dalderel.Entities.ScreenSpace;
using Dalderel.LoadingParameters;

namespace TallaNia.Elements
{
    public class Hint : IXEntityFactory, IXUpdateable
    {
        /// <summary>
        /// Defaults to 1000; the setter is private, so only this class can change it.
        /// </summary>
        private int _initializeOderIndex = 1000;
        protected readonly XBillboard Billboard;
        protected float HeightOffset = 30f;
        /// <summary>
        /// This phase counts down from 1 toward 0 and then wraps, which gives the bob a sawtooth
        /// motion.
        /// </summary>
        private float t;

        public IXTransformable Transformable { get; set; }

        public XScene Scene { get; set; }

        public int InitializeOderIndex
        {
            get { return this._initializeOderIndex; }
            private set { this._initializeOderIndex = value; }
        }

        public int UpdateOderIndex { get; set; }

        public bool Active { get; set; }

        public bool ForceUpdate { get; set; }

        public Hint(IXTransformable transformable)
        {
            Transformable = transformable;
            Billboard = new XBillboard()
                            {
                                OcclusionTesting = OcclusionTestState.Disabled,
                                ConstraintAxis = Vector3.Up,
                                UseConstraints = true,
                                DepthStencilState = DepthStencilState.DepthRead,
                                BlendState = BlendState.AlphaBlend,
                                DrawOderIndex = 100
                            };
            ForceUpdate = true;
        }

        public virtual void Build(XScene scene)
        {
            scene.Add(Billboard, new XBillboardLoadingParameters(Vector3.One, "Environment//Hint", 16f, 64f));
        }

        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            Active = false;
            Billboard.Visible = false;
        }

        public void Unload()
        {
        }

        public void Update(GameTime gameTime)
        {
            // Elapsed milliseconds times 0.001 gives seconds, so at 60 fps each frame subtracts
            // about 0.0167. After about one second t drops below 0 and jumps back to 1.
            t -= (float)gameTime.ElapsedGameTime.TotalMilliseconds * 0.001f;
            if (t < 0)
                t = 1;
            // The billboard's height runs from HeightOffset + 5 down to HeightOffset, that is from
            // 35 to 30 above the target by default. Transformable must be non-null here, because
            // Update reads it on every call.
            Billboard.Position = Transformable.World.Translation + new Vector3(0, t * 5 + HeightOffset, 0);
        }

        public void Activate(IXTransformable transformable)
        {
            Billboard.Visible = true;

            Transformable = transformable;
            // Placing the billboard at once means it never shows at the previous target before the
            // next Update.
            Billboard.Position = transformable.World.Translation + new Vector3(0, HeightOffset, 0);
            Billboard.Visible = true;
            Active = true;
        }

        public void Deactivate()
        {
            // Hiding the billboard does not stop Update, which keeps following the last
            // transformable.
            Billboard.Visible = false;
            Active = false;
        }

    }
}
