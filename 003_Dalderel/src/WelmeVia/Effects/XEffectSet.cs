/*
 * Maps mesh names to effect asset names. For a given model, it loads and initializes each effect
 * and assigns it to every part of the meshes whose names match, ignoring case. Meshes without a
 * mapping keep their effects.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;

namespace WelmeVia.Effects
{
    public class XEffectSet
    {
        #region Private Variables

        [ContentSerializer]
        private readonly Dictionary<string, string> mappings = new Dictionary<string, string>();

        #endregion Private Variables

        #region Public Methods

        public void AddEffect(string effectName, string meshName)
        {
            // Keyed by mesh name, so adding the same exact name twice throws ArgumentException.
            // Names differing only by case pass here but collide when Initialize lowercases them.
            mappings.Add(meshName, effectName);
        }

        public void Initialize(XScene scene, Model model)
        {
            var resource = new Dictionary<string, Effect>();
            foreach (var value in mappings)
            {
                var effect = scene.Content.Load<IXEffect>(value.Value);
                effect.Initialize(scene);
                resource.Add(value.Key.ToLower(), effect.Effect);
            }
            
            foreach(var mesh in model.Meshes)
            { 
                Effect effect;
                if (!resource.TryGetValue(mesh.Name.ToLower(), out effect))
                    continue;
                foreach(var part in mesh.MeshParts)
                {
                    part.Effect = effect;
                }
            }
        }

        #endregion Public Methods
    }
}
