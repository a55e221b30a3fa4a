/*
 * Optional extra data attached to a model in content: a named effect collection and a list of BePu
 * object generators. Either one may be absent, and then it stays null.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework.Content;

using Dalderel.BePuHelper;

namespace Dalderel.XTend
{
    public struct XModelExtendedAttributes : IDisposable
    {
        [ContentSerializer(Optional = true)]
        public XEffectCollection EffectCollection { get; set; }

        [ContentSerializer(Optional = true)]
        public List<IXBePuObjectGenerator> BePuObjectGenerators { get; set; }

        public void Dispose()
        {
        }
    }
}
