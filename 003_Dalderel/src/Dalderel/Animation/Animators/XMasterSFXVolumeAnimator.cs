/*
 * Fades the master volume of all sound effects from StartVolume to EndVolume over the run.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Dalderel.Animation.Animators
{
    public class XMasterSFXVolumeAnimator : XBaseAnimator
    {
        public XMasterSFXVolumeAnimator(float startVolume, float endVolume)
        {
            StartVolume = startVolume;
            EndVolume = endVolume;
        }

        public float StartVolume { get; set; }
        public float EndVolume { get; set; }

        protected override void Update()
        {
            SoundEffect.MasterVolume = MathHelper.Clamp(MathHelper.Lerp(StartVolume, EndVolume, Position), 0f, 1f);
        }
    }
}
