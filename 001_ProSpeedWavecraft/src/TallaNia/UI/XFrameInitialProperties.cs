/*
 * Snapshots a control's visual and activity state so that it can be written back onto a control
 * later. Color, position and visibility are copied for every control. Rotation and scale are
 * copied only for XFrameTexture or XFrameText. Active and InputActive are copied only when the
 * control implements the updateable or input-handler interface. SetProperties applies the fields
 * under the same type checks, so a snapshot restores exactly what was captured from that kind of
 * control.
 */
using Microsoft.Xna.Framework;
using Dalderel.Animation;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls;
using Dalderel.XFrame.Core;

namespace TallaNia.UI
{
    /// <summary>
    /// As a struct, each snapshot is copied on assignment, so changing a copy leaves the stored one
    /// unchanged.
    /// </summary>
    public struct XFrameInitialProperties
    {
        public Vector2 Position { get; set; }

        public float Scale { get; set; }

        public Color Color { get; set; }

        public float Rotation { get; set; }

        public bool Visible { get; set; }

        public bool InputActive { get; set; }

        public bool Active { get; set; }

        /// <summary>
        /// Fields skipped for a control's type keep struct defaults: 0 for rotation and scale,
        /// false for the flags.
        /// </summary>
        public static XFrameInitialProperties CreateFromInstance(IXFrameControl control)
        {
            XFrameInitialProperties properties=new XFrameInitialProperties();
            properties.Color = control.Color;
            properties.Position = control.Position;
            properties.Visible = control.Visible;
            if (control is XFrameTexture)
            {
                properties.Rotation = control.Rotation;
                properties.Scale = control.Scale;
            }
            if (control is XFrameText)
            {
                properties.Rotation = control.Rotation;
                properties.Scale = control.Scale;
            }
            if (control is IXUpdateable)
            {
                properties.Active = ((IXUpdateable) control).Active;
            }
            if (control is IXInputHandler)
            {
                properties.InputActive = ((IXInputHandler) control).InputActive;
            }
            return properties;
        }

        /// <summary>
        /// Visible is written last, after position, color, transform and activity flags are in
        /// place.
        /// </summary>
        public void SetProperties(IXFrameControl control)
        {
            control.Color = Color;
            control.Position = Position;
            if (control is XFrameTexture)
            {
                control.Rotation = Rotation;
                control.Scale = Scale;
            }
            if (control is XFrameText)
            {
                control.Rotation = Rotation;
                control.Scale = Scale;
            }
            if (control is IXUpdateable)
            {
                ((IXUpdateable) control).Active = Active;
            }
            if (control is IXInputHandler)
            {
                ((IXInputHandler) control).InputActive = InputActive;
            }
            control.Visible = Visible;
        }
    }
}
