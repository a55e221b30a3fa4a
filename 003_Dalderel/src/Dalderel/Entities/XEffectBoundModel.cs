/*
 * Keeps a list of effect-to-mesh-part bindings and applies them right before every draw, so each
 * mesh part renders with its bound effect. The list holds each binding once.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using System.Collections.Generic;
using Dalderel.LoadingParameters;


namespace Dalderel.Entities
{
    public class XEffectBoundModel : XModel
    {
        private readonly List<XEffectBinding> _bindings = new List<XEffectBinding>();

        /// <summary>
        /// Enumerates the live list; GetAllBindings returns a copied array instead.
        /// </summary>
        public IEnumerator<XEffectBinding> Bindings
        {
            get { return _bindings.GetEnumerator(); }
        }
        

        // this operation is much more expensive and only needed by fixed-function API
        // so I put it in the Draw method and everytime the object is drawn it will be done once
        public override void Draw(GameTime gameTime)
        {
            // Assignments run in list order, so if two bindings name the same mesh part, the later
            // one's effect is drawn.
            for (int i = 0; i < _bindings.Count; i++)
            {
                XEffectBinding binding = _bindings[i];
                binding.MeshPart.Effect = binding.Effect;
            }
            base.Draw(gameTime);
        }

        public XEffectBinding[] GetAllBindings()
        {
            return _bindings.ToArray();
        }

        public void RemoveBinding(XEffectBinding binding)
        {
            // Removing a binding that is not in the list does nothing.
            if (_bindings.Contains(binding))
            {
                _bindings.Remove(binding);
            }
        }
        
        public void AddBinding(XEffectBinding binding)
        {
            // Adding a binding that is already present is ignored.
            if (!_bindings.Contains(binding))
            {
                _bindings.Add(binding);
            }
        }
    }
}
