/*
 * Physical behaviour choices numbered 0 to 5, from None to ConvexHull.
 */
namespace Dalderel.XTend
{
    public enum XModelProcessorPhysicalBehaviour
    {
        None = 0,
        BoundingSphere = 1,
        BoundingBox = 2,
        StaticMesh = 3,
        DynamicMesh = 4,
        ConvexHull = 5,
    }
}
