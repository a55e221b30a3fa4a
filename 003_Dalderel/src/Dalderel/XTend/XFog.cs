/*
 * Optional fog settings nested inside an XEffect. XEffect.GetInstance skips each value left null
 * in content, which keeps that effect's own default. Dispose releases nothing.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Dalderel.XTend
{
    public struct XFog : IDisposable
    {
        [ContentSerializer(Optional = true)]
        public Nullable<Vector3> FogColor { get; set; }

        [ContentSerializer(Optional = true)]
        public Nullable<float> FogStart { get; set; }

        [ContentSerializer(Optional = true)]
        public Nullable<float> FogEnd { get; set; }

        [ContentSerializer(Optional = true)]
        public Nullable<Boolean> Enabled { get; set; }

        public void Dispose()
        {
        }
    }
}
