/*
 * Entity contract exposing a bound BEPUphysics space object of type T.
 */
using BEPUphysics;

namespace Dalderel.Core.Interfaces
{
    internal interface IXBePuEntity<T> : IXEntity where T : ISpaceObject
    {
        T BePuBinding { get; }
    }
}
