/*
 * Holds named XEffect descriptions loaded from content, serialized as an Effects element made of
 * Effect items. Lookups use exact keys: AddEffect throws on a duplicate name and GetEffect throws
 * on an unknown one, so check with ExistsEffect first.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Dalderel.XTend
{
    public class XEffectCollection : IDisposable
    {
        [ContentSerializer(CollectionItemName = "Effect", ElementName="Effects")]
        internal Dictionary<String, XEffect> _effects = new Dictionary<string, XEffect>();

        public void AddEffect(String name, XEffect effect)
        {
            _effects.Add(name, effect);
        }

        public Boolean ExistsEffect(String name)
        {
            return _effects.ContainsKey(name);
        }

        /// <summary>
        /// Returns a copy of the stored struct, so changing it leaves the collection unchanged.
        /// </summary>
        public XEffect GetEffect(String name)
        {
            return _effects[name];
        }

        public void Dispose()
        {
        }
    }
}
