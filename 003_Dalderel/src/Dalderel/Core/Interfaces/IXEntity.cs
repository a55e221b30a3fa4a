/*
 * Entities receive their scene and a map of per-entity loading parameters in Initialize and are
 * released in Unload; the comparer sorts them by ascending InitializeOderIndex.
 */
using System.Collections.Generic;
using Dalderel.Core.Debug;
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

    class XEntityComparer : IComparer<IXEntity>
    {

        public int Compare(IXEntity x, IXEntity y)
        {
            return x.InitializeOderIndex - y.InitializeOderIndex;
        }
    }


}
