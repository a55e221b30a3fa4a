/*
 * Makes a sound follow an object's position only. Each Update copies that position and, for
 * moveable objects, their velocity into the AudioEmitter, then applies 3D against the listener.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Dalderel.Core.Interfaces;

namespace Dalderel.XWave
{
    public class XWaveTranslationableSoundEmitter : IXWaveSoundEmitter
    {
        /// <summary>
        /// Must be set before Update runs; the manager assigns it before its first Update call.
        /// </summary>
        public IXTranslationable Translationable;
        private AudioEmitter _emitter = new AudioEmitter();

        #region IXWaveSoundEmitter Members
        public SoundEffectInstance SoundEffectInstance { get; set; }
        #endregion

        public void Update(AudioListener listener)
        {
            _emitter.Position = Translationable.Position;
            // Forward and Up are left as zero vectors, so this emitter passes no orientation, only
            // position and velocity.
            _emitter.Forward = Vector3.Zero;
            _emitter.Up = Vector3.Zero;
            _emitter.Velocity = Translationable is IXMoveable ? ((IXMoveable)Translationable).Velocity : Vector3.Zero;
            _emitter.DopplerScale = 1.0f;
            SoundEffectInstance.Apply3D(listener, _emitter);
        }

        #region IXWaveSoundEmitter Members
        public event FinishedPlayingSound OnFinishedPlayingSound;

        /// <summary>
        /// With no subscribers this is a no-op; the manager calls it before disposing the stopped
        /// instance.
        /// </summary>
        public void TriggerOnFinishedPlayingSoundEvent()
        {
            if (OnFinishedPlayingSound != null)
                OnFinishedPlayingSound(this);
        }

        public AudioEmitter Emitter
        {
            get { return _emitter; }
        }
        #endregion
    }
}
