/*
 * An XModel that also carries a BEPUphysics Entity in BePuBinding. Its Initialize only runs the
 * base model setup and neither creates nor attaches that entity.
 */
using System.Collections.Generic;
using BEPUphysics.Entities;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Camera;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;

namespace Dalderel.Entities.BePu
{
    public class XBePuModel2 : XModel, IXBePuEntity<Entity>
    {

        public override void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            base.Initialize(scene, loadingParameters);
        }

        public Entity BePuBinding
        {
            get;
            set;
        }
    }
}
