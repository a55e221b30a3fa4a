/*
 * Contract for an object that is initialized against a Dalderel scene.
 */
namespace WelmeVia.Core.Interfaces
{
    public interface IXSerializables
    {
        void Initialize(Dalderel.Core.XScene scene);
    }
}
