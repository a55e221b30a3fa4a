/*
 * Shared constants: seven string names, each spelled with an X prefix, and a small float Epsilon
 * of 1e-07.
 */
namespace Dalderel
{
    public static class Constants
    {
        public const string BoundingBoxName = "XBoundingBox";
        public const string BoundingSphereName = "XBoundingSphere";
        public const string MassName = "XMassName";
        public const string VerticesName = "XVertices";
        public const string PrimitiveVerticesName = "XPrimitiveVertices";
        public const string IndicesName = "XIndices";
        public const string PhysicalBehaviourName = "XPhysicalBehaviour";
        public const float Epsilon = 1e-07f;
    }
}
