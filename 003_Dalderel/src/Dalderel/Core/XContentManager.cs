using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Dalderel.Core
{
    /// <summary>
    /// Counts instances of managed model containers
    /// </summary>
    public class XContentManager : ContentManager
    {
        /// <summary>
        /// Container for the names of the loaded assets
        /// </summary>
        private List<string> _assetNames = new List<string>();

        /// <summary>
        /// Event for a unload request
        /// </summary>
        public event Unloaded OnUnloaded;

        /// <summary>
        /// Event for loaded first assets
        /// </summary>
        public event LoadedFirstAsset OnLoadedFirstAsset;

        /// <summary>
        /// Number of instances of model containers in the xna applications
        /// </summary>
        public static int Instances = 0;

        /// <summary>
        /// Delegate for the unload request event
        /// </summary>
        /// <param name="content"></param>
        public delegate void Unloaded(XContentManager content);


        /// <summary>
        /// Delegate for the first asset loaded event
        /// </summary>
        /// <param name="content"></param>
        public delegate void LoadedFirstAsset(XContentManager content);

        /// <summary>
        /// Constructs a managed model container
        /// </summary>
        /// <param name="serviceProvider"></param>
        public XContentManager(string name, IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            Name = name;
        }
        public XContentManager(string name, IServiceProvider serviceProvider, string rootDirectory)
            : base(serviceProvider, rootDirectory)
        {
            Name = name;
        }


        /// <summary>
        /// Returns the name of the model container
        /// </summary>
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
        /// <summary>
        /// Loads a given model file into the model container
        /// </summary>
        /// <typeparam name="T">Type of the model</typeparam>
        /// <param name="assetName">Name of the model</param>
        /// <returns>Returns the loaded model</returns>
        public override T Load<T>(string assetName)
        {
            
            var asset = base.Load<T>(assetName);

            // Check for existing entires
            assetName = assetName.ToLower();
            var isNewAsset = !_assetNames.Contains(assetName);
            if (isNewAsset)
            {
                _assetNames.Add(assetName);
            }

            // in case of first loaded model invoke events
            if (OnLoadedFirstAsset != null && isNewAsset && _assetNames.Count == 1)
            {
                OnLoadedFirstAsset(this);
            }
            if (asset is SpriteFont)
            {
                return (T)asset;
            }
            else return asset;
        }

        /// <summary>
        /// Returns number of loaded assets in the container
        /// </summary>
        public int LoadedAssets { get { return _assetNames.Count; } }

        public override void Unload()
        {
            _assetNames.Clear();
            base.Unload();
            if (OnUnloaded != null)
            {
                OnUnloaded(this);
            }

        }
    }
}
