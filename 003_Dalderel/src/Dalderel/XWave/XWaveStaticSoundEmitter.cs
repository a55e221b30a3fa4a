/*
 * Feeds a fixed world position into 3D sound. The manager calls Update each frame, which refreshes
 * the AudioEmitter and applies it to the instance against the listener.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Dalderel.XWave
{
    public class XWaveStaticSoundEmitter : IXWaveSoundEmitter
    {
        private AudioEmitter _emitter = new AudioEmitter();

        #region IXWaveSoundEmitter Members
        public SoundEffectInstance SoundEffectInstance { get; set; }
        #endregion


        /// <summary>
        /// Requires SoundEffectInstance to be set. Orientation is the default forward and up, and
        /// velocity is zero, so this source gives no Doppler shift.
        /// </summary>
        public void Update(AudioListener listener)
        {
            _emitter.Position = Position;
            _emitter.Forward = Vector3.Forward;
            _emitter.Up = Vector3.Up;
            _emitter.Velocity = Vector3.Zero;
            _emitter.DopplerScale = 1.0f;
            SoundEffectInstance.Apply3D(listener, _emitter);
        }

        #region IXWaveSoundEmitter Members
        public event FinishedPlayingSound OnFinishedPlayingSound;

        /// <summary>
        /// With no subscribers the null check makes this a no-op; the manager calls it just before
        /// disposing a stopped instance.
        /// </summary>
        public void TriggerOnFinishedPlayingSoundEvent()
        {
            if (OnFinishedPlayingSound != null)
                OnFinishedPlayingSound(this);
        }

        /// <summary>
        /// Returns the same AudioEmitter object that Update rewrites, so reads reflect the last
        /// Update.
        /// </summary>
        public AudioEmitter Emitter
        {
            get { return _emitter; }
        }
        #endregion

        #region Properties


        public Vector3 Position { get; set; }
        #endregion
    }
}
