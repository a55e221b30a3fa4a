/*
 * Plays sound effects by name and keeps the 3D ones in step with the scene camera. Initialize
 * takes a name-to-effect dictionary from this manager's loading parameters, and every name lookup
 * uses the lower-cased name. The 3D PlaySound overloads wrap an instance in an emitter, apply 3D
 * once, start playback and add the emitter to the active list. Each Update copies the camera pose
 * into Listener. It then reapplies 3D for each active emitter or, once an emitter's instance has
 * stopped, raises its finished event, disposes the instance and drops it. Unload disposes every
 * effect and every tracked instance.
 */
using System;
using System.Collections.Generic;
using Microsoft.Devices.Sensors;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.LoadingParameters;

namespace Dalderel.XWave
{
    public class XWaveManager : IXUpdateable
    {
        /// <summary>
        /// Emitters whose instances this manager owns: each stays here until Update sees it stopped
        /// or Unload runs, and its instance is disposed when it leaves.
        /// </summary>
        private readonly List<IXWaveSoundEmitter> _active3DSoundEmitters = new List<IXWaveSoundEmitter>();
        private bool _active = true;
        private bool _forceUpdate = true;

        public XWaveManager()
        {
            // Listener is created once and reused; Update rewrites its pose each frame instead of
            // replacing it.
            Listener = new AudioListener();
        }

        #region Properties
        public AudioListener Listener { get; private set; }
        /// <summary>
        /// Maps names to loaded effects; lookups lower-case the name, so only keys stored in lower
        /// case can be found.
        /// </summary>
        public Dictionary<string, SoundEffect> SoundEffects { get; private set; }
        #endregion

        #region Methods
        #region Universal
        public int UpdateOderIndex { get; set; }

        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }

        public bool ForceUpdate
        {
            get { return _forceUpdate; }
            set { _forceUpdate = value; }
        }



        /// <summary>
        /// Requires Scene and its Camera to be set; the listener is moved first so that every
        /// emitter below applies 3D against this frame's camera pose.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Update the listener
            Listener.Forward = Scene.Camera.Forward;
            Listener.Position = Scene.Camera.Position;
            Listener.Up = Scene.Camera.Up;

            // Update Which Emitter
            for(int i = 0; i < _active3DSoundEmitters.Count; i++)
            {
                var emitter = _active3DSoundEmitters[i];
                // A stopped instance is retired, and an index loop is used because the list
                // shrinks inside it. With three emitters where the first has stopped, RemoveAt(0)
                // moves the second into slot 0, and i-- makes the next pass check slot 0 again, so
                // that emitter is not skipped.
                if (emitter.SoundEffectInstance.State == SoundState.Stopped)
                {
                    // The finished event fires before Dispose, so handlers run while the instance
                    // is still undisposed.
                    emitter.TriggerOnFinishedPlayingSoundEvent();
                    emitter.SoundEffectInstance.Dispose();
                    _active3DSoundEmitters.RemoveAt(i);
                    i--;
                }
                else
                     emitter.Update(Listener);
            }
        }


        public XScene Scene { get; set; }
        public int InitializeOderIndex { get; set; }

        /// <summary>
        /// Pulls the effect dictionary from this manager's own entry in the loading parameters.
        /// </summary>
        public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            try
            {
                SoundEffects = (loadingParameters[this] as XWaveManagerLoadingParameters)._effects;
            }
            catch (Exception ex)
            {
                // A missing entry or a parameter of another type throws above. The message is
                // written to the console in red, and SoundEffects keeps its prior value, which is
                // null before any successful call.
                XConsole.GetConsoleInstance().WriteLine(ex.Message, Color.Red);
            }
        }

        /// <summary>
        /// Disposes every loaded effect and every tracked instance, then empties both collections;
        /// instances from the plain PlaySound are not tracked and are left alone.
        /// </summary>
        public void Unload()
        {
            foreach (var effect in SoundEffects.Values)
                effect.Dispose();

            SoundEffects.Clear();

            foreach (var emitter in _active3DSoundEmitters)
                emitter.SoundEffectInstance.Dispose();

            _active3DSoundEmitters.Clear();
        }
        #endregion

        public bool ContainsSoundEffect(string name)
        {
            // Matching is by lower-cased name: ContainsSoundEffect("Boom") looks up "boom".
            return SoundEffects.ContainsKey(name.ToLower());
        }

        public SoundEffect GetSoundEffect(string name)
        {
            // Returns null for an unknown name instead of throwing.
            return ContainsSoundEffect(name) ? SoundEffects[name.ToLower()] : null;
        }

        /// <summary>
        /// Plays a sound with name without doing anything fancy like 3d positioning and etc...
        /// </summary>
        /// <param name="soundName"></param>
        /// <param name="loop"></param>
        /// <returns></returns>
        public SoundEffectInstance PlaySound(string soundName, bool loop)
        {
            // The new instance is not added to the active list, so Update never refreshes or
            // disposes it and the caller owns it; an unknown name returns null.
            if (ContainsSoundEffect(soundName))
            {
                SoundEffectInstance instance = SoundEffects[soundName.ToLower()].CreateInstance();
                instance.IsLooped = loop;
                instance.Play();
                return instance;
            }
            return null;
        }

        #region Sound emitter creators.
        // Again, no documentation. They are intuitive, aren't they?

        public XWaveTransformableSoundEmitter PlaySound(string soundName, bool loop, IXTransformable emitter)
        {
            // Each call creates a new instance from the effect, so one effect can play several
            // times at once; an unknown name returns null without creating anything.
            return ContainsSoundEffect(soundName) ? PlaySound(SoundEffects[soundName.ToLower()].CreateInstance(), loop, emitter) : null;
        }

        public XWaveTranslationableSoundEmitter PlaySound(string soundName, bool loop, IXTranslationable emitter)
        {
            return ContainsSoundEffect(soundName) ? PlaySound(SoundEffects[soundName.ToLower()].CreateInstance(), loop, emitter) : null;
        }

        /// <summary>
        /// Takes ownership of the given instance, which is disposed once it stops or on Unload; a
        /// looped instance stays tracked until something stops it.
        /// </summary>
        public XWaveTransformableSoundEmitter PlaySound(SoundEffectInstance soundEffect, bool loop, IXTransformable emitter)
        {
            var xEmitter = new XWaveTransformableSoundEmitter();
            xEmitter.SoundEffectInstance = soundEffect;
            xEmitter.SoundEffectInstance.IsLooped = loop;
            xEmitter.Transformable = emitter;
            // 3D is applied before Play so that the first output already uses the emitter's
            // position against the listener pose from the last Update.
            xEmitter.Update(Listener);
            xEmitter.SoundEffectInstance.Play();

            _active3DSoundEmitters.Add(xEmitter);

            return xEmitter;
        }

        /// <summary>
        /// Like the overload above, but it sets pan, pitch and volume on the instance before the 3D
        /// apply and playback.
        /// </summary>
        public XWaveTransformableSoundEmitter PlaySound(SoundEffectInstance soundEffect, bool loop, float pan, float pitch, float volume, IXTransformable emitter)
        {
            var xEmitter = new XWaveTransformableSoundEmitter();
            xEmitter.SoundEffectInstance = soundEffect;
            xEmitter.SoundEffectInstance.IsLooped = loop;
            xEmitter.SoundEffectInstance.Pan = pan;
            xEmitter.SoundEffectInstance.Pitch = pitch;
            xEmitter.SoundEffectInstance.Volume = volume;
            xEmitter.Transformable = emitter;
            xEmitter.Update(Listener);
            xEmitter.SoundEffectInstance.Play();

            _active3DSoundEmitters.Add(xEmitter);

            return xEmitter;
        }

        /// <summary>
        /// Tracks an object's position only, through the translationable emitter.
        /// </summary>
        public XWaveTranslationableSoundEmitter PlaySound(SoundEffectInstance soundEffect, bool loop, IXTranslationable emitter)
        {
            var xEmitter = new XWaveTranslationableSoundEmitter();
            xEmitter.SoundEffectInstance = soundEffect;
            xEmitter.SoundEffectInstance.IsLooped = loop;
            xEmitter.Translationable = emitter;
            xEmitter.Update(Listener);
            xEmitter.SoundEffectInstance.Play();

            _active3DSoundEmitters.Add(xEmitter);

            return xEmitter;
        }

        public XWaveTranslationableSoundEmitter PlaySound(SoundEffectInstance soundEffect, bool loop, float pan, float pitch, float volume, IXTranslationable emitter)
        {
            var xEmitter = new XWaveTranslationableSoundEmitter();
            xEmitter.SoundEffectInstance = soundEffect;
            xEmitter.SoundEffectInstance.IsLooped = loop;
            xEmitter.SoundEffectInstance.Pan = pan;
            xEmitter.SoundEffectInstance.Pitch = pitch;
            xEmitter.SoundEffectInstance.Volume = volume;
            xEmitter.Translationable = emitter;
            xEmitter.Update(Listener);
            xEmitter.SoundEffectInstance.Play();

            _active3DSoundEmitters.Add(xEmitter);

            return xEmitter;
        }

        /// <summary>
        /// Plays from a fixed point; a later change to the emitter's Position takes effect on the
        /// next Update.
        /// </summary>
        public XWaveStaticSoundEmitter PlaySound(SoundEffectInstance soundEffect, bool loop, Vector3 position)
        {
            var xEmitter = new XWaveStaticSoundEmitter();
            xEmitter.SoundEffectInstance = soundEffect;
            xEmitter.SoundEffectInstance.IsLooped = loop;
            xEmitter.Position = position;
            xEmitter.Update(Listener);
            xEmitter.SoundEffectInstance.Play();

            _active3DSoundEmitters.Add(xEmitter);

            return xEmitter;
        }

        public XWaveStaticSoundEmitter PlaySound(SoundEffectInstance soundEffect, bool loop, float pan, float pitch, float volume, Vector3 position)
        {
            var xEmitter = new XWaveStaticSoundEmitter();
            xEmitter.SoundEffectInstance = soundEffect;
            xEmitter.SoundEffectInstance.IsLooped = loop;
            xEmitter.SoundEffectInstance.Pan = pan;
            xEmitter.SoundEffectInstance.Pitch = pitch;
            xEmitter.SoundEffectInstance.Volume = volume;
            xEmitter.Position = position;
            xEmitter.Update(Listener);
            xEmitter.SoundEffectInstance.Play();

            _active3DSoundEmitters.Add(xEmitter);

            return xEmitter;
        }

        #endregion
        #endregion
    }
}
