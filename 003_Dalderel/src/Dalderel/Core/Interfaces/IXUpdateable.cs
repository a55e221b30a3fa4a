/*
 * Declares per-frame updating with an index for ordering updates.
 */
using Microsoft.Xna.Framework;

namespace Dalderel.Core.Interfaces
{
    public partial interface IXUpdateable
    {
        int UpdateOderIndex { get; set; }
        void Update(GameTime gameTime);

    }
}
