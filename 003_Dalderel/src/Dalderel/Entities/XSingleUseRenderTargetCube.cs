/*
 * Cube-map form of the single-use target. Draw raises OnBeginRender, renders all six faces through
 * the base class, including its pixel mirroring, and raises OnRendered. It then sets Visible to
 * false, so callers that skip invisible entities render it once. Both events pass this cube target
 * to their handlers.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Devices.Sensors;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Media;
using Microsoft.Devices;
using System.Windows;
using DPSF;
using Dalderel;
using Dalderel.Entities;
using Dalderel.Core.Interfaces;
using Dalderel.Camera;
using Dalderel.LoadingParameters;

namespace Dalderel.Entities
{
    public class XSingleUseRenderTargetCube : XRenderTargetCube
    {
        private event Rendered _rendered;
        private event Rendered _beginRender;

        /// <summary>
        /// The position goes straight to the base constructor, which builds the six face cameras.
        /// </summary>
        public XSingleUseRenderTargetCube(Vector3 position)
            : base(position)
        {
        }

        public event Rendered OnRendered
        {
            add
            {
                this._rendered += value;
            }
            remove
            {
                this._rendered -= value;
            }
        }

        public event Rendered OnBeginRender
        {
            add
            {
                this._beginRender += value;
            }
            remove
            {
                this._beginRender -= value;
            }
        }

        /// <summary>
        /// Handlers of OnRendered see the faces already mirrored, since base Draw ends with Flip.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (null != _beginRender)
            {
                _beginRender(this);
            }

            base.Draw(gameTime);

            if (null != _rendered)
            {
                _rendered(this);
            }

            this.Visible = false;
        }

        public delegate void BeginRender(XSingleUseRenderTargetCube renderTarget);

        public delegate void Rendered(XSingleUseRenderTargetCube renderTarget);
    }
}
