/*
 * Pairs an Effect with a model mesh part.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Dalderel.Entities
{
    public struct XEffectBinding
    {
        public Effect Effect;
        public ModelMeshPart MeshPart;
    }
}
