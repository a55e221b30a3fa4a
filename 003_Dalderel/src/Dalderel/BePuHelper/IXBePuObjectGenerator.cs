/*
 * Contract for a disposable source that produces BEPUphysics space objects on request.
 */
using System;
using BEPUphysics;

namespace Dalderel.BePuHelper
{
    public interface IXBePuObjectGenerator : IDisposable
    {
        ISpaceObject GenerateObject();
    }
}
