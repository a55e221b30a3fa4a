/*
 * Contract for an object that builds its content into a scene.
 */
namespace Dalderel.Core.Interfaces
{
    public interface IXEntityFactory
    {
        void Build(XScene scene);
    }
}
