/*
 * Holds the settings that XLine.Initialize reads: whether to make a dynamic buffer, the line
 * color, the fog values and the buffer's vertex capacity. Initialize and Dispose do nothing.
 */
using System;
using Microsoft.Xna.Framework;
using Dalderel.Core;

namespace Dalderel.Entities
{
	public class XLineLoadingParameters : Dalderel.LoadingParameters.IXLoadingParameters, IDisposable
	{
		/// <summary>
		/// The constructor does not take the fog settings, so they keep their defaults and fog
		/// stays off unless FogEnabled is set afterwards.
		/// </summary>
		public XLineLoadingParameters(bool @dynamic, Vector3 color, int maxElementCount)
		{
			Dynamic = @dynamic;
			Color = color;
			MaxElementCount = maxElementCount;
		}

		#region IXLoadingParameters
		public bool Dynamic
		{
			get;
			set;
		}

		public Vector3 Color
		{
			get;
			set;
		}

		public Vector3 FogColor
		{
			get;
			set;
		}

		public bool FogEnabled
		{
			get;
			set;
		}

		public float FogStart
		{
			get;
			set;
		}

		public float FogEnd
		{
			get;
			set;
		}

		public int MaxElementCount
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
