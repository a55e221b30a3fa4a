using System.Collections.Generic;
using Dalderel.LoadingParameters;

namespace Dalderel.Core.Interfaces
{
    public interface IXEntity
    {
        XScene Scene { get; set; }
        int InitializeOderIndex { get; }

        void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters);
        void Unload();
    }
}
