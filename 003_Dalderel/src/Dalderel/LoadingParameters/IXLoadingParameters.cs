/*
 * Disposable contract for loading data that is initialized against a scene and given a content
 * manager.
 */
using System;
using Dalderel.Core;

namespace Dalderel.LoadingParameters
{
    public interface IXLoadingParameters : IDisposable
    {
        void Initialize(XScene scene);

        XContentManager ContentManager { get; set; }
    }
}
