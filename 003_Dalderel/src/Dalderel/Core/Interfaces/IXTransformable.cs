using Microsoft.Xna.Framework;
using Dalderel.Core;

namespace Dalderel.Core.Interfaces
{
    /// <summary>
    /// this world to inform the implementator that the implementator should have a world matrix as a property info for rendering and culling and so on
    /// </summary>
    public partial interface IXTransformable
    {
        /// <summary>
        /// transformation matrix
        /// </summary>
        Matrix World { get; set; }
        
    }
}
