/*
 * Loading parameters of the sound manager: Initialize applies the master volume and the distance
 * scale of 3D sound, and hands on the named sound effects (none unless added).
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Dalderel.Core;

namespace Dalderel.LoadingParameters
{
    public class XWaveManagerLoadingParameters : IXLoadingParameters
    {
        public readonly Dictionary<string, SoundEffect> _effects = new Dictionary<string, SoundEffect>();

        public XWaveManagerLoadingParameters()
        {
            MasterVolume = 1f;
            DistanceScale = 1f;
        }

        public float MasterVolume { get; set; }
        public float DistanceScale { get; set; }

        public XContentManager ContentManager { get; set; }

        public void Initialize(XScene scene)
        {
            SoundEffect.MasterVolume = MasterVolume;
            SoundEffect.DistanceScale = DistanceScale;
        }

        public void Dispose()
        {
        }
    }
}
