/*
 * Draws a set of lens flare sprites around a 3D light position projected onto the screen. XScene's
 * Load calls Initialize, which builds the flares from the entity's loading parameters and sorts
 * them by Position. Each Update casts a physics ray from the light toward the camera: Simple mode
 * turns visibility on or off, and Adaptive mode fades a shared alpha up or down. Draw projects the
 * light and, only when it lies between the near and far planes, draws every flare additively with
 * that alpha.
 */
using System;
using System.Collections.Generic;
using BEPUphysics;
using BEPUphysics.BroadPhaseSystems;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;

namespace Dalderel.Entities.ScreenSpace
{
    /// <summary>
    /// Orders flares by ascending Position: 0.2 against 0.5 gives a sign of -1, so 0.2 comes first.
    /// </summary>
    class XLensFlareComparer : IComparer<XLensFlare>
    {
        public int Compare(XLensFlare x, XLensFlare y)
        {
            return Math.Sign(x.Position - y.Position);
        }
    }

    public struct XLensFlareLoadingParameters
    {
        public Color Color { get; set; }

        public float Position { get; set; }

        public string TextureName { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }

    public class XLensFlareRenderer : IXUpdateable, IXDrawable, IXTranslationable, IXEntity
    {
        #region Fields

        /// <summary>
        /// Shared by all renderers and set from the viewport in Initialize; with integer halving,
        /// 801x480 gives (400, 240).
        /// </summary>
        protected static Vector2 ScreenCenter;
        /// <summary>
        /// Factor applied per Update call when the light is unoccluded, not scaled by elapsed time.
        /// From the 0.05 floor it reaches 1 after about 22 calls.
        /// </summary>
        public static float AdaptiveOcclusionAlphaIncrementSpeed = 1.15f;
        /// <summary>
        /// Factor applied per Update call while occluded. From 1 it takes about 118 calls to fall
        /// to 0.05.
        /// </summary>
        public static float AdaptiveOcclusionAlphaDecrementSpeed = 0.975f;
        /// <summary>
        /// Floor applied only on the unoccluded branch, so a fully faded flare restarts its fade-in
        /// from 0.05 rather than from near zero.
        /// </summary>
        public static float AdaptiveOcclusionAlphaMinimum = 0.05f;
        /// <summary>
        /// The ray stops this far short of the camera. For example, a distance of 10 gives a ray
        /// length of 9.5.
        /// </summary>
        public static float distanceCorrection = 0.5f;

        private readonly List<XLensFlare> _lensFlares = new List<XLensFlare>();

        private OcclusionTestState _occlusionTesting = OcclusionTestState.Adaptive;
        /// <summary>
        /// The default filter lets every broad-phase entry count as an occluder.
        /// </summary>
        private Func<BroadPhaseEntry, bool> _occlusionTestFilter = x => true;

        private float _occlusionAlpha = 1f;
        private bool _active = true;
        private int _drawOderIndex = 10000;
        private bool _visible = true;

        private Vector3 _position = Vector3.Zero;

        #endregion

        #region IXEntity Members

        public XScene Scene { get; set; }

        public int InitializeOderIndex { get; private set; }

        /// <summary>
        /// Reads the Scene property rather than the argument, so Scene must already be set;
        /// XScene's Load does that first. Any failure, such as missing parameters or a texture that
        /// fails to load, is only logged in red, and the flares added so far stay.
        /// </summary>
        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            try
            {
                ScreenCenter = new Vector2(Scene.Game.GraphicsDevice.Viewport.Width / 2,
                                           Scene.Game.GraphicsDevice.Viewport.Height / 2);
                var lensRenderLoadingParameters = loadingParameters[this] as XLensflareRendererLoadingParameters;
                foreach (var parameters in lensRenderLoadingParameters.LensFlares)
                {
                    _lensFlares.Add(new XLensFlare
                                        {
                                            Color = parameters.Color,
                                            Width = parameters.Width,
                                            Height = parameters.Height,
                                            Position = parameters.Position,
                                            Texture = scene.Content.Load<Texture2D>(parameters.TextureName)
                                        });
                }

                _lensFlares.Sort(new XLensFlareComparer());
            }
            catch (Exception e)
            {
                XConsole.GetConsoleInstance().WriteLine(e.Message, Color.Red);
            }
        }

        public void Unload()
        {
        }

        #endregion

        #region IXDrawable Members

        public int DrawOderIndex
        {
            get { return _drawOderIndex; }
            set { _drawOderIndex = value; }
        }

        public void Draw(GameTime gameTime)
        {
            Vector3 Projection =
                Scene.Game.GraphicsDevice.Viewport.Project(Position, Scene.Camera.Projection, Scene.Camera.World,
                                                           Matrix.Identity);
            // Projected Z between 0 and 1 means the light lies between the near and far planes;
            // outside that range nothing is drawn.
            if (Projection.Z > 0 && Projection.Z < 1)
            {
                var sunPosition2D = new Vector2(Projection.X, Projection.Y);

                // The vector from the light to the screen centre, passed to every flare for its
                // own placement.
                Vector2 sunToCenter = ScreenCenter - sunPosition2D;
                Scene.Game.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
                for (int i = 0; i < _lensFlares.Count; i++)
                {
                    XLensFlare flare = _lensFlares[i];
                    flare.Draw(sunPosition2D, sunToCenter, Scene.Game.SpriteBatch, OcclusionAlpha);
                }

                Scene.Game.SpriteBatch.End();
            }
        }

        public Func<BroadPhaseEntry, bool> OcclusionTestFilter
        {
            get { return _occlusionTestFilter; }
            set { _occlusionTestFilter = value; }
        }

        public float OcclusionAlpha
        {
            get { return _occlusionAlpha; }
            protected set { _occlusionAlpha = value; }
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        #endregion

        #region IXTranslationable Members

        public Vector3 Position
        {
            get { return _position; }
            set { _position = value; }
        }

        #endregion

        #region Occlusion Testing

        public OcclusionTestState OcclusionTesting
        {
            get { return _occlusionTesting; }
            set { _occlusionTesting = value; }
        }

        #endregion

        #region IXUpdateable Members

        public int UpdateOderIndex { get; set; }
        public bool ForceUpdate { get; set; }

        /// <summary>
        /// In None mode, both Visible and OcclusionAlpha keep whatever values they last had.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            switch (OcclusionTesting)
            {
                case OcclusionTestState.None:

                    break;
                case OcclusionTestState.Simple:
                    var direction = Scene.Camera.Position - Position;
                    RayCastResult result;
                    // Simple mode sets Visible directly, and XScene.Draw then skips this renderer
                    // completely while the ray is blocked.
                    Visible = !Scene.Space.RayCast(new Ray(Position, Vector3.Normalize(direction)),
                                                   direction.Length() - distanceCorrection, OcclusionTestFilter,
                                                   out result);
                    break;
                case OcclusionTestState.Adaptive:
                    var direction2 = Scene.Camera.Position - Position;
                    RayCastResult result2;
                    if (Scene.Space.RayCast(new Ray(Position, Vector3.Normalize(direction2)),
                                            direction2.Length() - distanceCorrection, OcclusionTestFilter,
                                            out result2))
                    {
                        OcclusionAlpha *= AdaptiveOcclusionAlphaDecrementSpeed;
                        // The occluded branch clamps down to 0. Repeated hits keep shrinking the
                        // alpha until the next clear frame lifts it back to at least the minimum.
                        OcclusionAlpha = MathHelper.Clamp(OcclusionAlpha, 0f, 1f);
                    }
                    else
                    {
                        OcclusionAlpha *= AdaptiveOcclusionAlphaIncrementSpeed;
                        OcclusionAlpha = MathHelper.Clamp(OcclusionAlpha, AdaptiveOcclusionAlphaMinimum, 1f);
                    }

                    break;
            }
        }

        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }

        #endregion
    }
}
