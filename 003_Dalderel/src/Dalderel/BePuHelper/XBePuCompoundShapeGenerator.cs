/*
 * Turns a list of box descriptions into one BEPUphysics compound body, in which each box becomes a
 * BoxShape placed at its Position. XModel.Initialize adds each generator's result to the scene's
 * physics space.
 */
using System.Collections.Generic;

using BEPUphysics.CollisionShapes;
using BEPUphysics.CollisionShapes.ConvexShapes;
using BEPUphysics.Entities.Prefabs;

namespace Dalderel.BePuHelper
{
    public class XBePuCompoundShapeGenerator : IXBePuObjectGenerator
    {
        public List<XBePuBoxShape> Shapes { get; set; }

        public void Dispose()
        {
            
        }

        public BEPUphysics.ISpaceObject GenerateObject()
        {
            List<CompoundShapeEntry> entryList = new List<CompoundShapeEntry>();
            // Shapes must be assigned before this call. Each call builds new shapes and a new
            // body, so calling it twice gives two separate bodies.
            foreach (XBePuBoxShape item in Shapes)
            {
                entryList.Add(new CompoundShapeEntry(new BoxShape(item.Width,item.Height,item.Length),item.Position));
            }
            return new CompoundBody(entryList);
        }
    }
}
