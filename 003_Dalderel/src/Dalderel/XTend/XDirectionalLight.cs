using System;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Microsoft.Xna.Framework;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;

namespace Dalderel.XTend
{
    /// <summary>
    /// A light that lights all objects from one direction
    /// </summary>
    public struct XDirectionalLight : IDisposable
    {
        /// <summary>
        /// Color/radiance of the light.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public Vector3? DiffuseColor { get; set; }

        /// <summary>
        /// The color of the light's specular radiance.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public Vector3? SpecularColor { get; set; }

        /// <summary>
        /// The direction of the light.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public Vector3? Direction { get; set; }

        [ContentSerializer(Optional = true)]
        public bool? Enabled { get; set; }

        public void Dispose()
        {
        }
    }
}
