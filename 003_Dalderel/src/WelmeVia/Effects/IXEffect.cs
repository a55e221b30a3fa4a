/*
 * Declares the light settings that XBasicEffect stores for each directional light, and the
 * contract every stored effect keeps: it holds its live runtime Effect alongside its serializable
 * settings.
 */
using System;
using Dalderel.Core;
using Microsoft.Xna.Framework.Content;
using WelmeVia.Core.Interfaces;

namespace WelmeVia.Effects
{
    public class XDirectionalLight
    {
        public Microsoft.Xna.Framework.Vector3 DiffuseColor { get; set; }
        public Microsoft.Xna.Framework.Vector3 Direction { get; set; }
        public Boolean Enabled { get; set; }
        public Microsoft.Xna.Framework.Vector3 SpecularColor { get; set; }
    }


    public interface IXEffect : IXSerializables
    {
        /// <summary>
        /// Kept out of content serialization because implementations rebuild the live effect in
        /// Initialize from the stored settings.
        /// </summary>
        [ContentSerializerIgnore]
        Microsoft.Xna.Framework.Graphics.Effect Effect { get; set; }
    }
}
