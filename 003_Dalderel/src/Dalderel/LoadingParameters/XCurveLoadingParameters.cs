/*
 * Loads an XNA Curve by content name when initialized, using the ContentManager property if it is
 * set and the scene's content manager otherwise.
 */
using System;
using Dalderel.Core;
using Microsoft.Xna.Framework;

namespace Dalderel.LoadingParameters
{
    public class XCurveLoadingParameters : IXLoadingParameters
    {
        #region Constructor
        public XCurveLoadingParameters(String curveName)
        {
            CurveName = curveName;
        }
        #endregion Constructor
        #region Properties
        public Curve Curve { get; set; }
        public String CurveName { get; set; }
        #endregion Properties
        #region Abstraction
        public void Dispose()
        {
        }


        public void Initialize(XScene scene)
        {
            XContentManager contentManager = ContentManager ?? scene.Content;
            // A Curve assigned before Initialize is kept, and repeated calls load nothing once
            // Curve is set.
            if (Curve == null)
            {
                Curve =  contentManager.Load<Curve>(CurveName);
            }
        }

        public XContentManager ContentManager { get; set; }
        #endregion Abstraction
    }
}
