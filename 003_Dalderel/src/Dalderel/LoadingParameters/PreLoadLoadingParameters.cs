/*
 * Loads one named asset through a content manager as an untyped object and discards the result; a
 * load failure is written to the console in red instead of being thrown.
 */
using Dalderel.Core.Debug;

namespace Dalderel.LoadingParameters
{
    public class PreLoadLoadingParameters : IXLoadingParameters
    {
        public string AssetName;
        public PreLoadLoadingParameters(string assetName)
        {
            AssetName = assetName;
        }

        #region Implementation of IDisposable

        public void Dispose()
        {
            
        }

        #endregion

        #region Implementation ofIXLoadingParameters

        public void Initialize(Core.XScene scene)
        {
            // The ContentManager property is used when set; otherwise the scene's own manager is.
            Core.XContentManager contentManager = ContentManager ?? scene.Content;

            try
            {
                contentManager.Load<object>(AssetName);
            }
            catch (System.Exception e)
            {
                XConsole.GetConsoleInstance().WriteLine(e.Message, Microsoft.Xna.Framework.Color.Red);
            }
        }

        public Core.XContentManager ContentManager { get; set; }

        #endregion
    }
}
