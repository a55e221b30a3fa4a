/*
 * Plays a one-shot explosion at a chosen point: a model that grows from half size to three times
 * size and fades out while it is shown, plus a smoke burst when particles are enabled. Build must
 * run before Initialize. Build creates the model and the animator, and hooks the animator's start
 * and end events so that the model is visible only while the animation runs. Initialize gives the
 * loaded model a textured, unlit effect and adds an alpha listener to the same animator. Explode
 * then re-aims the transform listener and restarts the animator, so every explosion reuses this
 * one model.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Dalderel;
using Dalderel.Animation;
using Dalderel.Animation.Listeners;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.Entities;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;

namespace TallaNia.Elements
{
    public class ExplosionEffect : IXEntityFactory, IXEntity
    {
        /// <summary>
        /// One animator drives both the transform listener and the alpha listener, so scale and
        /// fade share the same 2500 ms run.
        /// </summary>
        private XMultiAnimator _animator;
        private BasicEffect _effect;
        private ExplosionSmoke _explosionSmoke;
        private XModel _model;
        private XTransformableAnimationListener _transformableAnimationListener;

        public XScene Scene { get; set; }

        public int InitializeOderIndex { get; set; }

        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            // The casts assume the scene is both an XGameScreen and a GameScene; any other scene
            // gives a null reference here.
            this._effect = new BasicEffect( (scene as XGameScreen).Game.GraphicsDevice);
            this._effect.DiffuseColor = new Vector3(1f);
            this._effect.LightingEnabled = false;
            this._effect.Texture = scene.Content.Load<Texture2D>("Environment//Explosion");
            this._effect.TextureEnabled = true;
            // This relies on the model having been loaded from the "Explosion" loading parameters
            // given in Build.
            Tools.SetEffect(this._model.Model, this._effect);
            (scene as GameScene).TransformLighting(_effect);

            // The alpha listener needs the effect, so it can only be added here, after Build has
            // already attached the transform listener.
            this._animator.AddListener(new XAlphaAnimatorListener(this._effect, 0.75f, 0f));
        }

        public void Unload()
        {
        }

        public void Build(XScene scene)
        {
            // The model starts hidden so that it shows nothing until the first Explode.
            this._model = new XModel()
                              {
                                  DrawOderIndex = 100,
                                  Visible = false
                              };
            scene.Add(this._model, new XModelLoadingParameters("Explosion"));
            this._animator = new XMultiAnimator()
                                 {
                                     AnimationPositionExponent = 1f/3f,
                                     AnimationTime = TimeSpan.FromMilliseconds(2500),
                                     ForceUpdate = false
                                 };
            this._transformableAnimationListener = new XTransformableAnimationListener(this._model, Matrix.Identity, Matrix.Identity);
            this._animator.AddListener(this._transformableAnimationListener);
            scene.Add(this._animator);
            this._animator.OnAnimationEnded += _animator_OnAnimationEnded;
            this._animator.OnAnimationStarted += _animator_OnAnimationStarted;

            // Smoke is created only for the Low and High particle settings; ExplosionSmoke throws
            // for any other value.
            if (Settings.GetSettings().VideoSettings.Particles == ParticleSettings.Low || Settings.GetSettings().VideoSettings.Particles == ParticleSettings.High)
            {
                this._explosionSmoke = new ExplosionSmoke();
                scene.Add(this._explosionSmoke);
            }
        }

        private void _animator_OnAnimationStarted(IXAnimator animator)
        {
            this._model.Visible = true;
        }

        private void _animator_OnAnimationEnded(IXAnimator animator)
        {
            this._model.Visible = false;
        }

        public void Explode(Vector3 position)
        {
            // Scale is applied before translation, so the model grows around its own origin at the
            // position: for position (10,0,5), the start matrix is half size at (10,0,5) and the
            // end matrix is three times size at the same point, a sixfold growth.
            this._transformableAnimationListener.StartTransformation = Matrix.CreateScale(0.5f) * Matrix.CreateTranslation(position);
            this._transformableAnimationListener.EndTransformation = Matrix.CreateScale(3f) * Matrix.CreateTranslation(position);

            this._animator.Activate();

            // The smoke is null when particles are off, so the burst is skipped.
            if (this._explosionSmoke != null)
            {
                this._explosionSmoke.Emitter.PositionData.Position = position;
                this._explosionSmoke.Burst();
            }
        }
    }
}
