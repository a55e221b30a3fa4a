/*
 * Makes a sound follow an object's world matrix. Each Update reads position and orientation from
 * that matrix and, if the object is moveable, its velocity, then applies 3D against the listener.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core.Interfaces;

namespace Dalderel.XWave
{
    public class XWaveTransformableSoundEmitter : IXWaveSoundEmitter
    {
        /// <summary>
        /// Must be set before the first Update, which dereferences it; the manager assigns it
        /// before calling Update.
        /// </summary>
        public IXTransformable Transformable;
        private AudioEmitter _emitter = new AudioEmitter();



        #region IXWaveSoundEmitter Members
        public SoundEffectInstance SoundEffectInstance { get; set; }
        #endregion

        public void Update(AudioListener listener)
        {
            _emitter.Position = Transformable.World.Translation;
            _emitter.Forward = Transformable.World.Forward;
            _emitter.Up = Transformable.World.Up;
            // Objects that are not IXMoveable count as still, which gives no Doppler shift.
            _emitter.Velocity = Transformable is IXMoveable ? ((IXMoveable)Transformable).Velocity : Vector3.Zero;
            _emitter.DopplerScale = 1.0f;
            SoundEffectInstance.Apply3D(listener, _emitter);
        }

        #region IXWaveSoundEmitter Members

        public event FinishedPlayingSound OnFinishedPlayingSound;

        /// <summary>
        /// With no subscribers this is a no-op; the manager calls it right before disposing the
        /// stopped instance.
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
