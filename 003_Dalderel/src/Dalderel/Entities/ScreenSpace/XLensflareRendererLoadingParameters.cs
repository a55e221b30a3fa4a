/*
 * Holds the lens-flare parameter list for a lens-flare renderer, and Initialize and Dispose do
 * nothing.
 */
using System;
using System.Collections.Generic;
using Dalderel.Core;

namespace Dalderel.Entities.ScreenSpace
{
	public class XLensflareRendererLoadingParameters : Dalderel.LoadingParameters.IXLoadingParameters, IDisposable
	{
		public XLensflareRendererLoadingParameters(List<XLensFlareLoadingParameters> lensFlares)
		{
			// The list is stored as given and not copied, and a null list is accepted.
			LensFlares = lensFlares;
		}

		#region IXLoadingParameters

		public List<XLensFlareLoadingParameters> LensFlares
		{
		    get; 
		    set;
        }

		public void Initialize(XScene scene)
		{
		}

		#endregion

		#region IDisposable Members
		public XContentManager ContentManager
		{
			get; 
			set;
		}

		public void Dispose()
		{
		} 
		#endregion
	}
}
