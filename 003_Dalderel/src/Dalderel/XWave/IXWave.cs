using Microsoft.Xna.Framework.Audio;
using Dalderel.Core.Interfaces;

namespace Dalderel.XWave
{
    #region XWave Emitter Interface
    // The delegate to use for Message Event
    public delegate void FinishedPlayingSound(IXWaveSoundEmitter emitter);

    public interface IXWaveSoundEmitter
    {
        SoundEffectInstance SoundEffectInstance { get; set; }

        /// <summary>
        /// Gets called by xWaveManager so we can do whatever with the the SoundEffectInstance, overriding pan, volume, etc...
        /// </summary>
        /// <param name="listener"></param>
        void Update(AudioListener listener);

        // Ok, this is a bad idea to let IXWaveEmitter raise the OnFinishedPlayingSound event which the XWaveManager should raise. Anyway, it works.
        event FinishedPlayingSound OnFinishedPlayingSound;
        void TriggerOnFinishedPlayingSoundEvent();

        AudioEmitter Emitter { get; }
    }
    #endregion
}
